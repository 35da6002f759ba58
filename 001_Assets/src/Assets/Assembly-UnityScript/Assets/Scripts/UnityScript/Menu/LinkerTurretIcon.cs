/*
 * Drives a turret's floating icon: sprite, life fill, level label, owner badge and fade in or out.
 * init must run first, because it sets the base scale and the shared bars panel that the tweens
 * use.
 */
using UnityEngine;
using System;
using Boo.Lang.Runtime;

[Serializable]
public class LinkerTurretIcon : MonoBehaviourExt
{
	private Vector3 _scale;

	public GameObject panel;

	public float scaleFactorBig;

	public float scaleFactorNormal;

	public UISprite icon;

	public TextMesh lvlLabel;

	public UIFilledSprite lifes;

	public UISprite[] playersIcons;

	public EventSendMessage eventSendMessage;

	private int lastLevelId;

	public LinkerTurretIcon()
	{
		// A zero base scale until init; tweenScale before init shrinks the icon to nothing.
		this._scale = Vector3.zero;
		this.scaleFactorBig = 2f;
		this.scaleFactorNormal = 1f;
		this.lastLevelId = -1;
	}

	public virtual void init()
	{
		this._scale = Vector3.one;
		this.panel = App.barsPanel3D.gameObject;
	}

	public virtual void setReceiverTag(string tag)
	{
		if (eventSendMessage != null)
		{
			eventSendMessage.gameObject.tag = tag;
		}
	}

	public virtual void setReceiver(GameObject go)
	{
		if (eventSendMessage != null)
		{
			eventSendMessage.receiver = go;
		}
	}

	public virtual void setLifes(float proc)
	{
		if (lifes != null)
		{
			// Takes a percentage: 75 becomes a fill of 0.75.
			lifes.fillAmount = proc / 100;
		}
	}

	public virtual void setIcon(string spriteName)
	{
		if (icon != null)
		{
			icon.spriteName = spriteName;
		}
	}

	public virtual void hide()
	{
		if (lvlLabel != null)
		{
			lvlLabel.gameObject.SetActive(false);
		}
		TweenAlpha.Begin(panel, 0.5f, 0f);
	}

	public virtual void show()
	{
		if (lvlLabel != null)
		{
			lvlLabel.gameObject.SetActive(true);
		}
		TweenAlpha.Begin(panel, 0.5f, 1f);
	}

	/// <summary>
	/// playerId is 1-based: 2 hides all badges, then shows playersIcons[1].
	/// </summary>
	public virtual void setPlayer(int playerId)
	{
		if (!RuntimeServices.EqualityOperator(playersIcons, null) && playersIcons.Length > 0)
		{
			for (int i = 0; i < playersIcons.Length; i++)
			{
				if (playersIcons[i] != null)
				{
					playersIcons[i].gameObject.SetActive(false);
				}
			}
			if (playersIcons[playerId - 1] != null)
			{
				playersIcons[playerId - 1].gameObject.SetActive(true);
			}
		}
	}

	public virtual void setLevel(int level)
	{
		if (lvlLabel != null)
		{
			// The level is 0-based, so level 0 shows "1".
			lvlLabel.text = (level + 1).ToString();
		}
		this.tweenScale(level);
	}

	private void tweenScale(int levelId)
	{
		// Starting at -1 makes the first setLevel always animate; repeat levels do not. Example:
		// big 2, normal 1 jumps the scale to 2 and tweens it to 1 over 0.5 s.
		if (lastLevelId == levelId)
		{
			return;
		}
		lastLevelId = levelId;
		Vector3 localScaleBig = _scale * scaleFactorBig;
		Vector3 localScaleNormal = _scale * scaleFactorNormal;
		this.transform.localScale = localScaleBig;
		TweenScale.Begin(gameObject, 0.5f, localScaleNormal);
	}
}
