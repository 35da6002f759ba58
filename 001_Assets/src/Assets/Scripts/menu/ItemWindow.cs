/*
 * Runs one slot window inside an items menu. Its button messages pass a StorageBranch on to
 * itemsWindow. show and hide animate the window either by soft scale-and-move tweens or by sliding
 * it in from the left screen edge. calcPosition places the window from index and side, using a
 * widget-bounds size that is measured once and then cached. init must run before show or hide,
 * because it sets tr; in soft mode, calcPosition must already have set position. updateLight tints
 * a light sprite according to the GateButton on the same object.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang;

[System.Serializable]
public class ItemWindow : IgnoreTime {
	public int side = 0;
	public int index = 0; 
	public ItemsWindow itemsWindow;
	public UISprite uiLight;
	public UISprite uiLightSource;

	public bool cacheSize = true;
	/// <summary>
	/// Once true, the size getter returns _size without measuring again, unless cacheSize is off.
	/// </summary>
	private bool cachedSize = false;
	private Vector2 _size;	
	public bool softScale = true;

	private Vector3 position;
	private Transform tr;
	
	private Vector2 size {
		get {
			if (cachedSize==true && cacheSize==true) return _size; 
			Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(tr);
			_size = bounds.size;
			cachedSize = true;
			return _size;
		}
	}
	
	virtual public void afterInit() {
		gameObject.SetActive(false);
	}
	
	override public void init() { 
		// tr doubles as the marker that init has already run.
		if (tr != null) return; 

		// The light is switched off while the size is measured, then switched back on.
		if (uiLight!=null) uiLight.gameObject.SetActive(false); 
		tr = transform;
		_size = size;
		if (uiLight!=null) uiLight.gameObject.SetActive(true);
	}
	
	virtual public void OnDo(GameObject castObject) {			
		
		StorageBranch branch = castObject.GetComponent(typeof(StorageBranch)) as StorageBranch;
		if (branch) itemsWindow.OnDo(branch); 
	}

	virtual public void OnDoSell(GameObject castObject) {			
	
		StorageBranch branch = castObject.GetComponent(typeof(StorageBranch)) as StorageBranch;
		if (branch) itemsWindow.OnDoSell(branch); 
	}
	
	virtual public void OnBuildUnit(GameObject castObject) {			
		
		StorageBranch branch = castObject.GetComponent(typeof(StorageBranch)) as StorageBranch;
		if (branch) itemsWindow.OnBuildUnit(branch); 
	}
	
	virtual public void ShowFullInfo(GameObject castObject) {
	}
	
	virtual public IEnumerator show() {
		
		gameObject.SetActive(true);

		if (softScale == true) {
			
			TweenScale.Begin(gameObject, 0.2f, Vector3.one );
			TweenPosition.Begin(gameObject, 0.2f, position  );
		} else {
			tr.localScale = Vector3.one;
			// Slide mode first parks the window past the left edge. For example, a width of 1280
			// and size.x of 300 give x = -940. After 0.3 s of unscaled time it tweens to the
			// computed position.
			Vector3 startPosition = tr.localPosition; startPosition.x = -ScreenExt.width /2f - size.x; tr.localPosition = startPosition;  
			yield return StartCoroutine(WaitForSecondsIgnore(0.3f)); 

			calcPosition();

			// The start point is reset here with y at half the window height, matching the
			// slide-mode y used by calcPosition for index -1.
			tr.localPosition = new Vector3( -ScreenExt.width /2f - size.x, 0 + size.y/2, 0);
			
			TweenPosition.Begin(gameObject, 0.4f, position  );
		}
		updateLight();
	}
	
	virtual public IEnumerator hide(bool immediate) {

		if (immediate == true) {
			tr.localScale = Vector3.zero;
			// Immediate mode collapses the window at once, with no tween or wait.
			if (softScale == true) tr.localPosition = Vector3.zero; else tr.localPosition = new Vector3( -size.x, 0 + size.y/2, 0);
		} else if (softScale == true) {
			TweenPosition.Begin(gameObject, 0.2f, Vector3.zero  );
			TweenScale.Begin(gameObject, 0.2f, Vector3.zero );
		} else {			 
			// The slide-out snaps to position, tweens off the left edge over 0.4 s, and waits 0.5
			// s before shrinking to zero.
			yield return StartCoroutine(WaitForSecondsIgnore(0.1f)); 

			calcPosition();

			tr.localPosition = position;
			TweenPosition.Begin(gameObject, 0.4f, new Vector3( -ScreenExt.width /2f - size.x, 0 + size.y/2, 0 )  );

			yield return StartCoroutine(WaitForSecondsIgnore(0.5f)); 

			tr.localScale = Vector3.zero;
		}

		gameObject.SetActive(false);
	}
	
	virtual public void updateLight() {
		
		if (uiLight == null) return;
		if (uiLightSource == null) return;
	
		// Requires a GateButton on the same object.
		bool gateActive = (GetComponent(typeof(GateButton)) as GateButton).isActive();

		// Only the window with index 1 shows a light. While the gate is active, the colour follows
		// uiLightSource's sprite; while inactive, the light is white. Tweening to minus position
		// offsets the light by the window's own offset.
		if (index == 1) {
			uiLight.enabled = true;
			if (side == 0) uiLight.transform.localRotation = Quaternion.Euler(0,0,0);
			else uiLight.transform.localRotation = Quaternion.Euler(180,0,0);
			 
			if (gateActive == true) {
				if (uiLightSource.spriteName == "towersBackRed") uiLight.color = Color.red;
				if (uiLightSource.spriteName == "towersBackGreen") uiLight.color = Color.green;
			}
			if (gateActive == false) uiLight.color = Color.white;
			TweenPosition.Begin(uiLight.gameObject, 0.1f, Vector3.zero - position);
		}
	}

	virtual public void calcPosition() {
		Vector2 newPosition = new Vector2(); 

		switch (index) {
			case -1:
			// Index -1 in soft mode sits one and a seventh widths to the left; for example, size.x
			// 280 gives x = -320. In slide mode it sits at the left screen edge, half a height up.
			if (softScale == true) newPosition = new Vector2( -size.x - size.x/7, 0 ); else newPosition = new Vector2( -ScreenExt.width/2f, 0 + size.y/2 );
			
			break;
			default:

			if  (side == 0)  {
				// Each step of index moves a seventh of the width right and a full height up for
				// side 0, or down for any other side. For example, index 2 with size (280,100) on
				// side 0 gives (80,200).
				newPosition = new Vector2( index * ( size.x / 7 ), index * size.y );
			} else {
				newPosition = new Vector2( index * ( size.x / 7 ), -index * size.y ); 
			} 
			break;
		}

		position = newPosition;
	}	
}
