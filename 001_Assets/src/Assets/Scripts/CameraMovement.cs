/*
 * Drives the main camera along a PathCamera from touch input and adds a stackable random shake.
 * Drags pan the camera by a world-space or screen-space offset, chosen by a saved preference, and
 * a finished pinch switches between the main and zoom paths. On level load it either plays an
 * intro preview, during which the other cameras are hidden and any finger lift stops it, or,
 * online, jumps straight to a start or end point. Handlers are subscribed in OnEnable and removed
 * in OnDisable in matching pairs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;



[Serializable]
public class CameraMovement : IgnoreTime {
	public		bool controlActive = true;

	
		public Transform cameraShake;
	
		public PathCamera cameraPath;
	
		public bool initAuto;
	private	bool videoViewInProgress;
	
		public bool endedView = false;
	
		public GameObject bottomCamera;
	
		public GameObject topCamera;
	private bool jiggle = false;
	private float jiggleAmt;
	private float pitchDistanceStart;
	private Vector3 startPositionVector = Vector3.zero;
	
		public CameraMovement(){
			controlActive = true;
			startPositionVector = Vector3.zero;
		}
	
	public virtual void inactiveCameras() {
		bottomCamera.SetActive(false);
		topCamera.SetActive(false);
	}
	
	public virtual void activeCameras() {
		bottomCamera.SetActive(true);
		topCamera.SetActive(true);
	}
	
	public override void OnEnable() {
		GlobalEventsExt.OnLateLoad	+= OnLateLoad;
		GlobalEventsExt.OnLoadBegin	+= OnLoadBegin;

		FingerGestures.OnFingerUp += OnFingerUp;

		FingerGestures.OnDragBegin +=OnDragBegin;
		FingerGestures.OnDragMove += OnDragMove;
		FingerGestures.OnDragEnd += OnDragEnd;

		FingerGestures.OnPinchBegin += OnPinchBegin;
		FingerGestures.OnPinchEnd += OnPinchEnd;
	}
	
	public override void OnDisable() {
		GlobalEventsExt.OnLateLoad	-= OnLateLoad;
		GlobalEventsExt.OnLoadBegin	-= OnLoadBegin;

		FingerGestures.OnFingerUp -= OnFingerUp;

		FingerGestures.OnDragBegin -= OnDragBegin;
		FingerGestures.OnDragMove -= OnDragMove;
		FingerGestures.OnDragEnd -= OnDragEnd;

		FingerGestures.OnPinchBegin -= OnPinchBegin;
		FingerGestures.OnPinchEnd -= OnPinchEnd;
	}
	
	public override void Awake() {
		// The tagged container, if found, overrides the path set in the inspector.
		if(initAuto && App.mainCamera==null) App.initialize();
		GameObject container	= GameObject.FindGameObjectWithTag("CameraPathContainer");
		if(container!=null) cameraPath	= container.GetComponent(typeof(PathCamera)) as PathCamera;
	}
	
	public override void Update() {
		if(jiggle) {
			// Each axis gets an independent random offset in [-jiggleAmt, jiggleAmt], redrawn
			// every frame.
			cameraShake.localPosition = new Vector3(UnityEngine.Random.value * jiggleAmt * 2 - jiggleAmt, UnityEngine.Random.value * jiggleAmt * 2 - jiggleAmt, UnityEngine.Random.value * jiggleAmt * 2 - jiggleAmt);
		}
	}
	
	/// <summary>
	/// Shakes stack: amplitudes add, and each shake removes only its own share when its time is up.
	/// Shaking 0.5 for 2 s and 0.3 for 1 s gives 0.8 for the first second, 0.5 until 2 s, then
	/// stops.
	/// </summary>
	public virtual void shakeCamera(float amt, float duration) {
		jiggleAmt	+= amt;
		jiggle = true;
		
		StartCoroutine(jiggleCamWait(duration, amt));
	}

	
	public virtual IEnumerator jiggleCamWait(float duration, float amt) {
		yield return StartCoroutine(WaitForSecondsIgnore(duration));
		
		// The offset is zeroed at each shake end; if others remain, the next Update draws a new
		// one.
		cameraShake.localPosition = Vector3.zero;
		jiggleAmt -= amt;
		
		if(jiggleAmt <= 0) {
			jiggleAmt = 0;
			jiggle = false;
		}
	}
	
	public virtual void OnPinchBegin (Vector2 fingerPos1, Vector2 fingerPos2) {
		if(controlActive==false) return;
		pitchDistanceStart = Vector3.Distance(fingerPos1, fingerPos2);
	}

	public virtual void OnPinchMove (Vector2 fingerPos1, Vector2 fingerPos2, float delta) {
		if(controlActive==false) return;

		// The camera is re-placed only when the path switch returns true.
		if(delta > 0 && cameraPath.setZoomPath()) cameraPath.setPosition(transform, transform.position, false);
		if(delta < 0 && cameraPath.setMainPath()) cameraPath.setPosition(transform, transform.position, false);
	} 
	
	/// <summary>
	/// Zoom is decided once, at pinch end, and only if finger distance changed by at least 20:
	/// start 100, end 70 gives delta -30 and the main path; end 130 gives +30 and the zoom path; 81
	/// to 119 does nothing.
	/// </summary>
	public virtual void OnPinchEnd(Vector2 fingerPos1, Vector2 fingerPos2) {
		if(controlActive==false) return;

		float curDist	= Vector3.Distance(fingerPos1, fingerPos2);
		
		if((curDist+20) <= pitchDistanceStart) OnPinchMove(fingerPos1, fingerPos2, curDist - pitchDistanceStart);
		if((curDist-20) >= pitchDistanceStart) OnPinchMove(fingerPos1, fingerPos2, curDist - pitchDistanceStart);
	}
	
	public virtual void OnFingerUp (int fingerId, Vector2 fingerPos, float delta) {
		if(videoViewInProgress) PreviewCamera.instance.stop();
	}
	
	public virtual void OnLateLoad() {
		cameraPath.setPosition(transform, cameraPath.getStartPoint());
	}
	
	/// <summary>
	/// Offline, the intro is skipped while a tutorial exists; online, the server starts at the path
	/// end point and others at its start.
	/// </summary>
	public virtual void OnLoadBegin() {
		if(NetworkSolutionView.onlineMode==false) {
			if(Tutorial.instance!=null) return;
			
			videoView();
		} else {
				if(NetworkSolution.isServer()) cameraPath.setPosition(transform, cameraPath.getEndPoint());
					else cameraPath.setPosition(transform, cameraPath.getStartPoint());

				activeCameras();

				App.playGame(true);
				App.normalView();

				endedView				= true;
				videoViewInProgress		= false;
		}
	}
	
	public virtual void endVideoView() {
		cameraPath.setPosition(transform, cameraPath.getEndPoint());
		activeCameras();

		endedView				= true;
		videoViewInProgress	= false;
		
		App.playGame(false);
		App.normalView();
	}
	
	private void onEndVideoView() {
		endVideoView();
	}
	
	/// <summary>
	/// Plays the preview with onEndVideoView as its callback; with no preview available the view
	/// ends at once.
	/// </summary>
	private void videoView() {
		inactiveCameras();

		videoViewInProgress	= true;
		endedView				= false;
		
		if(PreviewCamera.instance!=null) {
			App.fullVideoView();

			App.pauseGame(true, false);
			PreviewCamera.instance.play(transform, onEndVideoView);
		} else {
			onEndVideoView();
		}
	}
	
	public virtual void OnDragBegin (Vector2 fingerPos, Vector2 startPos) {
		// if tutorial is opend
		if(Tutorial.instance!=null) return;
		
		// camera control is deactivated
		if(controlActive==false) return;

		// if camera is nil
                if(!App.mainCamera)
                        App.mainCamera = Camera.main;

		if(cameraPath.isZooming()) return;
		
			startPositionVector = Vector3.zero;
			
			// Mode 0 anchors the drag on the terrain point under the finger, raycasting up to 1000
			// units; a miss leaves the anchor at zero. Other modes use the screen coordinates as x
			// and z.
			if(PlayerPrefsExt.GetInt("Application.prefs.cameraMovement", 0)==0) {
				Ray ray = App.mainCamera.ScreenPointToRay(startPos);
				RaycastHit hit = new RaycastHit();
				if (Physics.Raycast(ray, out hit, 1000f, App.getTerrainLayer(true))) startPositionVector = hit.point;
			} else startPositionVector	= new Vector3(startPos.x, 0, startPos.y);

			cameraPath.onDragBegin();
	}
	
	public virtual void OnDragEnd(Vector2 fingerPos) {
		// if tutorial is opend
		if(Tutorial.instance!=null) return;

		// camera control is deactivated
		if(controlActive==false) return;
		
		if(cameraPath.isZooming()) return;
		
			startPositionVector = Vector3.zero;
	}
	
	public virtual void OnDragMove (Vector2 fingerPos, Vector2 delta) {
		// if tutorial is opend
		if(Tutorial.instance!=null) return;

		// camera control is deactivated
		if(controlActive==false) return;
		
		// A zero anchor means no drag began or its raycast missed.
		if(startPositionVector==Vector3.zero) return;
		
		// if camera is nil
                if(!App.mainCamera)
                        App.mainCamera = Camera.main;

		if(cameraPath.isZooming()) return;
			Vector3 pos;
			if(PlayerPrefsExt.GetInt("Application.prefs.cameraMovement", 0)==0) {
				Ray ray					= App.mainCamera.ScreenPointToRay(fingerPos);
				RaycastHit hit;
				pos							= Vector3.zero;
				// The offset is the anchor minus the terrain point now under the finger; a miss
				// leaves it zero and nothing moves.
				if (Physics.Raycast(ray, out hit, 1000f, App.getTerrainLayer(true))) pos	= startPositionVector - hit.point;
			} else {
				// Screen delta (10, 5) becomes offset (-2, 0, -1): scaled by 1/5 and reversed.
				pos							= new Vector3(delta.x, 0, delta.y)/5f;
				pos = -pos;
			}
			
			if(pos!=Vector3.zero) cameraPath.correctPosition(transform, pos);
	}
}
