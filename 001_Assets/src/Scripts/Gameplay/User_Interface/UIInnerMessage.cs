/*
 * Passes show and step commands on to every non-null slider in sliders. On show it picks a shared
 * default step from the selected level's play times for slots 0, 1 and 2. The first slot with zero
 * play time wins, slot 0 first, and if none is zero the default is 1.
 */
using UnityEngine;

[System.Serializable]
public class UIInnerMessage : MonoBehaviourExt
{
	public UIInner[] sliders;

	
	
	public UIInnerMessage ( )
	{
	}
	
	public virtual  void  OnShow ( )
	{
		int ptLeft = Skills.getPlayTime(PlayerPrefsExt.GetInt("SelectedLevel",0), 0);
		int ptMiddle = Skills.getPlayTime(PlayerPrefsExt.GetInt("SelectedLevel",0), 1);
		int ptRight = Skills.getPlayTime(PlayerPrefsExt.GetInt("SelectedLevel",0), 2);
		int defaultStep = 1;
		if (ptRight == 0) defaultStep = 3;
		if (ptMiddle == 0) defaultStep = 2;
		if (ptLeft == 0) defaultStep = 1;
		UIInner slider ;
		var  index = 0 ;
		UIInner [ ] items = this.sliders ;
		var  count = items.Length ;
		for ( ; index < count ; index++ )
		{
			slider = items [ index ] ;
			if ( slider  !=  null )
			{
				slider.defaultStep = defaultStep;
				slider.OnShow ( ) ;
			}
		}
	}
    
    /// <summary>
    /// Uses the manual step calls, so a slider still locked by an earlier step change ignores the
    /// request.
    /// </summary>
    public virtual void nextStep()
    {
        UIInner slider;
        var index = 0;
        UIInner[] items = this.sliders;
        var count = items.Length;
        for (; index < count; index++)
        {
            slider = items[index];
            if (slider != null)
            {
                slider.nextStepManual();              
            }
        }
    }
    
    public virtual void prevStep()
    {
        UIInner slider;
        var index = 0;
        UIInner[] items = this.sliders;
        var count = items.Length;
        for (; index < count; index++)
        {
            slider = items[index];
            if (slider != null)
            {
                slider.prevStepManual();
            }
        }
    }
}
