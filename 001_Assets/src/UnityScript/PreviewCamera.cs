/*
 * Plays a camera fly-through along the points spline while game time is frozen. stop runs the
 * callback that play received.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using UnityEngine;

[Serializable]
public class PreviewCamera : IgnoreTime
{
	public Transform[] points;
	[NonSerialized]
	public static PreviewCamera instance;
	bool started;
	float timer;
	Transform moveTr;
	Action callback;
	public override void Awake(){
		instance=this;
	}
	public override void stop(){
		started=false;
		if(!RuntimeServices.EqualityOperator(callback,null))callback.Call(new object[0]);
	}
	public virtual void play(Transform moveTr,Action callback){
		timer=0;
		this.moveTr=moveTr;
		resetRealTimeDelta();
		this.callback=callback;
		started=true;
	}
	public override void Update(){
		if(!started)return;
		if(moveTr==null)return;
		// Game time is frozen on every frame of playback.
		Time.timeScale=0;
		moveTr.position=Spline.InterpConstantSpeed((Spline.Path)points, timer, EasingType.EaseOutQuad, true, true);
		moveTr.rotation=Spline.GetCurrentRotation(points); 
		GlobalEventsExt.OnCameraRotationEvent();
		// The spline parameter is realTimeDelta divided by 20, and stop runs once it reaches 1.
		timer=realTimeDelta/20f;
		if(timer>=1.0f){
			stop();
		}
	}
}
