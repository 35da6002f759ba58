/*
 * Calls App.playGame when GlobalEventsExt raises OnFirstLoad, and listens only while this
 * component is enabled.
 */
using UnityEngine;

[System.Serializable]
public class StartLevel : MonoBehaviourExt
{
	public override void OnEnable()
	{
		GlobalEventsExt.OnFirstLoad += this.OnFirstLoad;
	}
	
	public override void OnDisable()
	{
		GlobalEventsExt.OnFirstLoad -= this.OnFirstLoad;
	}
	
	public virtual void OnFirstLoad()
	{
		App.playGame();
	}
}
