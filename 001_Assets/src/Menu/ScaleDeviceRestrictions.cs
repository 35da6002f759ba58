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
		bool flag = false;
		float num2 = (float)(Mathf.Sqrt(Mathf.Pow((float)Screen.width, (float)2) + Mathf.Pow((float)Screen.height, (float)2)) / Screen.dpi);
		if (!(num2 > 6f))
		{
			flag = true;
		}
		if (flag)
		{
			this.transform.localScale = this.deviceScale;
			Transform expr_9B = this.transform;
			expr_9B.localPosition += this.deviceDeltaPosition;
			return;
		}
		this.transform.localScale = this.defaultScale;
	}
}
