// Stand-in for NGUI's TweenPosition: tweens the local position (Begin also takes the game's curve or method).
using UnityEngine;

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	override protected void OnUpdate(float factor, bool isFinished) { transform.localPosition = from * (1f - factor) + to * factor; }

	static public TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		TweenPosition comp = UITweener.Begin<TweenPosition>(go, duration);
		comp.from = go.transform.localPosition;
		comp.to = pos;
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}

	static public TweenPosition Begin(GameObject go, float duration, Vector3 pos, AnimationCurve curve)
	{
		TweenPosition comp = Begin(go, duration, pos);
		comp.animationCurve = curve;
		return comp;
	}

	static public TweenPosition Begin(GameObject go, float duration, Vector3 pos, Method method)
	{
		TweenPosition comp = Begin(go, duration, pos);
		comp.method = method;
		return comp;
	}
}
