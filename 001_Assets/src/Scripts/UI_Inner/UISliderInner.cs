/*
 * Moves a slider object along x between startValue and maxValue for a 0 to 1 value. It either
 * tweens there over 0.5 seconds or snaps there after the same delay, then plays a click sound if
 * an sfx is set. OnStart falls back to this transform as the slider, gives it a widget collider
 * and passes it to AddInnerDrag.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityScript.Lang;
[Serializable]
[AddComponentMenu("UI/UI Slider Inner")]
public class UISliderInner : UIInner
{
    public Transform objectSlider;
    public bool softMovings;
    public float startValue;
    public float maxValue;
    private Bounds bounds;
    private float pos01;
    public UISliderInner()
    {
        this.softMovings = true;
    }
	
    /// <summary>
    /// Does nothing unless softMovings is on.
    /// </summary>
    public virtual void SetMiddleValue(float value)
    {
        if (this.softMovings)
        {
            base.StartCoroutine(this.SetValue(value));
        }
    }
	
    public virtual IEnumerator SetValue(float value)
    {
        // Example: startValue 0, maxValue 200 and value 0.25 put the slider at x 50.
        float sliderX = Mathf.Lerp(this.startValue, this.maxValue, value);
        Vector3 position = this.objectSlider.localPosition;
        position.x = sliderX;
        if (this.softMovings)
        {
            TweenPosition.Begin(this.objectSlider.gameObject, 0.5f, position);
        }
        else
        {
            yield return new WaitForSeconds(0.5f);
            this.objectSlider.localPosition = position;
        }
        if (this.sfx != null)
        {
            this.sfx.Play(SFXEventBehaviour.SoundList.SoundFiles.ButtonClick_01);
        }
    }
	
    public virtual void SetStep(int step)
    {
        base.StartCoroutine(this.SetValue(this.stepValue));
    }
	
    public virtual void OnStart()
    {
        if (!this.objectSlider)
        {
            this.objectSlider = this.transform;
        }
        this.bounds = NGUIMath.CalculateRelativeWidgetBounds(this.transform);
        // Doubles the measured size, which doubles the extents around the same centre.
        this.bounds.size = this.bounds.size * 2f;
        NGUITools.AddWidgetCollider(this.objectSlider.gameObject);
        base.AddInnerDrag(this.objectSlider.gameObject);
    }
	
    public override void Main()
    {
    }
}
