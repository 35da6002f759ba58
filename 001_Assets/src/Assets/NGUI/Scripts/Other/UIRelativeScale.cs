using System;
using UnityEngine;
[Serializable]
[ExecuteInEditMode]
public class UIRelativeScale : UIRelative
{
    private global::UnityEngine.Transform tr;
    public UIRelativeScale()
    {
    }
	
    public override void Start()
    {
        this.tr = this.transform;
    }
	
    public override void UpdateHalf()
    {
        bool flag = true;
        if (this.target != null)
        {
            global::UnityEngine.Vector3 localScale = this.target.localScale;
            if (this.tr.localScale.x != localScale.x && this.change.x == flag)
            {
                float num = localScale.x + this.padding.x;
                global::UnityEngine.Vector3 localScale2 = this.tr.localScale;
                localScale2.x = num;
                global::UnityEngine.Vector3 vector = this.tr.localScale = localScale2;
            }
            if (this.tr.localScale.y != localScale.y && this.change.y == flag)
            {
                float num2 = localScale.y + this.padding.y;
                global::UnityEngine.Vector3 localScale3 = this.tr.localScale;
                localScale3.y = num2;
                global::UnityEngine.Vector3 vector2 = this.tr.localScale = localScale3;
            }
            if (this.tr.localScale.z != localScale.z && this.change.z == flag)
            {
                float num3 = localScale.z;
                global::UnityEngine.Vector3 localScale4 = this.tr.localScale;
                localScale4.z = num3;
                global::UnityEngine.Vector3 vector3 = this.tr.localScale = localScale4;
            }
        }
    }
	
    public override void Main()
    {
    }
}
