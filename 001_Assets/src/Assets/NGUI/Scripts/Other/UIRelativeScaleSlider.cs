/*
 * Keeps a slider's full size, its box collider and a background transform in step with a target's
 * width along x. Nothing happens unless the target, slider, collider and background are all
 * present.
 */
using System;
using UnityEngine;
[Serializable]
[ExecuteInEditMode]
public class UIRelativeScaleSlider : UIRelative
{
    public Transform background;
    private UISlider uiSlider;
    private BoxCollider boxCollider;
    public UIRelativeScaleSlider()
    {
    }
	
    public override void OnEnable()
    {
        this.uiSlider = (UISlider)base.GetComponent(typeof(UISlider));
        this.boxCollider = (BoxCollider)base.GetComponent(typeof(BoxCollider));
    }
	
    public override void UpdateHalf()
    {
        if (this.target != null && this.uiSlider != null && this.boxCollider != null && this.background != null)
        {
            Vector3 localScale = this.target.localScale;
            if (this.uiSlider.fullSize.x != localScale.x + this.padding.x && this.change.x)
            {
                // Example: target x 200 with padding.x 20 gives width 220. The slider full size
                // becomes 210, the collider becomes 220 wide and is centred at 110 so it spans 0
                // to 220 from the pivot, and the background scale becomes 220.
                float width = localScale.x + this.padding.x;
                Vector2 fullSize = this.uiSlider.fullSize;
                fullSize.x = width - 10f;
                this.uiSlider.fullSize = fullSize;
                Vector3 size = this.boxCollider.size;
                size.x = width;
                this.boxCollider.size = size;
                Vector3 center = this.boxCollider.center;
                center.x = width / 2f;
                this.boxCollider.center = center;
                Vector3 backgroundScale = this.background.localScale;
                backgroundScale.x = width;
                this.background.localScale = backgroundScale;
            }
        }
    }
	
    public override void Main()
    {
    }
}
