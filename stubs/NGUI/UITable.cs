// Stand-in for NGUI's UITable: Reposition lays out the active children in rows and columns by their widget bounds.
using System.Collections.Generic;
using UnityEngine;

public class UITable : MonoBehaviour
{
	public enum Direction { Down, Up }

	public int columns = 0;
	public Direction direction = Direction.Down;
	public Vector2 padding = Vector2.zero;
	public bool sorted = false;
	public bool hideInactive = true;
	public bool repositionNow = false;

	bool mStarted = false;

	public void Start()
	{
		mStarted = true;
		Reposition();
	}

	void LateUpdate()
	{
		if (repositionNow)
		{
			repositionNow = false;
			Reposition();
		}
	}

	/// <summary>
	/// Lays out only: NGUI's UITable then also calls its onReposition delegate, which this stub
	/// lacks, so nothing is told when the layout is done.
	/// </summary>
	public void Reposition()
	{
		if (!mStarted)
		{
			repositionNow = true;
			return;
		}
		List<Transform> children = NGUITools.LayoutChildren(transform, hideInactive, sorted);
		if (children.Count > 0) RepositionVariableSize(children);
	}

	static Bounds Grow(Bounds into, Bounds b)
	{
		into.Encapsulate(b.min);
		into.Encapsulate(b.max);
		return into;
	}

	// NGUI's layout: each child is placed by its own bounds within the bounds of its column and row.
	void RepositionVariableSize(List<Transform> children)
	{
		float xOffset = 0;
		float yOffset = 0;
		int cols = columns > 0 ? children.Count / columns + 1 : 1;
		int rows = columns > 0 ? columns : children.Count;
		Bounds[,] bounds = new Bounds[cols, rows];
		Bounds[] boundsRows = new Bounds[rows];
		Bounds[] boundsCols = new Bounds[cols];
		int x = 0;
		int y = 0;

		for (int i = 0; i < children.Count; ++i)
		{
			Transform t = children[i];
			Bounds b = NGUIMath.CalculateRelativeWidgetBounds(t);
			Vector3 min = Vector3.Scale(b.min, t.localScale);
			Vector3 max = Vector3.Scale(b.max, t.localScale);
			b = new Bounds((min + max) * 0.5f, max - min);
			bounds[y, x] = b;
			boundsRows[x] = Grow(boundsRows[x], b);
			boundsCols[y] = Grow(boundsCols[y], b);
			if (++x >= columns && columns > 0)
			{
				x = 0;
				++y;
			}
		}

		x = 0;
		y = 0;
		for (int i = 0; i < children.Count; ++i)
		{
			Transform t = children[i];
			Bounds b = bounds[y, x];
			Bounds br = boundsRows[x];
			Bounds bc = boundsCols[y];
			Vector3 pos = t.localPosition;
			pos.x = xOffset + b.extents.x - b.center.x;
			pos.x += b.min.x - br.min.x + padding.x;
			if (direction == Direction.Down) pos.y = -yOffset - b.extents.y - b.center.y;
			else pos.y = yOffset + b.extents.y - b.center.y;
			pos.y += (b.max.y - b.min.y - bc.max.y + bc.min.y) * 0.5f - padding.y;
			xOffset += br.max.x - br.min.x + padding.x * 2f;
			t.localPosition = pos;
			if (++x >= columns && columns > 0)
			{
				x = 0;
				++y;
				xOffset = 0f;
				yOffset += bc.size.y + padding.y * 2f;
			}
		}
	}
}
