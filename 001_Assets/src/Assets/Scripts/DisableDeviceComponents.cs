using System;
using UnityEngine;

[Serializable]
public class DisableDeviceComponents : MonoBehaviourExt {
	
		public MonoBehaviour[] components;

	public override void Start() {
		DisableDeviceComponents	self	= this;
	
		self.hide();
	}

	private void show() {
		foreach(MonoBehaviour component in components) (component as MonoBehaviour).enabled = true;
	}
	
	private void hide() {
		foreach(MonoBehaviour component in components) (component as MonoBehaviour).enabled = false;
	}
}
