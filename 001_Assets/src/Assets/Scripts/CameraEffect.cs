/*
 * Runs scripted camera effects on the camera this component sits on, one at a time, coordinated
 * through the static current instance and its state field. The targeted play snapshots camera
 * pose, fog, background colour and time scale. It then flies the camera toward the target, runs
 * the effect body, flies back and restores the snapshot, stepping state through Idle, InProgress,
 * Started, Ended, EndAll and back to Idle. The orbit and follow bodies loop until stop sets state
 * to Ended, and stop, waitStarted and waitEnded poll that same state each frame. The other play
 * overload fades grayscale or vignette strength without touching that state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class CameraEffect : MonoBehaviourExt {
	/// <summary>
	/// Effect last accepted by play; stop ignores requests for any other effect.
	/// </summary>
	[NonSerialized]
	
		public static CameraEffectList currentEffect;
	/// <summary>
	/// Snapshot written by save and restored by load, as are the pose, fog and background colour
	/// statics below.
	/// </summary>
	[NonSerialized]
	
		public static float timeScale;
	[NonSerialized]
	
		public static Vector3 cameraPosition;
	[NonSerialized]
	
		public static Quaternion cameraRotation;
	/// <summary>
	/// Set in Start, so the most recently started CameraEffect wins; every state check goes through
	/// this instance.
	/// </summary>
	[NonSerialized]
	
		public static CameraEffect current;
	
		/// <summary>
		/// Handshake shared by play, stop and the looping effect bodies; only Idle lets a new play
		/// begin.
		/// </summary>
		public CameraEffectState state;
	[NonSerialized]
	
		public static Color32 renderFogColor;
	[NonSerialized]
	
		public static float renderFogStartDistance;
	[NonSerialized]
	
		public static float renderFogEndDistance;
	[NonSerialized]
	
		public static Color32 cameraBackColor;
	/// <summary>
	/// Counts play requests per effect: index 0 SlowMotionRotation, 1 Rotation, 2
	/// FollowObjectBehind.
	/// </summary>
	[NonSerialized]
	
		public static int[] cameraCounter = new int[5];
	
		/// <summary>
		/// Parent captured in Start and restored after each effect, undoing the reparenting done by
		/// the follow effect.
		/// </summary>
		public Transform realParent;
	/// <summary>
	/// Target fog and background values chosen by start and reused by end as the starting point of
	/// the return fade.
	/// </summary>
	private Color32 _fogColor;
	private float _fogStartDistance;
	private float _fogEndDistance;

	public TiltShift compEffect1;
	public ContrastStretchEffect compEffect2;
	
	public override void Start() {
                current = this;
                realParent = transform.parent;
        }

        /// <summary>
        /// Local pose is zeroed first, so the saved world position and rotation are those of the
        /// parent at this moment.
        /// </summary>
        private void save() {
                transform.localPosition = Vector3.zero;
                transform.localRotation = Quaternion.identity;
                renderFogColor = RenderSettings.fogColor;
                renderFogStartDistance = RenderSettings.fogStartDistance;
                renderFogEndDistance = RenderSettings.fogEndDistance;
                cameraBackColor = camera.backgroundColor;
                timeScale = Time.timeScale;
                cameraPosition = transform.position;
                cameraRotation = transform.rotation;
        }

        /// <summary>
        /// The final local reset puts the camera exactly on its parent, which play has already set
        /// back to realParent.
        /// </summary>
        private void load() {
                RenderSettings.fogColor = renderFogColor;
                RenderSettings.fogStartDistance = renderFogStartDistance;
                RenderSettings.fogEndDistance = renderFogEndDistance;
                Time.timeScale = timeScale;
                transform.position = cameraPosition;
                transform.rotation = cameraRotation;
                camera.backgroundColor = cameraBackColor;
                transform.localPosition = Vector3.zero;
                transform.localRotation = Quaternion.identity;
        }

        public virtual bool isFree() {
                return current.state == CameraEffectState.Idle;
        }

        /// <summary>
        /// Mathf.Lerp clamps timer to 0..1, so from 0, to 1, timer 0.5 gives intensity 0.5 and
        /// enables the vignette. Exactly 0 disables it, and a negative result leaves it as it was.
        /// Other effects are ignored.
        /// </summary>
        public virtual void setEffectValue(CameraEffectList effect, float from, float to, float timer) {
                if(effect == CameraEffectList.Vignetting) {
                        Vignetting vignetting =  GetComponent(typeof(Vignetting)) as Vignetting;
                        if(vignetting!=null) {
                                vignetting.intensity = Mathf.Lerp(from, to, timer);

                                if(vignetting.intensity==0) vignetting.enabled = false;
                                if(vignetting.intensity>0) vignetting.enabled = true;
                        }
                }
        }

        /// <summary>
        /// The timer grows by 0.1/duration per frame, so the fade lasts a number of frames, not
        /// seconds: duration 2 gives 20 frames. The last step can overshoot 1, but Lerp clamps it,
        /// landing exactly on to.
        /// </summary>
        public virtual IEnumerator play(CameraEffectList effect, float duration, float from, float to) {
                float timer = 0;

                if(effect == CameraEffectList.SmoothGrayscale) {
                        GrayscaleSaturationEffect grayscale =  GetComponent(typeof(GrayscaleSaturationEffect)) as GrayscaleSaturationEffect;
                        if(grayscale!=null) {
                                // Grayscale is switched on only for a fade toward zero saturation;
                                // after a fade toward a positive value it is switched off again on
                                // slow devices.
                                if(to==0) grayscale.enabled = true;

                                timer = 0;
                                while(timer<1) {
                                        timer += 0.1f/duration;
                                        grayscale.saturation = Mathf.Lerp(from, to, timer);
                                        yield return null;
                                }

                                if(to>0 && Device.isSlow()) grayscale.enabled = false;
                        }
                }

                if(effect == CameraEffectList.Vignetting) {
                        Vignetting vignetting =  GetComponent(typeof(Vignetting)) as Vignetting;
                        if(vignetting!=null) {
                                // Vignette is enabled before fading in and disabled only after a
                                // fade that ends at zero.
                                if(to>0) vignetting.enabled = true;

                                timer = 0;
                                while(timer<1) {
                                        timer += 0.1f/duration;
                                        vignetting.intensity = Mathf.Lerp(from, to, timer);
                                        yield return null;
                                }

                                if(to==0) vignetting.enabled = false;
                        }
                }
        }
	public virtual IEnumerator play(Transform tr, CameraEffectList effect) {
                yield return StartCoroutine(play(tr, effect, CameraEffectStartEnd.StartEnd));
        }
        /// <summary>
        /// start runs for StartOnly, StartEnd and NoLoad; end runs only for EndOnly and StartEnd;
        /// load is skipped only for NoLoad.
        /// </summary>
        public virtual IEnumerator play(Transform tr, CameraEffectList effect, CameraEffectStartEnd startEndState) {
                if(current.state!=CameraEffectState.Idle) yield break;
                // counter accepts only SlowMotionRotation and Rotation; any other effect returns
                // here before state changes.
                if(!current.counter(effect)) yield break;

                currentEffect = effect;
                current.state = CameraEffectState.InProgress;

                // save must precede start, since start interpolates away from the snapshot it
                // takes.
                save();
                if(startEndState==CameraEffectStartEnd.StartOnly || startEndState==CameraEffectStartEnd.StartEnd|| startEndState==CameraEffectStartEnd.NoLoad)
                        yield return StartCoroutine(start(tr));

                current.state = CameraEffectState.Started;

                yield return StartCoroutine(doEffect(tr, effect));
                yield return StartCoroutine(stopEffect(tr, effect));

                // The parent is restored before end so the return flight happens in the original
                // hierarchy.
                transform.parent = realParent;

                current.state = CameraEffectState.Ended;

                if(startEndState!= CameraEffectStartEnd.NoLoad)
                        if(startEndState==CameraEffectStartEnd.EndOnly || startEndState==CameraEffectStartEnd.StartEnd)
                                yield return StartCoroutine(end());

                if(startEndState!= CameraEffectStartEnd.NoLoad)
                        load();

                // EndAll is held for one frame before Idle so coroutines polling in waitEnded can
                // see it.
                current.state = CameraEffectState.EndAll;

                yield return null;

                current.state = CameraEffectState.Idle;

        }

        /// <summary>
        /// Waits until the effect has flown in, sets Ended to break the rotation or follow loop,
        /// then waits for EndAll and Idle. Does nothing if another effect or none is running.
        /// </summary>
        public virtual IEnumerator stop(CameraEffectList effect) {
                if(currentEffect!=effect || current.state==CameraEffectState.Idle) yield break;
                yield return StartCoroutine(waitStarted());
                current.state = CameraEffectState.Ended;
                yield return StartCoroutine(waitEnded());

                while(current.state!=CameraEffectState.Idle) yield return null;
        }

        public virtual IEnumerator waitStarted() {
                while(current.state != CameraEffectState.Started) yield return null;
        }

        public virtual IEnumerator waitEnded() {
                while(current.state != CameraEffectState.EndAll) yield return null;
        }

        /// <summary>
        /// FollowObjectBehind is counted but still rejected.
        /// </summary>
        private bool counter(CameraEffectList effect) {
                if(effect==CameraEffectList.SlowMotionRotation) {
                        cameraCounter[0]++;
                } else if(effect==CameraEffectList.Rotation) {
                        cameraCounter[1]++;
                } else {
                        if(effect==CameraEffectList.FollowObjectBehind) cameraCounter[2]++;
                        return false;
                }

                return true;
        }

        /// <summary>
        /// A null target skips every effect body.
        /// </summary>
        private IEnumerator doEffect(Transform tr, CameraEffectList effect) {
                if(tr==null) yield break;

                if(effect==CameraEffectList.SlowMotionRotation) {
                        yield return StartCoroutine(slowMotionRotationEffect(tr));
                }

                if(effect==CameraEffectList.Rotation) {
                        yield return StartCoroutine(rotationEffect(tr));
                }

                if(effect==CameraEffectList.FollowObjectBehind) {
                        yield return StartCoroutine(followObjectBehindEffect(tr));
                }

                yield return null;
        }

        /// <summary>
        /// Only the follow effect needs cleanup, stopping its transition; the others just wait a
        /// frame.
        /// </summary>
        private IEnumerator stopEffect(Transform tr, CameraEffectList effect) {
                if(effect==CameraEffectList.SlowMotionRotation) {
                        yield return null;
                }

                if(effect==CameraEffectList.Rotation) {
                        yield return null;
                }

                if(effect==CameraEffectList.FollowObjectBehind) {
                        yield return StartCoroutine(followObjectBehindEffectStop());
                }

                yield return null;
        }

        /// <summary>
        /// Shakes with amplitude 0.5 for 2 seconds and waits 2 seconds of scaled time.
        /// </summary>
        private IEnumerator slowMotionRotationEffect(Transform tr) {
                App.videoView();

                App.mainCameraMovement.shakeCamera(0.5f, 2.0f);
                yield return new WaitForSeconds(2.0f);
        }

        /// <summary>
        /// After the fade has run 0.2 seconds the camera is attached at local (0, 1, -4), four
        /// units behind and one up in the target's own frame. It therefore moves and turns with the
        /// target until stop sets Ended.
        /// </summary>
        private IEnumerator followObjectBehindEffect(Transform tr) {
                App.videoView();

                Transition.play(TransitionStyle.Fade, 0.5f);
                yield return new WaitForSeconds(0.2f);

                transform.parent			= tr;
                transform.localPosition	= Vector3.zero - Vector3.forward*4f + Vector3.up;
                transform.localRotation	= Quaternion.identity;

                while(current.state!=CameraEffectState.Ended) yield return null;
        }

        private IEnumerator followObjectBehindEffectStop() {
                Transition.stop();

                yield return new WaitForSeconds(0.5f);
        }

        private IEnumerator rotationEffect(Transform tr) {
                App.videoBuildingView();

                Vector3 objPos = tr.position;
                // An empty pivot at the object, with a child placed at the camera, turns the orbit
                // into a plain rotation: spinning the pivot carries the child round at constant
                // radius and height.
                GameObject tempGO = new GameObject("TEMP");
                tempGO.transform.position = objPos;
                tempGO.transform.localRotation = Quaternion.identity;

                GameObject tempGOInner = new GameObject("Inner");
                tempGOInner.transform.parent = tempGO.transform;
                tempGOInner.transform.position = transform.position;
                tempGOInner.transform.localRotation = Quaternion.identity;

                while(current.state!=CameraEffectState.Ended) {
                        // 0.1 degree per frame, so a full circle takes 3600 frames whatever the
                        // frame rate.
                        tempGO.transform.localEulerAngles += new Vector3(0, 0.1f, 0);
                        transform.position = tempGOInner.transform.position;
                        transform.LookAt(objPos);
                        yield return null;
                }

                // The pivot and its child are destroyed five seconds after the loop ends.
                GameObject.Destroy(tempGO, 5.0f);
        }

        /// <summary>
        /// speed is the flight time in seconds: 0.3, or 1.0 for SlowMotionRotation. Fog and
        /// background fade toward near-black.
        /// </summary>
        private IEnumerator start(Transform tr) {
                Vector3 objPos = tr.position;
                _fogColor = new Color32(0,0,0,1);
                float speed = 0.3f;

                if(currentEffect == CameraEffectList.SlowMotionRotation) speed = 1.0f;

                float timer = 0;
                Vector3 pos = Vector3.zero;

                // The default viewpoint is halfway between the target and the saved camera; when
                // the path camera is zoomed it keeps the saved camera height.
                if(PathCamera.instance!=null && PathCamera.isZoom()) {
                        pos = (objPos + cameraPosition)/2;
                        pos.y = cameraPosition.y;
                } else
                        pos = (objPos + cameraPosition)/2;

                // SlowMotionRotation instead goes 50 above the target and 40 along x toward zero:
                // target (10, 0, 0) gives (-30, 50, 0).
                if(currentEffect == CameraEffectList.SlowMotionRotation) {
                        pos   = objPos;
                        pos.y = pos.y + 50;
                        if(pos.x>0) pos.x = pos.x - 40; else pos.x = pos.x + 40;
                }

                // In that example the viewpoint distance d is about 64.0, so fog runs from about
                // 39.0 to 64.0. Other effects fog from d to d + 25.
                if(currentEffect == CameraEffectList.SlowMotionRotation) {
                        _fogStartDistance = Vector3.Distance(pos, objPos) - 25;
                        _fogEndDistance = Vector3.Distance(pos, objPos);
                } else {
                        _fogStartDistance = Vector3.Distance(pos, objPos);
                        _fogEndDistance = Vector3.Distance(pos, objPos) + 25;
                }

                Quaternion rot = Quaternion.LookRotation(tr.position - pos);
                timer = 1.0f;
                // timer runs from 1 down to 0, so each Lerp moves from the saved value toward the
                // new target; the last step dips below 0 and is clamped.
                while(timer>0) {
                    timer -= Time.deltaTime / speed;
                    transform.position = Vector3.Lerp(pos, cameraPosition, timer);
                    transform.rotation = Quaternion.Lerp(rot, cameraRotation, timer);
                    RenderSettings.fogColor = Color32.Lerp(_fogColor, renderFogColor, timer);
                    RenderSettings.fogStartDistance = Mathf.Lerp(_fogStartDistance, renderFogStartDistance, timer);
                    RenderSettings.fogEndDistance = Mathf.Lerp(_fogEndDistance, renderFogEndDistance, timer);
                    current.camera.backgroundColor = Color32.Lerp(_fogColor, cameraBackColor, timer);
                    yield return null;
                }

                transform.LookAt(tr);
        }

        /// <summary>
        /// Flies from wherever the camera now is back to the saved pose, fading fog and background
        /// from the targets left by the last start.
        /// </summary>
        private IEnumerator end() {
				float speed = 0.3f;

                float timer = 0;
                Vector3 pos = transform.position;
                Quaternion rot = transform.rotation;
                timer = 0;
                while(timer<1) {
                    timer += Time.deltaTime / speed;
                    transform.position = Vector3.Lerp(pos, cameraPosition, timer);
                    transform.rotation = Quaternion.Lerp(rot, cameraRotation, timer);
                    RenderSettings.fogColor = Color32.Lerp(_fogColor, renderFogColor, timer);
                    RenderSettings.fogStartDistance = Mathf.Lerp(_fogStartDistance, renderFogStartDistance, timer);
                    RenderSettings.fogEndDistance = Mathf.Lerp(_fogEndDistance, renderFogEndDistance, timer);
                    current.camera.backgroundColor = Color32.Lerp(_fogColor, cameraBackColor, timer);
                    yield return null;
                }
				
				App.normalView();
        }
}
