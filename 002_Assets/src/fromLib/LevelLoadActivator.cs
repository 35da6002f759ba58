using UnityEngine;

// Switches its object on when the level has loaded (GlobalEventsExt.OnLateLoad): the level's counterpart of
// OnLoadTimedActive (the last map's video, under LastMapTrigger, plays once the players are there).
public class LevelLoadActivator : MonoBehaviour
{
	public GameObject objectToActivate;

	void OnEnable()
	{
		GlobalEventsExt.OnLateLoad += OnLateLoad;
	}

	void OnDisable()
	{
		GlobalEventsExt.OnLateLoad -= OnLateLoad;
	}

	void OnLateLoad()
	{
		objectToActivate.SetActive(true);
	}
}
