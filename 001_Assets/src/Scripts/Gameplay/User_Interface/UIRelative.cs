/*
 * Stores only layout settings relative to a target: axes to change, width bounds, padding and
 * margin.
 */
using System;
using UnityEngine;

[System.Serializable]
public class UIRelative : MonoBehaviourExtHalf
{
	public Transform target;
	public Vector3Boolean change;
	public float minWidth;
	public float maxWidth;
	public Vector2 padding;
	
	public bool marginAuto;
	public Vector2 margin;
	
	public UIRelative ( )
	{
	}
}
