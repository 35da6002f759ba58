/*
 * Loads the menu scene additively behind the static loader, advancing its progress bar and firing
 * the global load-menu events in a fixed order. startMenu runs through the instance stored in
 * Start, so Start must run first. startMenuYield shows the loader, fires the first and main
 * events, clears memory and streams the scene. It then fires the after events and fades out with
 * hideLoaderYield before resetting App and Players. startMenuStaticYield does the same load
 * without the loader or the fade.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class LoadMenu  : MonoBehaviourExt {

public static LoadMenu instance;

public static bool firstLoadMenu = true;

public override void Start (  ) { instance = this; }

public static void startMenu (  ) { instance.StartCoroutine( instance.startMenuYield() ); }

public virtual System.Collections.IEnumerator startMenuYield (  )
{
	NGUIfixer.callback = () => LoadedMenuCallback();
   	App.resetSpeed();
   	Loader.showStaticLoader();
   	yield return new WaitForSeconds(2);
   	// Six steps set the bar's scale, and each addProgressValue moves it forward.
   	Loader.setProgressSteps( 6 );
   	MainLoader.reset();
   	Loader.addProgressValue();
	GlobalEventsExt.OnLoadMenuFirstEvent();
	GlobalEventsExt.OnLoadMenuEvent();
   	Garbage.PreloadScene();
	yield return null;
	Garbage.Collect();
	yield return null;
   	Loader.addProgressValue();
    // Low priority keeps background loading from stalling the frames that animate the loader.
    Application.backgroundLoadingPriority = ThreadPriority.Low;
	AsyncOperation async = Application.LoadLevelAdditiveAsync( "menu" );
    while ( !( async.isDone ) ) yield return null;
   	Loader.addProgressValue();
	GlobalEventsExt.OnLoadMenuAfterEvent();
   	Loader.addProgressValue();
	GlobalEventsExt.OnLoadMenuAfterLastEvent();
   	Loader.addProgressValue();
	yield return null;
    // The transition's event hides the loader.
    Transition.@event =  hideLoaderYield;
    Transition.play( TransitionStyle.Fade, 2, true );
   	App.Reset();
   	Players.Reset();
}

private System.Collections.IEnumerator LoadedMenuCallback (  )
{
	// Progress and the fade happen only on the first menu load. Later calls just fire the after
	// events and reset state.
	if ( firstLoadMenu ) Loader.addProgressValue();
	GlobalEventsExt.OnLoadMenuAfterEvent();
	if ( firstLoadMenu ) Loader.addProgressValue();
	GlobalEventsExt.OnLoadMenuAfterLastEvent();
	if ( firstLoadMenu ) Loader.addProgressValue();
	yield return null;
	if ( firstLoadMenu ) {
		Transition.@event =  hideLoaderYield;
		Transition.play( TransitionStyle.Fade, 2, true );
	}
	App.Reset();
	Players.Reset();
	firstLoadMenu = false;
}

public virtual System.Collections.IEnumerator startMenuStaticYield (  )
{
	NGUIfixer.callback = () => LoadedMenuCallback();
	GlobalEventsExt.OnLoadMenuFirstEvent();
	GlobalEventsExt.OnLoadMenuEvent();
   	Garbage.PreloadScene();
   	yield return new WaitForSeconds(1);
	Garbage.Collect();
   	yield return new WaitForSeconds(1);
    Application.backgroundLoadingPriority = ThreadPriority.Low;
	AsyncOperation async = Application.LoadLevelAdditiveAsync( "menu" );
    while ( !( async.isDone ) ) yield return new WaitForSeconds(0.3f);
	GlobalEventsExt.OnLoadMenuAfterEvent();
	GlobalEventsExt.OnLoadMenuAfterLastEvent();
   	App.Reset();
   	Players.Reset();
}

public static void hideLoaderYield (  ) { Loader.hideStaticLoaderGO(); }

public virtual void loadMenu (  )
{
	this.StartCoroutine( this.loadMenuYield() );
}

private System.Collections.IEnumerator loadMenuYield (  )
{
	yield return null;
   	startMenu();
}

}
