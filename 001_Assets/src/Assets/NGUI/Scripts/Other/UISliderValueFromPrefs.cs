/*
 * Links a slider to a float preference under key. load copies the stored value into the slider,
 * defaulting to 0, and save writes the slider value back; both do nothing without a slider.
 */
using System;
using UnityEngine;
[Serializable]
[ExecuteInEditMode]
public class UISliderValueFromPrefs : MonoBehaviourExt
{
    public string key;
    public UISlider slider;
    public UISliderValueFromPrefs()
    {
    }
	
    public override void OnEnable()
    {
        if (this.slider == null)
        {
            this.slider = (UISlider)base.GetComponent(typeof(UISlider));
        }
    }
	
    public override void Start()
    {
        // The class also runs in edit mode, so this keeps stored values out of the slider outside
        // play mode.
        if (!Application.isPlaying)
        {
            return;
        }
        this.load();
    }
	
    public virtual void save()
    {
        if (!this.slider)
        {
            return;
        }
        PlayerPrefsExt.SetFloat(this.key, this.slider.sliderValue);
    }
	
    public virtual void load()
    {
        if (!this.slider)
        {
            return;
        }
        this.slider.sliderValue = PlayerPrefsExt.GetFloat(this.key, 0f);
    }
	
    public override void Main()
    {
    }
}
