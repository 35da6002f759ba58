/*
 * Every 2 seconds, finds colliders on `layerMask` within `radius` and applies this aura's `type`
 * and `value` through `updateAura`. Only units owned by the same nonzero player as `unitMain`
 * receive it.
 */
using UnityEngine;

[System.Serializable]
public class UnitAura : MonoBehaviourExt {
	public Transform childObject;
	public UnitMain unitMain;
	public string type = string.Empty;
	public float radius;
	public float value;
	public LayerMask layerMask;

	private Transform tr;

	private float checkAuraTime;

	/// <summary>
	/// Must be called before `Update` does anything, since `tr` stays null until then.
	/// </summary>
	public virtual void init() {
		tr = transform;
		tr.localPosition = Vector3.zero;
	}

	public override void Update()
	{
		if (App.isPaused() == true) return;
		if (tr == null) return;

		if (Time.time < checkAuraTime) return;
		// Throttles the sphere query to once every 2 seconds.
		checkAuraTime = Time.time + 2;
		
		Collider[] objects = Physics.OverlapSphere(tr.position, radius, layerMask);
		UnitInstance otherInstance = null;
		if (objects.Length > 0) {
			foreach(Collider go in objects) {
				otherInstance = go.GetComponent(typeof(UnitInstance)) as UnitInstance;
				if (otherInstance != null && otherInstance.getOwner() != 0 && otherInstance.getOwner() == unitMain.playerId) {
					otherInstance.updateAura(type, value);
				}
			}
		}
	}
}
