/*
 * Copies a target's local scale onto this transform on each axis whose change flag is set, adding
 * padding on x and y; z is copied as is. The transform reference is cached in Start.
 */
using System;
using UnityEngine;
[Serializable]
[ExecuteInEditMode]
public class UIRelativeScale : UIRelative
{
    private Transform tr;
    public UIRelativeScale()
    {
    }
	
    public override void Start()
    {
        this.tr = this.transform;
    }
	
    public override void UpdateHalf()
    {
        if (this.target != null)
        {
            Vector3 targetScale = this.target.localScale;
            if (this.tr.localScale.x != targetScale.x && this.change.x)
            {
                Vector3 localScale = this.tr.localScale;
                // Example: target x 200 with padding.x 10 gives this transform an x scale of 210.
                localScale.x = targetScale.x + this.padding.x;
                this.tr.localScale = localScale;
            }
            if (this.tr.localScale.y != targetScale.y && this.change.y)
            {
                Vector3 localScale = this.tr.localScale;
                localScale.y = targetScale.y + this.padding.y;
                this.tr.localScale = localScale;
            }
            if (this.tr.localScale.z != targetScale.z && this.change.z)
            {
                Vector3 localScale = this.tr.localScale;
                localScale.z = targetScale.z;
                this.tr.localScale = localScale;
            }
        }
    }
	
    public override void Main()
    {
    }
}
