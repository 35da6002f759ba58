// Stand-in for NGUI's TweenAlpha: tweens the alpha of the panel on the object, else of the first widget on it or under it.
using UnityEngine;

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;
	UIPanel mPanel;
	UIWidget mWidget;

	public float alpha
	{
		get
		{
			Find();
			if (mPanel != null) return mPanel.alpha;
			return (mWidget != null) ? mWidget.alpha : 0f;
		}
		set
		{
			Find();
			if (mPanel != null) mPanel.alpha = value;
			else if (mWidget != null) mWidget.alpha = value;
		}
	}

	void Find()
	{
		if (mPanel == null) mPanel = GetComponent(typeof(UIPanel)) as UIPanel;
		if (mPanel == null && mWidget == null) mWidget = GetComponentInChildren(typeof(UIWidget)) as UIWidget;
	}

	override protected void OnUpdate(float factor, bool isFinished) { alpha = Mathf.Lerp(from, to, factor); }

	static public TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha comp = UITweener.Begin<TweenAlpha>(go, duration);
		comp.from = comp.alpha;
		comp.to = alpha;
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}
