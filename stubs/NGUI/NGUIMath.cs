// Stand-in for NGUI's NGUIMath: the bounds of the widgets under a transform, in that transform's space.
using UnityEngine;

public static class NGUIMath
{
	static public Bounds CalculateRelativeWidgetBounds(Transform trans)
	{
		Component[] widgets = trans.GetComponentsInChildren(typeof(UIWidget));
		if (widgets.Length == 0) return new Bounds(Vector3.zero, Vector3.zero);

		Vector3 vMin = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
		Vector3 vMax = new Vector3(float.MinValue, float.MinValue, float.MinValue);

		foreach (Component c in widgets)
		{
			UIWidget w = (UIWidget)c;
			Vector2 size = w.relativeSize;
			Vector2 offset = w.pivotOffset;
			float x0 = offset.x * size.x, x1 = (offset.x + 1f) * size.x;
			float y0 = (offset.y - 1f) * size.y, y1 = offset.y * size.y;
			Vector3[] corners = { new Vector3(x0, y0, 0f), new Vector3(x0, y1, 0f), new Vector3(x1, y1, 0f), new Vector3(x1, y0, 0f) };

			foreach (Vector3 corner in corners)
			{
				// From the widget's space up through its parents into trans's space.
				Vector3 v = corner;
				for (Transform t = w.transform; t != trans && t != null; t = t.parent)
					v = t.localPosition + t.localRotation * Vector3.Scale(t.localScale, v);
				vMin = new Vector3(Mathf.Min(vMin.x, v.x), Mathf.Min(vMin.y, v.y), Mathf.Min(vMin.z, v.z));
				vMax = new Vector3(Mathf.Max(vMax.x, v.x), Mathf.Max(vMax.y, v.y), Mathf.Max(vMax.z, v.z));
			}
		}
		return new Bounds((vMin + vMax) * 0.5f, vMax - vMin);
	}
}
