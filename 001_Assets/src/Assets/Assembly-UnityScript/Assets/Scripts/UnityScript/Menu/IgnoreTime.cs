using UnityEngine;
using System;
using System.Collections;
using Boo.Lang.Runtime;
using Boo.Lang;

[Serializable]
public class IgnoreTime : MonoBehaviourExt
{
	private float startTime = 0;

	private float lastTime = 0;

	public IgnoreTime()
	{
	}

	public override void resetRealTimeDelta()
	{
		startTime = UnityEngine.Time.realtimeSinceStartup;
	}

	public override float realTimeDelta
	{
		get
		{
			return UnityEngine.Time.realtimeSinceStartup - startTime;
		}
	}

	public override IEnumerator WaitForSecondsIgnore(float time)
	{
		float startTime = UnityEngine.Time.realtimeSinceStartup;
		float endTime = (UnityEngine.Time.realtimeSinceStartup + time);
		while (startTime < endTime)
		{
			startTime = UnityEngine.Time.realtimeSinceStartup;
			yield return null;
		}
	}

	public override IEnumerator InvokeIgnore(ICallable method, float time)
	{
		yield return StartCoroutine(WaitForSecondsIgnore(time));
		method.Call(new object[] {});
	}
}
