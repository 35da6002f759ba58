using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// The game's event log (a Flurry-style service): events go to the console and are counted in memory.
public static class Analytics
{
	// how many times each event was logged
	public static readonly Dictionary<string, int> counts = new Dictionary<string, int>();
	private static string key;

	public static void Initialize(string apiKey)
	{
		key = apiKey;
		// The key is only stored and checked for emptiness here.
		Debug.Log("Analytics: session started" + (string.IsNullOrEmpty(key) ? " (no key, events stay on this device)" : string.Empty));
	}

	public static void Stop()
	{
		Debug.Log("Analytics: session ended");
	}

	public static void logEvent(string eventName, Hashtable parameters)
	{
		int count;
		// TryGetValue leaves count at 0 for a new event, so the first log stores 1.
		counts.TryGetValue(eventName, out count);
		counts[eventName] = count + 1;
		string line = "Analytics: " + eventName;
		if (parameters != null)
		{
			// Parameters follow Hashtable enumeration order, which need not match insertion order.
			foreach (DictionaryEntry entry in parameters)
			{
				line += "; " + entry.Key + " = " + entry.Value;
			}
		}
		Debug.Log(line);
	}
}
