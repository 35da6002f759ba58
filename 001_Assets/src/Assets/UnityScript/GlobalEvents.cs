/*
 * Central static hub that the game calls on gameplay moments (level start and end, unit build and
 * death, upgrades, shop purchases, skill ups, per-frame updates) and that fans each one out to
 * GlobalEventsExt listeners, AchievementsConfigEvents, Statistic counters and Analytics.logEvent.
 * Achievement calls always set Achievements.playerId first, because AchievementsConfigEvents reads
 * it to know whose progress to change. Most per-player achievement hooks only fire for human
 * players, meaning a positive id that Players.isBot rejects. OnLevelStart fills the static level
 * timer that OnUpdate reads, and OnLevelEnd zeroes levelId, which halts that timer.
 */
using System;
using System.Collections;
using UnityEngine;
[Serializable]
public class GlobalEvents
{
	/// <summary>
	/// Nonzero only between OnLevelStart and OnLevelEnd, and OnUpdate uses it as the "level
	/// running" flag, so a level started with id 0 never ticks its timer.
	/// </summary>
	[NonSerialized]
	public static int levelId;

	[NonSerialized]
	private static float levelStartTime;

	/// <summary>
	/// Last whole second already reported to AchievementsConfigEvents.OnUpdate, so each second is
	/// reported once.
	/// </summary>
	[NonSerialized]
	private static int timeFromLevelStart;

