// Stand-in for NGUI's UISlider: a 0..1 value shown by its foreground; each change sends functionName(value) to eventReceiver.
using UnityEngine;

/// <summary>
/// There is no OnPress, OnDrag or OnKey here, unlike NGUI's UISlider, so clicks, drags and keys
/// never move it; only setting sliderValue or fullSize does.
/// </summary>
public class UISlider : MonoBehaviour
{
	public enum Direction { Horizontal, Vertical }

	public Transform foreground;
	public Transform thumb;
	public Direction direction = Direction.Horizontal;
	public GameObject eventReceiver;
	public string functionName = "OnSliderChange";
	public int numberOfSteps = 0;
	float rawValue = 1f;

	Vector2 mSize = Vector2.zero;
	bool mInitDone = false;

	public float sliderValue
	{
		get
		{
			float val = rawValue;
			if (numberOfSteps > 1) val = (float)System.Math.Round(val * (numberOfSteps - 1)) / (numberOfSteps - 1);
			return val;
		}
		set { Set(value, false); }
	}

	// Size of the foreground at value 1.
	public Vector2 fullSize
	{
		get { return mSize; }
		set
		{
			if (mSize != value)
			{
				mSize = value;
				Set(rawValue, true);
			}
		}
	}

	void Init()
	{
		mInitDone = true;
		if (mSize != Vector2.zero) return;
		if (foreground != null) mSize = foreground.localScale;
		else
		{
			BoxCollider col = GetComponent(typeof(BoxCollider)) as BoxCollider;
			if (col != null) mSize = col.size;
		}
	}

	void Start()
	{
		Init();
		Set(rawValue, true);
	}

	void Set(float input, bool force)
	{
		if (!mInitDone) Init();
		float val = Mathf.Clamp01(input);
		if (val < 0.001f) val = 0f;
		float prevStep = sliderValue;
		rawValue = val;
		float nextStep = sliderValue;

		if (force || prevStep != nextStep)
		{
			Vector3 scale = mSize;
			if (direction == Direction.Horizontal) scale.x *= nextStep;
			else scale.y *= nextStep;

			UIFilledSprite filled = (foreground != null) ? foreground.GetComponent(typeof(UIFilledSprite)) as UIFilledSprite : null;
			if (filled != null) filled.fillAmount = nextStep;
			else if (foreground != null) foreground.localScale = scale;

			if (thumb != null)
			{
				Vector3 pos = thumb.localPosition;
				if (direction == Direction.Horizontal) pos.x = scale.x;
				else pos.y = scale.y;
				thumb.localPosition = pos;
			}

			if (eventReceiver != null && !string.IsNullOrEmpty(functionName) && Application.isPlaying)
				eventReceiver.SendMessage(functionName, nextStep, SendMessageOptions.DontRequireReceiver);
		}
	}
}
