using System;
using UnityEngine;
[Serializable]
[ExecuteInEditMode]
public class UIRelativeContentObject : UIRelative
{
    private global::UnityEngine.Transform tr;
    private UITable uiTable;
    private global::UnityEngine.Vector3 tempPosition;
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
        bool flag = true;
        if (this.target != null)
        {
            bool flag2 = false;
            global::UnityEngine.Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(this.tr);
            float x = bounds.size.x * this.tr.localScale.x;
            float y = bounds.size.y;
            global::UnityEngine.Vector2 vector = new global::UnityEngine.Vector2(x, y * this.tr.localScale.y);
            float num = vector.x + this.padding.x;
            if (num < this.minWidth)
            {
                num = this.minWidth;
            }
            if (num > this.maxWidth && this.maxWidth > 0)
            {
                num = (float)this.maxWidth;
            }
            if (this.maxWidth > 0 && num > this.minWidth)
            {
                float val = (float)this.maxWidth - this.padding.x;
                global::UnityEngine.Vector3 localScale = this.target.localScale;
                float num2 = val;
                global::UnityEngine.Vector3 vector2 = this.target.localScale;
                vector2.x = num2;
                global::UnityEngine.Vector3 vector3 = this.target.localScale = vector2;
            }
            if (this.target.localScale.x != num && this.change.x == flag)
            {
                global::UnityEngine.Vector3 localScale2 = this.target.localScale;
                float num3 = num;
                global::UnityEngine.Vector3 vector4 = this.target.localScale;
                vector4.x = num3;
                global::UnityEngine.Vector3 vector5 = this.target.localScale = vector4;
                flag2 = true;
            }
            if (this.target.localScale.y != vector.y + this.padding.y && this.change.y == flag)
            {
                global::UnityEngine.Vector3 localScale3 = this.target.localScale;
                float num4 = vector.y + this.padding.y;
                global::UnityEngine.Vector3 vector6 = this.target.localScale;
                vector6.y = num4;
                global::UnityEngine.Vector3 vector7 = this.target.localScale = vector6;
                flag2 = true;
            }
            float x2 = this.tempPosition.x;
            float y2 = this.tempPosition.y;
            if (this.marginAuto == flag)
            {
                if (this.change.x == flag)
                {
                    x2 += vector.x / 2f;
                }
                if (this.change.y == flag)
                {
                    y2 += vector.y / 2f;
                }
            }
            if (this.margin != global::UnityEngine.Vector2.zero)
            {
                if (this.change.x == flag)
                {
                    x2 += this.margin.x;
                }
                if (this.change.y == flag)
                {
                    y2 += this.margin.y;
                }
            }
            if (this.marginAuto == flag || this.margin != global::UnityEngine.Vector2.zero)
            {
                if (this.change.x == flag && this.target.localPosition.x != x2)
                {
                    global::UnityEngine.Vector3 localPosition = this.target.localPosition;
                    float num5 = x2;
                    global::UnityEngine.Vector3 vector8 = this.target.localPosition;
                    vector8.x = num5;
                    global::UnityEngine.Vector3 vector9 = this.target.localPosition = vector8;
                    flag2 = true;
                }
                if (this.change.y == flag && this.target.localPosition.y != y2)
                {
                    global::UnityEngine.Vector3 localPosition2 = this.target.localPosition;
                    float num6 = y2;
                    global::UnityEngine.Vector3 vector10 = this.target.localPosition;
                    vector10.y = num6;
                    global::UnityEngine.Vector3 vector11 = this.target.localPosition = vector10;
                    flag2 = true;
                }
            }
            if (flag2 == flag && this.uiTable != null)
            {
                this.uiTable.Reposition();
            }
        }
    }
	
    public override void Main()
    {
    }
}
