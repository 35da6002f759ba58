/*
 * Drives one side's castle widget: a counter label, a marker along a road and an optional timer.
 * playerId sets the direction the marker moves from the centre.
 */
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
		Vector3 localPosition = this.transform.localPosition;
		localPosition.x = 0f;
		this.transform.localPosition = localPosition;
		this.transform.parent.Find("Road").gameObject.SetActive(false);
		this.uiPoint.transform.gameObject.SetActive(false);
		this.transform.Find("Icon").localScale = new Vector3(45f, 55f, 1f);
		this.uiLabel.transform.localScale = new Vector3(30f, 30f, 1f);
	}

	public virtual void disable()
	{
		gameObject.SetActive(false);
	}

	public virtual void setText(int value)
	{
		// Negative values are ignored and keep the old text.
		if (value < 0)
		{
			return;
		}
		if (uiLabel.text != value.ToString())
		{
			// A changed value pops the icon to double size and tweens it back over 0.5 s.
			this.transform.localScale = Vector3.one * 2;
			TweenScale.Begin(gameObject, 0.5f, Vector3.one);
		}
		uiLabel.text = value.ToString();
	}

	public virtual void setPoint(float value, float maxValue)
	{
		// Example: value 30, max 60 gives 50 %; a road width of 200 gives 100, i.e. +100 for
		// player 1 and −100 otherwise. A max of 0 yields an infinite or NaN position.
		float proc = (value * 100 / maxValue);
		procValue = proc;
		float width = road.transform.localScale.x;
		float axis = (width / 100 * proc);
		if (playerId == 1)
		{
			newValue = axis;
		}
		else
		{
			newValue = -axis;
		}
		Vector3 pointPosition = uiPoint.transform.localPosition;
		pointPosition.x = newValue;
		uiPoint.transform.localPosition = pointPosition;
	}

	public virtual void setTimer(string val)
	{
		if (uiLabelTimer != null)
		{
			uiLabelTimer.text = val;
		}
	}
}
