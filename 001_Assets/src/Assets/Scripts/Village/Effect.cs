using UnityEngine;

// One-off visual effects: the prefab "Prefabs/Effects/<style><playerId>" placed on the object for a few seconds.
public static class Effect
{
	public static void play(EffectStyle style, GameObject target, int playerId)
	{
		GameObject go = Object.Instantiate(Resources.Load("Prefabs/Effects/" + style + playerId), target.transform.position, target.transform.rotation) as GameObject;
		go.name = style.ToString();
		go.transform.parent = target.transform;
		Object.Destroy(go, 5f);
	}
}
