/*
 * Sets the camera to iphoneSize when the screen diagonal is at most six inches.
 */
using UnityEngine;


public class IphoneCameraSize: MonoBehaviourExt {
	public float iphoneSize = 1;
	
	public void Awake () {
		// For example, 1136x640 pixels at 326 dpi gives about 4.0 inches.
		var diagonal = Mathf.Sqrt(Mathf.Pow(Screen.width, 2) + Mathf.Pow(Screen.height, 2)) / Screen.dpi;
		if (diagonal <= 6)
		{
			camera.orthographicSize = iphoneSize;
		}
	}
}
