/*
 * Opens and closes a UI panel by playing its UITweeners forward or backward and toggling
 * mainObject and an optional backUI. SetActive and SetInactive are coroutines, so callers must
 * start them with StartCoroutine. OnEnable starts SetInactive, so the panel begins closed each
 * time this component is enabled. Opening also notifies the upgrades, hero windows, multiplayer
 * slider and achievement panels when they are present. Closing first clears the hero's laser
 * skills and drops its baking skills.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class UIPanelController : MonoBehaviourExt
{
	public float timeToHide;
	public float timeToShow;
	/// <summary>
	/// Passed as GetComponentsInChildren's includeInactive flag, so it decides whether tweeners on
	/// inactive children are played too.
	/// </summary>
	public bool includeChildren;
	public GameObject mainObject;
	public UpgradesMain upgradesMain;
	public GameObject backUI;
	public bool withBackground;
	
	HeroWindows heroWindows;
	public UIMultiplayerSlider uiMultiplayerSlider;
	
	
	public UIPanelController ( )
	{
		this.timeToHide = 0.5F ;
		this.timeToShow = 0.5F ;
		this.includeChildren = true ;
		this.withBackground = true ;
	}
	
	public override  void  OnEnable ( )
	{
		StartCoroutine(SetInactive());
	}
	
	public override  void  Awake ( )
	{
		this.heroWindows = this.GetComponent ( typeof(HeroWindows) ) as HeroWindows ;
	}
	
	public virtual  System.Collections.IEnumerator  SetActive ( )
	{
		UIPanelControllerAnchor anchor ;
		UITweener backTweener ;
		int index = 0 ;
		Component [ ] panels = null ;
		int count = 0 ;
		foreach ( UITweener tweener in transform.GetComponentsInChildren ( typeof(UITweener), this.includeChildren ) )
		{
			tweener.Play ( true ) ;
		}
		// The anchor's tweeners are played in the same direction as the panel's own.
		anchor = (UIPanelControllerAnchor) this.GetComponentInChildren ( typeof(UIPanelControllerAnchor), this.includeChildren ) ;
		if ( anchor ) 
		{
			foreach ( UITweener anchorTweener in anchor.transform.GetComponentsInChildren ( typeof(UITweener), this.includeChildren ) )
			{
				anchorTweener.Play ( true ) ;
			}
		}
 		mainObject.SetActive(true);
		if ( this.upgradesMain != null )
		{
			this.upgradesMain.OnNewMain ( ) ;
		}
		if ( ( bool ) this.heroWindows )
		{
			this.heroWindows.OnNewWindow ( ) ;
		}
		// After the frame ends, mainObject is activated again if it is not active in the
		// hierarchy. This undoes a deactivation made during the same frame.
		yield return new WaitForEndOfFrame ( ) ;
		if (mainObject.activeInHierarchy == false ) mainObject.SetActive(true);
		if ( this.uiMultiplayerSlider != null )
		{
			this.uiMultiplayerSlider.OnReload ( ) ;
		}
		if ( ( bool ) this.backUI )
		{
			// A tweener on backUI is preferred; without one, backUI is simply switched on.
			backTweener = this.backUI.GetComponent ( typeof(UITweener) ) as UITweener ;
			if ( ( bool ) backTweener )
			{
				backTweener.Play ( true ) ;
			}
			else
			{
				this.backUI.SetActive ( true ) ;
			}
		}
		index = 0 ;
		// Inactive achievement panels are refreshed as well.
		panels = this.GetComponentsInChildren ( typeof(AchievementPanel), true ) ;
		count = panels.Length ;
		for ( ; index < count ; index++ )
		{
			((AchievementPanel) panels [ index ]).OnPanelUpdate ( ) ;
		}
	}

    void setMainInactive()
    {
        mainObject.SetActive(false);
    }
	
	public virtual  System.Collections.IEnumerator  SetInactive ( )
	{
		UIPanelControllerAnchor anchor ;
		UITweener backTweener ;
		Component [ ] lasers ;
		int laserCount ;
		Component [ ] bakings ;
		var  laserIndex = 0 ;
		if ( ( bool ) HeroMain.Instance )
		{
			// Skills are cleared only while a HeroMain instance exists; inactive skill components
			// are included.
			lasers = HeroMain.Instance.GetComponentsInChildren ( typeof(LaserSkillMain), true ) ;
			laserCount = lasers.Length ;
			for ( ; laserIndex < laserCount ; laserIndex++ )
			{
				((LaserSkillMain) lasers [ laserIndex ]).Clear ( ) ;
			}
			bakings = HeroMain.Instance.GetComponentsInChildren ( typeof(BakingSkillMain), true ) ;
			var  bakingIndex = 0 ;
			for ( var bakingCount = bakings.Length ; bakingIndex < bakingCount ; bakingIndex++ )
			{
				((BakingSkillMain) bakings [ bakingIndex ]).Drop ( ) ;
			}
		}
		foreach ( UITweener tweener in transform.GetComponentsInChildren ( typeof(UITweener), this.includeChildren ) )
		{
			tweener.Play ( false ) ;
		}
		anchor = (UIPanelControllerAnchor) this.GetComponentInChildren ( typeof(UIPanelControllerAnchor), this.includeChildren ) ;
		if ( anchor ) 
		{
			foreach ( UITweener anchorTweener in anchor.transform.GetComponentsInChildren ( typeof(UITweener), this.includeChildren ) )
			{
				anchorTweener.Play ( false ) ;
			}
		}
		// If mainObject is already inactive, only the reverse tweens run; the slider and backUI
		// are left alone.
		if (mainObject.activeInHierarchy == false) yield break;
		// A short 0.03 s pause comes before mainObject is switched off.
		yield return new WaitForSeconds ( 0.03F ) ;
		mainObject.SetActive(false);
		if ( this.uiMultiplayerSlider != null )
		{
			this.uiMultiplayerSlider.OnHide ( ) ;
		}
		if ( ( bool ) this.backUI )
		{
			backTweener = this.backUI.GetComponent ( typeof(UITweener) ) as UITweener ;
			if ( ( bool ) backTweener )
			{
				backTweener.Play ( false ) ;
			}
			else
			{
				this.backUI.SetActive ( false ) ;
			}
		}
        setMainInactive ( ) ;
	}
}
