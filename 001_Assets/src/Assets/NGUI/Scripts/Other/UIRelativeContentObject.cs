/*
 * Does the same sizing as the label variant for any widget content. It measures the widgets under
 * this object, stretches the target's local scale to that size plus padding within the min and max
 * widths, and moves the target from the local position cached in OnEnable. No label is wrapped.
 * Instead, when a maximum width applies and the width exceeds minWidth, the target's x scale is
 * first set to maxWidth minus padding. The parent table found in OnEnable is repositioned only
 * after a scale or position change.
 */
using System;
using UnityEngine;
[Serializable]
[ExecuteInEditMode]
public class UIRelativeContentObject : UIRelative
{
    private Transform tr;
    private UITable uiTable;
    /// <summary>
    /// Base position read once in OnEnable, so margins added each pass start from the same point.
    /// </summary>
    private Vector3 tempPosition;
    public UIRelativeContentObject()
    {
    }
	
    public override void OnEnable()
    {
        this.tr = this.transform;
        if (this.target != null)
        {
            this.tempPosition = this.target.localPosition;
        }
        this.uiTable = (UITable)Misc.FindInParents(typeof(UITable), base.gameObject);
    }
	
    public override void UpdateHalf()
    {
        if (this.target != null)
        {
            bool changed = false;
            Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(this.tr);
            float x = bounds.size.x * this.tr.localScale.x;
            float y = bounds.size.y;
            Vector2 size = new Vector2(x, y * this.tr.localScale.y);
            float width = size.x + this.padding.x;
            if (width < this.minWidth)
            {
                width = this.minWidth;
            }
            if (width > this.maxWidth && this.maxWidth > 0)
            {
                width = this.maxWidth;
            }
            // This assignment does not set the changed flag; when change.x is on and the clamped
            // width differs, the next step overwrites it with width. Example: maxWidth 100,
            // padding.x 20 and width 100 set x to 80 here, then 100 below.
            if (this.maxWidth > 0 && width > this.minWidth)
            {
                Vector3 localScale = this.target.localScale;
                localScale.x = this.maxWidth - this.padding.x;
                this.target.localScale = localScale;
            }
            if (this.target.localScale.x != width && this.change.x)
            {
                Vector3 localScale = this.target.localScale;
                localScale.x = width;
                this.target.localScale = localScale;
                changed = true;
            }
            if (this.target.localScale.y != size.y + this.padding.y && this.change.y)
            {
                Vector3 localScale = this.target.localScale;
                localScale.y = size.y + this.padding.y;
                this.target.localScale = localScale;
                changed = true;
            }
            float posX = this.tempPosition.x;
            float posY = this.tempPosition.y;
            if (this.marginAuto)
            {
                if (this.change.x)
                {
                    posX += size.x / 2f;
                }
                if (this.change.y)
                {
                    posY += size.y / 2f;
                }
            }
            if (this.margin != Vector2.zero)
            {
                if (this.change.x)
                {
                    posX += this.margin.x;
                }
                if (this.change.y)
                {
                    posY += this.margin.y;
                }
            }
            // Unlike the label variant, position is left alone when there is no automatic margin
            // and the margin is zero.
            if (this.marginAuto || this.margin != Vector2.zero)
            {
                if (this.change.x && this.target.localPosition.x != posX)
                {
                    Vector3 localPosition = this.target.localPosition;
                    localPosition.x = posX;
                    this.target.localPosition = localPosition;
                    changed = true;
                }
                if (this.change.y && this.target.localPosition.y != posY)
                {
                    Vector3 localPosition = this.target.localPosition;
                    localPosition.y = posY;
                    this.target.localPosition = localPosition;
                    changed = true;
                }
            }
            // Reposition runs only after a real scale or position change.
            if (changed && this.uiTable != null)
            {
                this.uiTable.Reposition();
            }
        }
    }
	
    public override void Main()
    {
    }
}
