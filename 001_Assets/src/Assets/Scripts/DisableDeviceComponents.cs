/*
 * Disables every MonoBehaviour in components at Start; show and hide switch the whole list
 * together.
 */
using System;
using UnityEngine;

[Serializable]
public class DisableDeviceComponents : MonoBehaviourExt {
	
		public MonoBehaviour[] components;

	public override void Start() {
		hide();
	}

	private void show() {
		foreach(MonoBehaviour component in components) component.enabled = true;
	}
	
	private void hide() {
		foreach(MonoBehaviour component in components) component.enabled = false;
	}
}
