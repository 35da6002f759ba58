using System;
using UnityEngine;
[Serializable]
[ExecuteInEditMode]
public class UIRelativeLabel : UIRelative
{
    private UILabel uiLabel;
    private global::UnityEngine.Transform tr;
    public UIRelativeLabel()
    {
    }
	
    public override void Start()
    {
        this.tr = this.transform;
        this.uiLabel = (UILabel)((UILabel)base.GetComponent(typeof(UILabel)));
    }
	
    public override void UpdateHalf()
    {
        bool flag = true;
        if (this.target != null && this.uiLabel != null)
        {
            global::UnityEngine.Vector3 localScale = this.target.localScale;
            int num = global::UnityEngine.Mathf.CeilToInt((localScale.y - this.padding.y) / this.tr.localScale.y);
            if (num < 1)
            {
                num = 1;
            }
            if ((float)this.uiLabel.lineWidth != localScale.x - this.padding.x && this.change.x == flag)
            {
				this.uiLabel.lineWidth = (int)(localScale.x - this.padding.x);
            }
            if ((float)this.uiLabel.maxLineCount != (float)num && this.change.y == flag)
            {
				this.uiLabel.maxLineCount = (int)num;
            }
        }
    }
	
    public override void Main()
    {
    }
}
