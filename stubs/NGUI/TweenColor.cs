// Stand-in for NGUI's TweenColor: tweens the colour of the first widget on the object or under it.
using UnityEngine;

/// <summary>
/// Only widgets are coloured here; NGUI's TweenColor also colours a Light or a renderer's material.
/// </summary>
public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;
	UIWidget mWidget;

	public Color color
	{
		get
		{
			if (mWidget == null) mWidget = GetComponentInChildren(typeof(UIWidget)) as UIWidget;
			return (mWidget != null) ? mWidget.color : Color.black;
		}
		set
		{
			if (mWidget == null) mWidget = GetComponentInChildren(typeof(UIWidget)) as UIWidget;
			if (mWidget != null) mWidget.color = value;
		}
	}

	override protected void OnUpdate(float factor, bool isFinished) { color = Color.Lerp(from, to, factor); }

	static public TweenColor Begin(GameObject go, float duration, Color color)
	{
		TweenColor comp = UITweener.Begin<TweenColor>(go, duration);
		comp.from = comp.color;
		comp.to = color;
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}
