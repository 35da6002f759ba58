// Stand-in for UnityEngine.Social and UnityEngine.SocialPlatforms (ILocalUser, IUserProfile, GameCenterPlatform): a local platform whose user signs in at once; what is reported is kept in lists.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface IUserProfile
	{
		string userName { get; }
		string id { get; }
		Texture2D image { get; }
	}

	public interface ILocalUser : IUserProfile
	{
		void Authenticate(Action<bool> callback);
		bool authenticated { get; }
	}

	// the user of this machine
	public class LocalUser : ILocalUser
	{
		public string userName { get { return Environment.UserName; } }
		public string id { get { return SystemInfo.deviceUniqueIdentifier; } }
		public Texture2D image { get { return null; } }
		public bool authenticated { get; private set; }

		public void Authenticate(Action<bool> callback)
		{
			authenticated = true;
			callback(true);
		}
	}
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
	public class GameCenterPlatform
	{
		public static void ResetAllAchievements(Action<bool> callback)
		{
			Social.reportedProgress.Clear();
			callback(true);
		}
	}
}

namespace UnityEngine
{
	public static class Social
	{
		public static ILocalUser localUser = new LocalUser();

		// what was reported, in order (for hosts and tests)
		public static readonly List<KeyValuePair<string, long>> reportedScores = new List<KeyValuePair<string, long>>();
		public static readonly List<KeyValuePair<string, double>> reportedProgress = new List<KeyValuePair<string, double>>();
		public static int achievementsUIShown;

		static bool VerifyUser()
		{
			if (localUser.authenticated) return true;
			Debug.Log("Must authenticate first");
			return false;
		}

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			if (!VerifyUser()) return;
			reportedScores.Add(new KeyValuePair<string, long>(board, score));
			callback(true);
		}

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			if (!VerifyUser()) return;
			reportedProgress.Add(new KeyValuePair<string, double>(achievementID, progress));
			callback(true);
		}

		// Only the local user is known here.
		public static void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback)
		{
			List<IUserProfile> users = new List<IUserProfile>();
			foreach (string userID in userIDs)
				if (userID == localUser.id) users.Add(localUser);
			callback(users.ToArray());
		}

		public static void ShowAchievementsUI() { achievementsUIShown++; }
	}
}
