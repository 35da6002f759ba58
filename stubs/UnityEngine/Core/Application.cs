// Stand-in for UnityEngine.Application, RuntimePlatform and ThreadPriority: scene loading through Engine, paths, platform, URL, quit.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsWebPlayer = 5, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

	public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }

	public static class Application
	{
		public static string loadedLevelName { get; internal set; } = "";
		public static int loadedLevel { get; internal set; }
		public static bool isPlaying { get { return true; } }

		// The desktop player this runs on; tests may set another platform.
		public static RuntimePlatform platform { get; set; } = DesktopPlatform();
		static RuntimePlatform DesktopPlatform()
		{
			return OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
		}

		// UNITY_PERSISTENT_DATA_PATH if set (tests point it at a temporary folder), else <LocalApplicationData>/CastleGame
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
				return string.IsNullOrEmpty(path) ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "CastleGame") : path;
			}
		}

		public static int targetFrameRate { get; set; } = -1;
		public static bool runInBackground { get; set; }
		public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.Normal;

		// the last URL the game opened, for the host and tests
		public static string lastOpenedURL { get; private set; }
		public static void OpenURL(string url)
		{
			lastOpenedURL = url;
			Console.WriteLine("OpenURL: " + url);
		}

		public static void LoadLevel(string name) { Engine.RequestLoad(name, false, false); }
		public static void LoadLevelAdditive(string name) { Engine.RequestLoad(name, true, false); }
		public static AsyncOperation LoadLevelAsync(string levelName) { return Engine.RequestLoad(levelName, false, true); }
		public static AsyncOperation LoadLevelAdditiveAsync(string levelName) { return Engine.RequestLoad(levelName, true, true); }

		// Scripts get OnApplicationQuit, the prefs are saved, and Engine.Run stops.
		public static void Quit()
		{
			foreach (MonoBehaviour mb in Object.FindObjectsOfType(typeof(MonoBehaviour)))
				Engine.Call(mb, "OnApplicationQuit");
			PlayerPrefs.Save();
			Engine.quitRequested = true;
		}

		internal static void ResetState()
		{
			loadedLevelName = "";
			loadedLevel = 0;
			platform = DesktopPlatform();
			targetFrameRate = -1;
			runInBackground = false;
			backgroundLoadingPriority = ThreadPriority.Normal;
			lastOpenedURL = null;
		}
	}
}
