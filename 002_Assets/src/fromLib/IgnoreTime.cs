/*
 * Gives timing that ignores Time.timeScale, so it keeps working while the game is frozen. It
 * offers a stopwatch started by resetRealTimeDelta, a coroutine that waits on
 * realtimeSinceStartup, and a delayed call built on that wait.
 */
using UnityEngine;
using System.Collections;

using System;

public partial class IgnoreTime : MonoBehaviourExt 
{
	float 			startTime;
	float 			lastTime;

	#region deltaTime

	public void resetRealTimeDelta()
	{
		startTime = Time.realtimeSinceStartup;
	}

	public float realTimeDelta
	{
		get { return Time.realtimeSinceStartup - startTime; }
		// The setter discards any value it is given.
		set {  }
	}

	#endregion //deltaTime

	public IEnumerator WaitForSecondsIgnore(float time)
	{
		float now = Time.realtimeSinceStartup;
		float endTime = Time.realtimeSinceStartup + time;
		// A zero or negative time skips the loop, so the wait ends without yielding.
		while (now < endTime)
		{
			now = Time.realtimeSinceStartup;
			 yield return 0;
		}
	}
	
	public IEnumerator InvokeIgnore(Action method, float time)
	{
		yield return StartCoroutine(WaitForSecondsIgnore(time));
		method();
	}

	// Overridden by subclasses (PlayerMain, ItemWindow; FPS, PreviewCamera).
	public virtual void init()
	{
	}

	public virtual void stop()
	{
	}
}
