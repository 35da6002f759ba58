/*
 * At start, picks this object's scale from the screen's physical diagonal. Diagonals of 6 inches
 * or less use deviceScale and shift by deviceDeltaPosition; larger ones use defaultScale.
 */
using System;
using UnityEngine;

[Serializable]
public class ScaleDeviceRestrictions : MonoBehaviourExt
{

	public Vector3 defaultScale = Vector3.one;

	public Vector3 deviceScale = Vector3.one;

	public Vector3 deviceDeltaPosition = Vector3.zero;

	public ScaleDeviceRestrictions()
	{
	}

	public virtual void Start()
	{
		bool isSmallScreen = false;
		// For example, 1920x1080 at 400 dpi is about 2203 pixels, or 5.5 inches.
		float diagonalInches = Mathf.Sqrt(Mathf.Pow((float)Screen.width, 2f) + Mathf.Pow((float)Screen.height, 2f)) / Screen.dpi;
		if (!(diagonalInches > 6f))
		{
			isSmallScreen = true;
		}
		if (isSmallScreen)
		{
			this.transform.localScale = this.deviceScale;
			this.transform.localPosition += this.deviceDeltaPosition;
			return;
		}
		this.transform.localScale = this.defaultScale;
	}
}
