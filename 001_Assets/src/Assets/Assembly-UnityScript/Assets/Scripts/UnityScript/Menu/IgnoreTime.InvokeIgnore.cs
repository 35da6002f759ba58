/*
 * Waits a given time through a nested coroutine, then calls a parameterless callable.
 */
using UnityEngine;
using System;
using System.Collections;
using Boo.Lang.Runtime;
using Boo.Lang;

[Serializable]
public partial class IgnoreTime : MonoBehaviourExt
{
	public IgnoreTime()
	{
	}

	public virtual IEnumerator InvokeIgnore(ICallable method, float time)
	{
		yield return StartCoroutine(WaitForSecondsIgnore(time));
		// Runs only after the nested wait coroutine has completed.
		method.Call(new object[] {});
	}
}
