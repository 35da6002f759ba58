// Stand-in for NGUI's UIButton: the widget object it colours (tweenTarget, by default its own) and the colour when disabled.
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public GameObject tweenTarget;
	public Color disabledColor = new Color(0.5f, 0.5f, 0.5f, 1f);

	void Awake() { if (tweenTarget == null) tweenTarget = gameObject; }
}
