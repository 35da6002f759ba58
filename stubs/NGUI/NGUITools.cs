// Stand-in for NGUI's NGUITools: the helper the game calls, and the children UIGrid and UITable lay out.
using System.Collections.Generic;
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

	// the children a UIGrid or UITable lays out: the active ones (all if not hideInactive), by name if sorted
	static internal List<Transform> LayoutChildren(Transform parent, bool hideInactive, bool sorted)
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < parent.childCount; ++i)
		{
			Transform t = parent.GetChild(i);
			if (!hideInactive || t.gameObject.activeInHierarchy) list.Add(t);
		}
		if (sorted) list.Sort((a, b) => string.Compare(a.name, b.name));
		return list;
	}
}
