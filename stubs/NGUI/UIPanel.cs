// Stand-in for NGUI's UIPanel: the container that draws the widgets under it; its alpha and its clipping window.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	float mAlpha = 1f;

	// Visible window in the panel's space when clipping: x, y centre, z, w size.
	public Vector4 clipRange = new Vector4(0f, 0f, 0f, 0f);

	public float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
}
