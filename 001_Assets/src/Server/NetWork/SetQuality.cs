/*
 * Scales the screen resolution between a minimum width and the native resolution of the display.
 * On menu load, the component records the native resolution once, turns the current width into a
 * 0–1 quality fraction and restores full resolution. On level load, it reads that fraction back
 * and picks a width between the minimum and the native width, keeping the native aspect ratio.
 */
using UnityEngine;
using System;

[System.Serializable]
public class ResolutionExt{
	public int width = 0;	
	public int height = 0;	
	
	public override string ToString(){
		return width+"x"+height;
	}
	
}

[System.Serializable]
public class ResolutionsExt{
	
	public static int minWidth = 900;
	
	/// <summary>
	/// Keeps the aspect ratio: thisWidth 1000 against 2000x1200 gives round(1200*1000/2000) = 600.
	/// </summary>
	public static int GetHeight(int thisWidth, int width, int height){
		return Mathf.RoundToInt( (float)height*thisWidth / width );
	}
	
}

[System.Serializable]
public class SetQuality : MonoBehaviourExt {
	
	public ResolutionExt bestQuality;
	private ResolutionExt[] resolutions = new ResolutionExt[0];
	
	[System.NonSerialized]
	public static SetQuality instance;
	
	public override void Awake () {
		ResolutionsExt.minWidth = 500;
		
		instance = this;
		bestQuality = new ResolutionExt();
	}
	
	/// <summary>
	/// Guards getBestResolution, so the size read on the first menu load is kept for the rest of
	/// the run.
	/// </summary>
	private bool gotBest = false;
	
	private void getBestResolution(){
		if(gotBest == true) return;
		gotBest = true;
		bestQuality.width = Screen.currentResolution.width;
		bestQuality.height = Screen.currentResolution.height;
	}
	
	public override void OnEnable(){
		GlobalEventsExt.OnLoad += OnLoadLevel;
		GlobalEventsExt.OnLoadMenu += OnLoadMenu;
	}
	
	public override void OnDisable(){
		GlobalEventsExt.OnLoad -= OnLoadLevel;
		GlobalEventsExt.OnLoadMenu -= OnLoadMenu;
	}
	
	public virtual void OnLoadLevel(){
		
		if(PlayerPrefsExt.GetInt("Application.prefs.resolution", 0) == 0) PlayerPrefsExt.SetInt("Application.prefs.resolution", 1);
		
		var quality = PlayerPrefsExt.GetFloat("Application.prefs.quality", 1);
		
		var width = 0;	
		var height = 0;
		
		// Lerp clamps quality to 0..1. With minWidth 500, best 1500x900 and quality 0.5, this
		// gives 1000x600.
		width = Mathf.RoundToInt( Mathf.Lerp(ResolutionsExt.minWidth, instance.bestQuality.width, quality) );
		height = ResolutionsExt.GetHeight(width, instance.bestQuality.width, instance.bestQuality.height);
		
		if( width != Screen.currentResolution.width ) Screen.SetResolution( width, height, true );
		
	}
	
	public virtual void OnLoadMenu(){
		getBestResolution();
		
		// Example: minWidth 500, best 1500 and current 1000 give (1000-500)/(1500-500) = 0.5,
		// which is saved before full resolution returns. A ratio of exactly 1 saves nothing.
		float widthAboveMin = Screen.currentResolution.width-ResolutionsExt.minWidth;
 		float bestWidthAboveMin = instance.bestQuality.width-ResolutionsExt.minWidth;
		float quality = widthAboveMin/bestWidthAboveMin;
		if(bestWidthAboveMin > 0 && quality != 1){
			PlayerPrefsExt.SetFloat("Application.prefs.quality", quality);
			SetBestQualityEver();
		}
		
	}
	
	public static void SetAutoQuality(){
		SetAutoQuality(false);
	}
	
	/// <summary>
	/// Acts only once the resolution pref is 1, which OnLoadLevel sets on its first run.
	/// </summary>
	public static void SetAutoQuality(bool fromSettings){
		
		if(PlayerPrefsExt.GetInt("Application.prefs.resolution", 0) == 1) SetBestQuality();
		
	}
	
	public static void SetBestQuality(){
		QualitySettings.SetQualityLevel(5);
		
		Screen.SetResolution(instance.bestQuality.width, instance.bestQuality.height, true);
		
	}
	
	public static void SetBestQualityEver(){
		QualitySettings.SetQualityLevel(5);
		
		Screen.SetResolution(instance.bestQuality.width, instance.bestQuality.height, true);
	}
}
