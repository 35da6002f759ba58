using System;
using UnityEngine;
[Serializable]
[ExecuteInEditMode]
public class UIRelativeScaleSlider : UIRelative
{
    public global::UnityEngine.Transform background;
    private UISlider uiSlider;
    private global::UnityEngine.BoxCollider boxCollider;
    public UIRelativeScaleSlider()
    {
    }
	
    public override void OnEnable()
    {
        this.uiSlider = (UISlider)((UISlider)base.GetComponent(typeof(UISlider)));
        this.boxCollider = (global::UnityEngine.BoxCollider)((global::UnityEngine.BoxCollider)base.GetComponent(typeof(global::UnityEngine.BoxCollider)));
    }
	
    public override void UpdateHalf()
    {
        bool flag = true;
        if (this.target != null && this.uiSlider != null && this.boxCollider != null && this.background != null)
        {
            global::UnityEngine.Vector3 localScale = this.target.localScale;
            if (this.uiSlider.fullSize.x != localScale.x + this.padding.x && this.change.x == flag)
            {
                float num = localScale.x + this.padding.x;
                float num2 = num - 10f;
                global::UnityEngine.Vector2 vector = this.uiSlider.fullSize;
                vector.x = num2;
                global::UnityEngine.Vector2 fullSize = this.uiSlider.fullSize = vector;
                float num3 = num;
                global::UnityEngine.Vector3 size = this.boxCollider.size;
                size.x = num3;
                global::UnityEngine.Vector3 vector2 = this.boxCollider.size = size;
                float num4 = num / 2f;
                global::UnityEngine.Vector3 center = this.boxCollider.center;
                center.x = num4;
                global::UnityEngine.Vector3 vector3 = this.boxCollider.center = center;
                float num5 = num;
                global::UnityEngine.Vector3 localScale2 = this.background.localScale;
                localScale2.x = num5;
                global::UnityEngine.Vector3 vector4 = this.background.localScale = localScale2;
            }
        }
    }
	
    public override void Main()
    {
    }
}
