// Stand-in for NGUI's UIWidget: the base of everything drawn (colour, alpha, depth, pivot and the size NGUIMath measures).
using UnityEngine;

public abstract class UIWidget : MonoBehaviour
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	protected Color mColor = Color.white;
	protected Pivot mPivot = Pivot.Center;
	protected int mDepth = 0;

	public Color color { get { return mColor; } set { mColor = value; } }

	public float alpha { get { return mColor.a; } set { Color c = mColor; c.a = value; mColor = c; } }

	public int depth { get { return mDepth; } set { mDepth = value; } }

	// Like NGUI, changing the pivot moves the transform so the widget stays where it is.
	public Pivot pivot
	{
		get { return mPivot; }
		set
		{
			if (mPivot == value) return;
			Vector2 size = relativeSize;
			Vector2 before = pivotOffset;
			mPivot = value;
			Vector2 after = pivotOffset;
			Transform t = transform;
			Vector3 shift = new Vector3((before.x - after.x) * size.x * t.localScale.x, (before.y - after.y) * size.y * t.localScale.y, 0f);
			t.localPosition = t.localPosition + t.localRotation * shift;
		}
	}

	// Offset of the widget's rectangle from its pivot, in widget units (x right, y down), as in NGUI.
	public Vector2 pivotOffset
	{
		get
		{
			Vector2 v = Vector2.zero;
			if (mPivot == Pivot.Top || mPivot == Pivot.Center || mPivot == Pivot.Bottom) v.x = -0.5f;
			else if (mPivot == Pivot.TopRight || mPivot == Pivot.Right || mPivot == Pivot.BottomRight) v.x = -1f;
			if (mPivot == Pivot.Left || mPivot == Pivot.Center || mPivot == Pivot.Right) v.y = 0.5f;
			else if (mPivot == Pivot.BottomLeft || mPivot == Pivot.Bottom || mPivot == Pivot.BottomRight) v.y = 1f;
			return v;
		}
	}

	// Size in units of the transform's localScale: 1x1 for sprites and textures (their localScale is their pixel size).
	public virtual Vector2 relativeSize { get { return new Vector2(1f, 1f); } }
}
