// Stand-in for NGUI's NGUITools: the helper the game calls.
using UnityEngine;

public static class NGUITools
{
	// A trigger BoxCollider covering the widgets under go (replacing any other collider), as NGUI does.
	static public BoxCollider AddWidgetCollider(GameObject go)
	{
		if (go == null) return null;
		Collider col = go.GetComponent(typeof(Collider)) as Collider;
		BoxCollider box = col as BoxCollider;
		if (box == null)
		{
			if (col != null) Object.Destroy(col);
			box = go.AddComponent(typeof(BoxCollider)) as BoxCollider;
		}
		Bounds b = NGUIMath.CalculateRelativeWidgetBounds(go.transform);
		box.isTrigger = true;
		box.center = b.center;
		box.size = new Vector3(b.size.x, b.size.y, 0f);
		return box;
	}
}
