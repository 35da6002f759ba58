// Stand-in for the MEService backend SDK (not rebuilt): a skirmish opponent. The service's bot list is a small fixed table shipped here; each bot's wins and defeats are kept in PlayerPrefs.
using System.Collections.Generic;
using UnityEngine;

namespace MEService
{
	public class Bot
	{
		public uint id;
		public string name;
		public uint level;
		public uint wins;
		public uint defeats;
		public float bonusk; // extra share of wood the bot mines in a skirmish

		internal Bot(uint id, string name, uint level, float bonusk)
		{
			this.id = id;
			this.name = name;
			this.level = level;
			this.bonusk = bonusk;
		}

		internal static readonly Bot[] table =
		{
			new Bot(101, "Baldwin", 1, 0f),
			new Bot(102, "Ragnar", 2, 0f),
			new Bot(103, "Isolde", 3, 0f),
			new Bot(104, "Godfrey", 4, 0.05f),
			new Bot(105, "Matilda", 5, 0.05f),
			new Bot(106, "Tancred", 6, 0.1f),
			new Bot(107, "Sigrun", 8, 0.1f),
			new Bot(108, "Roland", 10, 0.15f),
			new Bot(109, "Eleanor", 12, 0.15f),
			new Bot(110, "Bohemond", 14, 0.2f),
			new Bot(111, "Brunhild", 17, 0.25f),
			new Bot(112, "Saladin", 20, 0.3f)
		};

		internal static string winsKey(uint id) { return "MEService.bot." + id + ".wins"; }
		internal static string defeatsKey(uint id) { return "MEService.bot." + id + ".defeats"; }

		// How many bots play in a match group: a group key is the game's version * 1000 + the group (below 5) + the
		// player's level rounded down to 5, at most 10 (NetworkSolutionMatching.getGroupKey); a bot plays in the
		// groups of its own level.
		internal static int inGroup(uint groupKey)
		{
			int levels = (int)(groupKey % 1000) / 5 * 5;
			int count = 0;
			foreach (Bot b in table)
				if (Mathf.Min((int)b.level / 5 * 5, 10) == levels) count++;
			return count;
		}

		// A bot near the player's level (within 2 levels, else the nearest ones), picked at random, with its record.
		internal static Bot pick(int playerLevel)
		{
			List<Bot> near = new List<Bot>();
			int best = int.MaxValue;
			foreach (Bot b in table)
			{
				int d = Mathf.Abs((int)b.level - playerLevel);
				if (d <= 2) d = 0;
				if (d < best) { best = d; near.Clear(); }
				if (d == best) near.Add(b);
			}
			Bot row = near[Random.Range(0, near.Count)];
			Bot bot = new Bot(row.id, row.name, row.level, row.bonusk);
			bot.wins = (uint)PlayerPrefs.GetInt(winsKey(bot.id), 0);
			bot.defeats = (uint)PlayerPrefs.GetInt(defeatsKey(bot.id), 0);
			return bot;
		}
	}
}
