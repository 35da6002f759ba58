// Stand-in helper for the plug-ins' native/network callbacks (MEService, Prime31, Tapjoy): answers are delivered on a following engine frame, as the real SDKs deliver them on the main thread after the call.
using System;
using System.Collections.Generic;
using UnityEngine;

internal class PluginCallbacks : MonoBehaviour
{
	private static PluginCallbacks runner;
	private readonly List<KeyValuePair<int, Action>> queue = new List<KeyValuePair<int, Action>>();

	// Runs the action on the next engine frame (never during the frame that asked).
	public static void Later(Action action)
	{
		if (runner == null)
		{
			GameObject go = new GameObject("PluginCallbacks");
			DontDestroyOnLoad(go);
			runner = go.AddComponent<PluginCallbacks>();
		}
		runner.queue.Add(new KeyValuePair<int, Action>(Time.frameCount, action));
	}

	private void Update()
	{
		List<Action> due = new List<Action>();
		for (int i = 0; i < queue.Count; i++)
		{
			if (queue[i].Key < Time.frameCount)
			{
				due.Add(queue[i].Value);
				queue.RemoveAt(i);
				i--;
			}
		}
		foreach (Action action in due) action();
	}
}
