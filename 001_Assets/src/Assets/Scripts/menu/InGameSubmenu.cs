/*
 * Opens and closes an in-game submenu. When playPause is set, it also pauses and resumes the game.
 * show and hide flip shown and start the apply coroutine. apply plays the Window transitions and
 * tweens of items, swaps the grayscale camera effect, and calls the App pause or play methods.
 * completed lets only one apply run at a time; a call arriving while it is false still flips shown
 * but starts nothing. Load events arrive through handlers added in OnEnable and removed in
 * OnDisable.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang;
using Boo.Lang.Runtime;

[System.Serializable]
public class InGameSubmenu : MonoBehaviourExt {

	public float delayTime = 0;
	public float timeToShow = 0;

	public GameObject[] items;
	public float[] delays;
	public float[] delaysOut;

	private bool shown = false;

	/// <summary>
	/// True while no apply is running. show and hide clear it, and apply sets it again after its
	/// single yield.
	/// </summary>
	private bool completed = true;

	public bool playPause = true;

	[System.NonSerialized]
	static public InGameSubmenu submenu = null;

	/// <summary>
	/// Set once loading begins. Until then, returning to the application does not open the menu.
	/// </summary>
	private bool isLoaded;

	public override void OnEnable() {

		GlobalEventsExt.OnLateLoad += OnLateLoad;
		GlobalEventsExt.OnLoadBegin += OnLoadBegin;
	}
	
	public override void OnDisable() {

		GlobalEventsExt.OnLateLoad -= OnLateLoad;
		GlobalEventsExt.OnLoadBegin -= OnLoadBegin;
	}
	
	override public void Start() {
		if (playPause == true) submenu = this;
	}

	virtual public void OnApplicationPause(bool pause) {

		if (playPause == false) return; //this no pause menu anything to do
		if (App.noPauseMenu == true) return;

		// Only the resume case (pause false) is handled. It opens the menu on coming back unless
		// loading has not begun, the camera view is unfinished, or the game is already paused.
		if (!pause) {
			if (!isLoaded) return;
			if (App.mainCameraMovement == null) return;
			if (! App.mainCameraMovement.endedView) return;
			if (App.isPaused() == true) return; //already shown
			show();
		}
	}

	public override void Update() {
		if (Input.GetKeyUp(KeyCode.Escape)==true) {
			// Escape quits while the menu is open and opens it otherwise.
			if (shown == true) App.Quit(); else show();
		}
	}

	public virtual bool isShown() {

		return shown;
	}

	public virtual void showHide(GameObject obj) {
		if (shown == true) { hide(); return; }

		show();
	}

	public virtual void hide() {

		if (shown == false) return;
		if (App.mainCameraMovement == null) return;
		if (! App.mainCameraMovement.endedView) return;

		// shown changes before the completed check, so a call during a running apply only records
		// the wanted state.
		shown = false;

		if (!completed) {
			return;
		}
		completed = false;

		if (playPause == true) App.restoreViewAuto();
		StartCoroutine(apply());
	}
	public virtual void show() {

		if (shown == true) return;
		if (App.mainCameraMovement == null) return;
		if (! App.mainCameraMovement.endedView) return;

		shown = true;

		if (!completed) {
			return;
		}
		completed = false;

		if (playPause == true) App.gameMenuView();
		StartCoroutine(apply());
	}

	public virtual void OnLoadBegin() {
		isLoaded = true;
	}

	public virtual void OnLateLoad() {
		// Uses the same grayscale arguments that apply uses when resuming play. The contrast
		// preference defaults to 0, giving a target of 1.
		if (CameraEffect.current) StartCoroutine(CameraEffect.current.play(CameraEffectList.SmoothGrayscale, delayTime, 0, 1 + PlayerPrefsExt.GetFloat("Application.prefs.contrast", 0) ));
	}

	// Coroutine
	private IEnumerator apply() {
		int index = 0;

		// Resuming play happens before the item tweens start. Pausing happens after them, further
		// down.
		if (shown == false && playPause == true) {

			if (CameraEffect.current) StartCoroutine(CameraEffect.current.play(CameraEffectList.SmoothGrayscale, delayTime, 0, 1 + PlayerPrefsExt.GetFloat("Application.prefs.contrast", 0) ));
			App.playGame();
			App.playerMain.OnPlayGame();
		}
		
		if (!RuntimeServices.EqualityOperator(items, null)) {
			Window win = null;
			for (index = 0; index < items.Length; index++) {

				if (items[index] == null) continue;
				win = (items[index].GetComponent(typeof(Window)) as Window);
				if (win != null) {

					win.setBackgroundInactive();

					if ( shown == true ) { 
						win.showBackground();
						win.show();
					} else {
						win.hideBackground();
						win.hide();
					}

				}

				int i = 0;
				Component[] tweeners = items[index].GetComponents(typeof(UITweener));
				// The if/else is the loop body. With playPause, only position, rotation and scale
				// tweens play, forward when showing and reversed when hiding. Without it, colour
				// tweens reset to white and items[0] plays only its rotation tweens.
				for (i = 0;i < tweeners.Length; i++)	if (playPause == true) {
					if (tweeners[i] as TweenPosition ||tweeners[i] as TweenRotation ||tweeners[i] as TweenScale)
						((UITweener)tweeners[i]).Play(shown);

				} else {
					if (tweeners[i] as TweenColor) (tweeners[i] as TweenColor).color = Color.white;

					if (index == 0) {
						if (tweeners[i] as TweenRotation)
							((UITweener)tweeners[i]).Play(shown);
					} else {
						if (tweeners[i] as TweenPosition ||tweeners[i] as TweenRotation ||tweeners[i] as TweenScale)
							((UITweener)tweeners[i]).Play(shown);
					}

				}
				
			}
		}

		// The first item's sprite shows "play" while paused and "pause" while running.
		if (playPause == true && items[0] != null)
			((UISprite)this.items[0].GetComponent(typeof(UISprite))).spriteName = shown == false? "pause" : "play"; 

		if (shown == true && playPause == true) {
			
			if (CameraEffect.current) StartCoroutine (CameraEffect.current.play(CameraEffectList.SmoothGrayscale, delayTime, 1 + PlayerPrefsExt.GetFloat("Application.prefs.contrast", 0), 0 ));
			App.pauseGame();
			App.playerMain.OnPauseGame();
		}

		// completed stays false until the next frame, so calls within this frame start no second
		// apply.
		yield return null;

		completed = true;
	}
}
