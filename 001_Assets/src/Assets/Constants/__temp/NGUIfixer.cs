using UnityEngine;
using System.Collections;

// Runs the coroutine left in callback once the scene holding it has started (its interface is built).
public class NGUIfixer : MonoBehaviour
{
	public static System.Func<IEnumerator> callback;

	public void Start()
	{
		if (callback == null) return;
		System.Func<IEnumerator> run = callback;
		callback = null;
		StartCoroutine(run());
	}
}
