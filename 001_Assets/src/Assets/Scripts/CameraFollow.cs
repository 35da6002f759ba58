/*
 * Each late update, copies the x and z of the assigned camera transform onto this object, keeping
 * its own height, so it tracks the camera across the ground plane.
 */
using System;
using UnityEngine;

[Serializable]
public class CameraFollow : MonoBehaviourExt {
	
		public Transform cameraTransform;
	
		public Camera cameraObject;
	
		/// <summary>
		/// Holds the starting ground position, with world z stored in the y component.
		/// </summary>
		public Vector2 centerMap;

	public override void Start() {
		centerMap.x = transform.position.x;
		centerMap.y = transform.position.z;
	}

	public override void LateUpdate() {
		Vector3 pos = transform.position;
		pos.x = cameraTransform.position.x;
		transform.position = pos;
		pos = transform.position;
		pos.z = cameraTransform.position.z;
		transform.position = pos;
	}

}
