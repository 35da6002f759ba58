/*
 * Drives a label's wrap width and line limit from a target's local scale, the reverse of the
 * content classes. The target width minus padding becomes the line width. The target height minus
 * padding, divided by this object's y scale, becomes the maximum line count.
 */
using System;
using UnityEngine;
[Serializable]
[ExecuteInEditMode]
public class UIRelativeLabel : UIRelative
{
    private UILabel uiLabel;
    private Transform tr;
    public UIRelativeLabel()
    {
    }
	
    public override void Start()
    {
        this.tr = this.transform;
        this.uiLabel = (UILabel)base.GetComponent(typeof(UILabel));
    }
	
    public override void UpdateHalf()
    {
        if (this.target != null && this.uiLabel != null)
        {
            Vector3 localScale = this.target.localScale;
            // Example: target height 65, padding.y 5 and label scale 20 give ceil(3) = 3 lines;
            // results below 1 become 1.
            int lineCount = Mathf.CeilToInt((localScale.y - this.padding.y) / this.tr.localScale.y);
            if (lineCount < 1)
            {
                lineCount = 1;
            }
            if ((float)this.uiLabel.lineWidth != localScale.x - this.padding.x && this.change.x)
            {
				this.uiLabel.lineWidth = (int)(localScale.x - this.padding.x);
            }
            if ((float)this.uiLabel.maxLineCount != (float)lineCount && this.change.y)
            {
				this.uiLabel.maxLineCount = lineCount;
            }
        }
    }
	
    public override void Main()
    {
    }
}
