/*
 * Component that only carries a public Vector2Boolean value named scale.
 */
using UnityEngine;
using System;

[System.Serializable]
public class ScreenScaleK : MonoBehaviour {
	
	public Vector2Boolean scale;
	
	public virtual void Awake () {
		
	}
 
	public virtual void Main () {
		
	}
 
}
