// Stand-in for UnityEngine.Input and KeyCode: keyboard state that a host or test sets; a released key reads as "up" during the next frame only.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode { None = 0, Escape = 27 }

	public static class Input
	{
		static readonly Dictionary<KeyCode, int> upFrame = new Dictionary<KeyCode, int>();

		// Host side: the key is released; GetKeyUp answers true during the next frame.
		public static void ReleaseKey(KeyCode key) { upFrame[key] = Time.frameCount + 1; }

		public static bool GetKeyUp(KeyCode key)
		{
			int frame;
			return upFrame.TryGetValue(key, out frame) && frame == Time.frameCount;
		}
	}
}