	public static void OnUnitMenuUnlock()
	{
		GlobalEventsExt.OnUnitMenuUnlockEvent();
		string eventName = "On unit menu unlock";
		Hashtable eventParams = new Boo.Lang.Hash();
		eventParams.Add("Type", PlayerPrefsExt.GetString("Upgrades.selected.unit.type", string.Empty));
		// op_Addition concatenates, giving values such as "UID: u7; Type: archer" from the unit
		// selected on the upgrades screen.
		eventParams.Add("UID and type", Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("UID: ", PlayerPrefsExt.GetString("Upgrades.selected.unit.uid", string.Empty)), "; Type: "), PlayerPrefsExt.GetString("Upgrades.selected.unit.type", string.Empty)));
		Analytics.logEvent(eventName, eventParams);
	}

	public static void OnSkillMenuUp(string key, int currentStep)
	{
		GlobalEventsExt.OnSkillMenuUpEvent();
		string eventName = "On skill menu up";
		Hashtable eventParams = new Boo.Lang.Hash();
		eventParams.Add("Skill", key);
		eventParams.Add("Skill level", Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("Skill: ", key), "; Level: "), currentStep));
		Analytics.logEvent(eventName, eventParams);
	}

	public static void OnVillageAdd()
	{
		GlobalEventsExt.OnVillageAddEvent();
	}

	public static void OnAchievementMake(string key)
	{
		GlobalEventsExt.OnAchievementMakeEvent(key);
		string eventName = "On achievement";
		Hashtable eventParams = new Boo.Lang.Hash();
		eventParams.Add("Name", key);
		// With LastLevel 3 and LevelDifficulty 1 this gives "Level: 3; Difficulty: 1".
		eventParams.Add("Level", Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("Level: ", PlayerPrefsExt.GetInt("LastLevel", 0)), "; Difficulty: "), PlayerPrefsExt.GetInt("LevelDifficulty", 0)));
		eventParams.Add("Level and name", Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("Level: ", PlayerPrefsExt.GetInt("LastLevel", 0)), "; Difficulty: "), PlayerPrefsExt.GetInt("LevelDifficulty", 0)), "; Key: "), key));
		Analytics.logEvent(eventName, eventParams);
	}

	public static void OnLevelDefeat()
	{
		AchievementsConfigEvents.OnLevelDefeat();
	}

	public static void OnLevelWin()
	{
		AchievementsConfigEvents.OnLevelWin();
	}

	public static void OnLevelEnd()
	{
		levelId = 0;
	}

	public static void OnLevelBegin(int levelId)
	{
		// The end-of-previous-level event is raised before the load-begin event, so listeners can
		// tear down before loading starts.
		GlobalEventsExt.OnLevelEndEvent();
		GlobalEventsExt.OnLoadBeginEvent();
	}

	public static void OnLevelStart(int levelId)
	{
		// The three load events fire in this order and before the level state below is set, so
		// listeners here still see the previous levelId.
		GlobalEventsExt.OnFirstLoadEvent();
		GlobalEventsExt.OnLoadEvent();
		GlobalEventsExt.OnLateLoadEvent();
		GlobalEvents.levelId = levelId;
		levelStartTime = UnityEngine.Time.time;
		timeFromLevelStart = 0;
		// Level-start achievements are always tracked for player 1, whatever player ids the level
		// uses.
		Achievements.playerId = 1;
		Achievements.OnLevelStart(levelId);
		AchievementsConfigEvents.OnLevelStart();
		string eventName = "Level start";
		Hashtable eventParams = new Boo.Lang.Hash();
		eventParams.Add("Level", Boo.Lang.Runtime.RuntimeServices.op_Addition(string.Empty, PlayerPrefsExt.GetInt("LastLevel", 0)));
		eventParams.Add("Difficulty", Boo.Lang.Runtime.RuntimeServices.op_Addition(string.Empty, PlayerPrefsExt.GetInt("LevelDifficulty", 0)));
		eventParams.Add("Level and difficulty", Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("Level: ", PlayerPrefsExt.GetInt("LastLevel", 0)), "; Difficulty: "), PlayerPrefsExt.GetInt("LevelDifficulty", 0)));
		// With LastLevel 5, LevelDifficulty 2 and ResourcesGold 300 this gives "Level: 5;
		// Difficulty: 2; Nuts: 300".
		eventParams.Add("Level, difficulty and nuts", Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("Level: ", PlayerPrefsExt.GetInt("LastLevel", 0)), "; Difficulty: "), PlayerPrefsExt.GetInt("LevelDifficulty", 0)), "; Nuts: "), PlayerPrefsExt.GetInt("ResourcesGold", 0)));
		Analytics.logEvent(eventName, eventParams);
	}

	public static void OnUnitAttackCrit()
	{
		AchievementsConfigEvents.OnUnitAttackCrit();
	}

	public static void OnUnitDie(int unitOwnerId, int killerId, UnitCommon unitCommon)
	{
		// The kill is counted for killerId even when that killer is a bot or has id 0.
		Statistic.addValue(killerId, "unitsKilled", 1);
		// Expects unitCommon to be a UnitMain, since the result of the cast is dereferenced to
		// find the unit's branch and level.
		UnitDataBranchItem unitItemData = GlobalUnitList.getUnitItemData((unitCommon as UnitMain).unit.branch, (unitCommon as UnitMain).unit.level);
		GlobalUnitList.onUnitDestroy(unitItemData, unitOwnerId);
		// Only a human killer with a positive id advances achievements, but the Ext listeners
		// below are notified for every death.
		if (!Players.isBot(killerId) && killerId > 0)
		{
			Achievements.playerId = killerId;
			AchievementsConfigEvents.OnUnitDie((unitCommon as UnitMain).unit);
		}
		GlobalEventsExt.OnUnitDieEvent(unitOwnerId, killerId, unitCommon);
	}

	public static void OnUnitBuild(int playerId, UnitCommon unitCommon)
	{
		Statistic.addValue(playerId, "unitsBuilded", 1);
		if (!Players.isBot(playerId) && playerId > 0)
		{
			UnitMain unitMain = unitCommon as UnitMain;
			// Units that are not UnitMain still count in Statistic and reach listeners, but give
			// no achievement progress.
			if (unitMain != null)
			{
				Achievements.playerId = playerId;
				AchievementsConfigEvents.OnUnitBuild(unitMain.unit);
			}
		}
		GlobalEventsExt.OnUnitBuildEvent(playerId, unitCommon);
	}

	public static void OnUnitUpgrade(int playerId, BuildingUnit toUnit)
	{
		if (!Players.isBot(playerId) && playerId > 0)
		{
			Achievements.playerId = playerId;
			AchievementsConfigEvents.OnUnitUpgrade(toUnit);
		}
	}

	public static void OnGateUpgrade(int playerId, TurretInfo toGate)
	{
		if (!Players.isBot(playerId) && playerId > 0)
		{
			Achievements.playerId = playerId;
			AchievementsConfigEvents.OnGateUpgrade(toGate);
		}
	}

	public static void OnGateBuild(int playerId, TurretInfo gate)
	{
		if (!Players.isBot(playerId) && playerId > 0)
		{
			Achievements.playerId = playerId;
			AchievementsConfigEvents.OnGateBuild(gate);
		}
	}

	public static void OnUnitFire(int playerId, BuildingUnit unit)
	{
		if (!Players.isBot(playerId) && playerId > 0)
		{
			Achievements.playerId = playerId;
			AchievementsConfigEvents.OnUnitFire(unit);
		}
	}

	public static void OnGateFire(int playerId, TurretInfo gate)
	{
	}

	public static void OnTrebuchetFire(int trebuchetSlotIndex)
	{
		AchievementsConfigEvents.OnTrebuchetFire();
	}

	public static void OnShopBuy(int currentValue, int value)
	{
		Achievements.playerId = 1;
		AchievementsConfigEvents.OnShopBuy(currentValue, value);
		// Shop type 1 only records "Trebuchet" as the shop name and returns, so no "Buy nuts"
		// event is logged for it, while the achievement hook above has already run.
		if (PlayerPrefsExt.GetInt("Temp.shop.type", 0) == 1)
		{
			PlayerPrefsExt.SetString("Temp.shop.name", "Trebuchet");
			return;
		}
		string eventName = "Buy nuts";
		Hashtable eventParams = new Boo.Lang.Hash();
		eventParams.Add("From", PlayerPrefsExt.GetString("Temp.shop.name", "Unknown"));
		eventParams.Add("Bottles", Boo.Lang.Runtime.RuntimeServices.op_Addition(string.Empty, value));
		// For shop "Store" and value 50 this gives "From: Store; Bottle: 50".
		eventParams.Add("From and bottles", Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("From: ", PlayerPrefsExt.GetString("Temp.shop.name", "Unknown")), "; Bottle: "), value));
		Analytics.logEvent(eventName, eventParams);
	}

	public static void OnShopBuyExp(int currentValue, int value)
	{
		string eventName = "Buy exp";
		Hashtable eventParams = new Boo.Lang.Hash();
		eventParams.Add("From", PlayerPrefsExt.GetString("Temp.shop.name", "Unknown"));
		eventParams.Add("Exp", Boo.Lang.Runtime.RuntimeServices.op_Addition(string.Empty, value));
		eventParams.Add("From and exp", Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("From: ", PlayerPrefsExt.GetString("Temp.shop.name", "Unknown")), "; Exp: "), value));
		Analytics.logEvent(eventName, eventParams);
	}

	public static void OnSkillUp(string key, int maxSteps, int currentStep)
	{
		// Also sends the skill-menu analytics and Ext event before the achievement check.
		OnSkillMenuUp(key, currentStep);
		Achievements.playerId = 1;
		AchievementsConfigEvents.OnSkillUp(maxSteps, currentStep);
	}

	public static void OnGetNuts(int currentValue, int value)
	{
		Achievements.playerId = 1;
		AchievementsConfigEvents.OnGetNuts(currentValue, value);
	}

	public static void OnLevelUp(int currentLevel)
	{
		Achievements.playerId = 1;
		AchievementsConfigEvents.OnLevelUp(currentLevel);
	}

	public static void OnLevelUpGain(int value)
	{
		Statistic.addValue(1, "experienceGained", value);
	}

	public static void OnResourcesSpent(int playerId, PlayerResources cost)
	{
		if (Players.isBot(playerId))
		{
		}
		else
		{
			// Spending by any non-bot player is booked under player 1, not under playerId.
			Statistic.addValue(1, "woodSpent", cost.wood);
			Statistic.addValue(1, "nutsSpent", cost.gold);
		}
	}

	public static void OnPointCatched(int playerId)
	{
		if (Players.isBot(playerId))
		{
		}
		else
		{
			Statistic.addValue(playerId, "pointsCatched", 1);
		}
	}

	public static void OnUpdate()
	{
		if (levelId != 0)
		{
			// Elapsed time is rounded to whole seconds, e.g. started at 10.0, now 12.6, gives 3;
			// the hook fires only when this passes the last value, so it runs at most once per new
			// second even when called every frame.
			int seconds = Mathf.RoundToInt(UnityEngine.Time.time - levelStartTime);
			if (timeFromLevelStart < seconds)
			{
				timeFromLevelStart = seconds;
				AchievementsConfigEvents.OnUpdate(timeFromLevelStart);
			}
		}
	}

	public static void OnSetKey()
	{
		GlobalEventsExt.OnSetKeyEvent();
	}

	public static void OnGetKey()
	{
	}

	public static void OnUpgradesUnitSelect()
	{
		GlobalEventsExt.OnUpgradesUnitSelectEvent();
	}
}
