// Stand-in for NGUI's TweenTransform: moves, scales and turns the object from one transform to another.
using UnityEngine;

public class TweenTransform : UITweener
{
	public Transform from;
	public Transform to;
	bool mCached;
	Vector3 mPos;
	Quaternion mRot;
	Vector3 mScale;

	override protected void OnUpdate(float factor, bool isFinished)
	{
		if (to == null) return;
		Transform t = transform;
		if (!mCached)
		{
			mCached = true;
			mPos = t.position;
			mRot = t.rotation;
			mScale = t.localScale;
		}
		Vector3 pos = (from != null) ? from.position : mPos;
		Quaternion rot = (from != null) ? from.rotation : mRot;
		Vector3 scale = (from != null) ? from.localScale : mScale;
		t.position = pos * (1f - factor) + to.position * factor;
		t.localScale = scale * (1f - factor) + to.localScale * factor;
		t.rotation = Quaternion.Lerp(rot, to.rotation, factor);
	}

	static public TweenTransform Begin(GameObject go, float duration, Transform from, Transform to)
	{
		TweenTransform comp = UITweener.Begin<TweenTransform>(go, duration);
		comp.from = from;
		comp.to = to;
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}
