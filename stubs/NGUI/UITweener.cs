// Stand-in for NGUI's UITweener: base of the tweens, played from Update over unscaled time (NGUI's default ignoreTimeScale).
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method { Linear, EaseIn, EaseOut, EaseInOut, BounceIn, BounceOut }
	public enum Style { Once, Loop, PingPong }

	public Method method = Method.Linear;
	public Style style = Style.Once;
	public AnimationCurve animationCurve = new AnimationCurve(new Keyframe(0f, 0f, 0f, 1f), new Keyframe(1f, 1f, 1f, 0f));
	public bool ignoreTimeScale = true;
	public float delay = 0f;
	public float duration = 1f;
	public GameObject eventReceiver;
	public string callWhenFinished;

	bool mStarted = false;
	float mStartTime = 0f;
	float mLastRealTime = 0f;
	float mAmountPerDelta = 1f;
	float mFactor = 0f;

	float amountPerDelta
	{
		get
		{
			float a = Mathf.Abs((duration > 0f) ? 1f / duration : 1000f);
			return (mAmountPerDelta < 0f) ? -a : a;
		}
	}

	public float tweenFactor { get { return mFactor; } }

	void OnEnable() { mLastRealTime = Time.realtimeSinceStartup; }

	void Start() { Update(); }

	void Update()
	{
		float real = Time.realtimeSinceStartup;
		float delta = ignoreTimeScale ? Mathf.Clamp01(real - mLastRealTime) : Time.deltaTime;
		float time = ignoreTimeScale ? real : Time.time;
		mLastRealTime = real;

		if (!mStarted)
		{
			mStarted = true;
			mStartTime = time + delay;
		}
		if (time < mStartTime) return;

		mAmountPerDelta = amountPerDelta;
		mFactor += mAmountPerDelta * delta;

		if (style == Style.Loop)
		{
			if (mFactor > 1f) mFactor -= (float)System.Math.Floor(mFactor);
		}
		else if (style == Style.PingPong)
		{
			if (mFactor > 1f)
			{
				mFactor = 1f - (mFactor - (float)System.Math.Floor(mFactor));
				mAmountPerDelta = -mAmountPerDelta;
			}
			else if (mFactor < 0f)
			{
				mFactor = -mFactor;
				mFactor -= (float)System.Math.Floor(mFactor);
				mAmountPerDelta = -mAmountPerDelta;
			}
		}

		if (style == Style.Once && (mFactor > 1f || mFactor < 0f))
		{
			mFactor = Mathf.Clamp01(mFactor);
			Sample(mFactor, true);
			// The only notice of the end here is callWhenFinished sent to eventReceiver; NGUI's
			// UITweener also calls its onFinished delegate, which this stub lacks.
			if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
				eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
			if ((mFactor == 1f && mAmountPerDelta > 0f) || (mFactor == 0f && mAmountPerDelta < 0f)) enabled = false;
		}
		else Sample(mFactor, false);
	}

	public void Sample(float factor, bool isFinished)
	{
		float val = Mathf.Clamp01(factor);
		if (method == Method.EaseIn) val = 1f - (float)System.Math.Sin(0.5 * System.Math.PI * (1f - val));
		else if (method == Method.EaseOut) val = (float)System.Math.Sin(0.5 * System.Math.PI * val);
		else if (method == Method.EaseInOut) val = val - (float)(System.Math.Sin(val * 2.0 * System.Math.PI) / (2.0 * System.Math.PI));
		else if (method == Method.BounceIn) val = BounceLogic(val);
		else if (method == Method.BounceOut) val = 1f - BounceLogic(1f - val);
		OnUpdate((animationCurve != null) ? animationCurve.Evaluate(val) : val, isFinished);
	}

	static float BounceLogic(float val)
	{
		if (val < 0.363636f) val = 7.5685f * val * val;
		else if (val < 0.727272f) { val -= 0.545454f; val = 7.5625f * val * val + 0.75f; }
		else if (val < 0.909090f) { val -= 0.818181f; val = 7.5625f * val * val + 0.9375f; }
		else { val -= 0.9545454f; val = 7.5625f * val * val + 0.984375f; }
		return val;
	}

	// Plays forward (towards 1) or back (towards 0) from where the tween is.
	public void Play(bool forward)
	{
		mAmountPerDelta = Mathf.Abs(amountPerDelta);
		if (!forward) mAmountPerDelta = -mAmountPerDelta;
		enabled = true;
	}

	// The game's modified NGUI: plays after the given delay from now (the game passes 0 to play at once).
	public void Play(bool forward, float delay)
	{
		this.delay = delay;
		mStarted = false;
		Play(forward);
	}

	// Back to the start of the current direction.
	public void Reset()
	{
		mStarted = false;
		mFactor = (mAmountPerDelta < 0f) ? 1f : 0f;
		Sample(mFactor, false);
	}

	abstract protected void OnUpdate(float factor, bool isFinished);

	// Adds the tween to go (or reuses the one there) and starts it from the beginning.
	static public T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent(typeof(T)) as T;
		if (comp == null) comp = go.AddComponent(typeof(T)) as T;
		comp.mStarted = false;
		comp.duration = duration;
		comp.mFactor = 0f;
		comp.mAmountPerDelta = Mathf.Abs(comp.mAmountPerDelta);
		comp.style = Style.Once;
		comp.animationCurve = null;
		comp.eventReceiver = null;
		comp.callWhenFinished = null;
		comp.enabled = true;
		return comp;
	}
}
