using UnityEngine;
using System;
using Boo.Lang.Runtime;

[Serializable]
public class LinkerCastleIcon : MonoBehaviourExt
{
	public int playerId;

	public UILabel uiLabel;

	public UISprite uiPoint;

	public UISprite road;

	public UILabel uiLabelTimer;

	public float procValue;

	private float newValue;

	public LinkerCastleIcon()
	{
	}

	public virtual void setCenter()
	{
		float x = (float)0;
		Vector3 localPosition = this.transform.localPosition;
		localPosition.x = x;
		this.transform.localPosition = localPosition;
		((Component)this.transform.parent.Find("Road")).gameObject.SetActive(false);
		((Component)((Component)this.uiPoint).transform).gameObject.SetActive(false);
		this.transform.Find("Icon").localScale = new Vector3((float)45, (float)55, (float)1);
		((Component)this.uiLabel).transform.localScale = new Vector3((float)30, (float)30, (float)1);
	}

	public virtual void disable()
	{
		gameObject.SetActive(false);
	}

	public virtual void setText(int value)
	{
		if (value < 0)
		{
			return;
		}
		if (uiLabel.text != value.ToString())
		{
			this.transform.localScale = Vector3.one * 2;
			TweenScale.Begin(gameObject, 0.5f, Vector3.one);
		}
		uiLabel.text = value.ToString();
	}

	public virtual void setPoint(float value, float maxValue)
	{
		float proc = (value * 100 / maxValue);
		procValue = proc;
		float width = (float)((Component)road).transform.localScale.x;
		float axis = (width / 100 * proc);
		if (playerId == 1)
		{
			newValue = axis;
		}
		else
		{
			newValue = -axis;
		}
		float x = (float)newValue;
		Vector3 pointPosition = ((Component)uiPoint).transform.localPosition;
		pointPosition.x = x;
		((Component)uiPoint).transform.localPosition = pointPosition;
	}

	public virtual void setTimer(string val)
	{
		if (uiLabelTimer != null)
		{
			uiLabelTimer.text = val;
		}
	}
}
