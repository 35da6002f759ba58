/*
 * Turns the camera on whenever GlobalEventsExt raises OnLoad, listening only while this component
 * is enabled.
 */
using UnityEngine;

[System.Serializable]
public class OnLoadCamera : MonoBehaviourExt {
	
	public override void OnEnable(){
		GlobalEventsExt.OnLoad += OnLoad;
	}
	
	public override void OnDisable(){
		GlobalEventsExt.OnLoad -= OnLoad;
	}
	
	public virtual void OnLoad(){
		camera.enabled = true;
	}
	
}
