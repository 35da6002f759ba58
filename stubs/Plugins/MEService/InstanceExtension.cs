// Stand-in for the MEService backend SDK (not rebuilt): the skirmish bot last answered by getBot, and updateWin, which records a finished match in that bot's wins / defeats.
namespace MEService
{
	public static class InstanceExtension
	{
		public static Bot bot;

		public static void updateWin(this Service service, uint opponentId, uint userId, bool opponentWon, bool userWon, bool completed)
		{
			if (opponentId == 0) return; // only the bots' records are kept by this service
			if (opponentWon) UnityEngine.PlayerPrefs.SetInt(Bot.winsKey(opponentId), UnityEngine.PlayerPrefs.GetInt(Bot.winsKey(opponentId), 0) + 1);
			if (userWon) UnityEngine.PlayerPrefs.SetInt(Bot.defeatsKey(opponentId), UnityEngine.PlayerPrefs.GetInt(Bot.defeatsKey(opponentId), 0) + 1);
			UnityEngine.PlayerPrefs.Save();
			if (bot != null && bot.id == opponentId)
			{
				bot.wins = (uint)UnityEngine.PlayerPrefs.GetInt(Bot.winsKey(opponentId), 0);
				bot.defeats = (uint)UnityEngine.PlayerPrefs.GetInt(Bot.defeatsKey(opponentId), 0);
			}
		}
	}
}
