// Stand-in for UnityEngine.Screen, Resolution, QualitySettings, SystemInfo, Handheld, FullScreenMovieControlMode and AndroidJNI: the device the game runs on.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }

		public override string ToString() { return string.Format("{0} x {1}", width, height); }
	}

	public static class Screen
	{
		/// <summary>
		/// The screen starts at a fixed 1024 by 768, not the display's real size as in Unity, and
		/// only SetResolution changes it.
		/// </summary>
		static int screenWidth = 1024;
		static int screenHeight = 768;

		public static int width { get { return screenWidth; } }
		public static int height { get { return screenHeight; } }
		public static float dpi = 132f;
		public static bool fullScreen;

		public static Resolution currentResolution
		{
			get { return new Resolution { width = screenWidth, height = screenHeight }; }
		}

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			screenWidth = width;
			screenHeight = height;
			fullScreen = fullscreen;
		}
	}

	public static class QualitySettings
	{
		public static readonly string[] names = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
		static int level = 5;

		public static int GetQualityLevel() { return level; }

		public static void SetQualityLevel(int index) { SetQualityLevel(index, true); }
		public static void SetQualityLevel(int index, bool applyExpensiveChanges)
		{
			level = Math.Max(0, Math.Min(index, names.Length - 1));
		}
	}

	public static class SystemInfo
	{
		public static string deviceModel
		{
			get
			{
				const string product = "/sys/class/dmi/id/product_name";
				return File.Exists(product) ? File.ReadAllText(product).Trim() : RuntimeInformation.OSArchitecture + " PC";
			}
		}

		// stable for this machine and user
		public static string deviceUniqueIdentifier
		{
			get
			{
				byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
				return Convert.ToHexString(hash).ToLowerInvariant();
			}
		}

		public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }
	}

	public enum FullScreenMovieControlMode { Full = 0, Minimal = 1, CancelOnInput = 2, Hidden = 3 }

	public static class Handheld
	{
		// the movie files asked for, in order (for hosts and tests)
		public static readonly List<string> playedMovies = new List<string>();

		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode)
		{
			// No movie is shown. The path is recorded and true is returned, whereas Unity plays
			// the movie on a handheld device.
			playedMovies.Add(path);
			return true;
		}
	}

	public static class AndroidJNI
	{
		// There is no Java VM to attach to: JNI_OK.
		public static int AttachCurrentThread() { return 0; }
	}
}
