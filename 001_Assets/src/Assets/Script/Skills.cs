/*
 * Static helpers that scale gameplay values by the player's skill percentages and manage level
 * points and per-level rewards. Every getValue overload reads a whole-number percentage for a key
 * and moves the base value down (Minus) or up (Plus) by that share of it. Level points are kept in
 * two places, the MEService user properties and a secure PlayerPrefsExt copy, and both are updated
 * together. OnLevelStart must run before OnUnitDie and OnLevelWin, because it creates the static
 * resource bundles that those two methods fill and read. OnLevelWin hands what was collected to
 * the global resources and to the server.
 */
using UnityEngine;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using RuntimeServices = Boo.Lang.Runtime.RuntimeServices;
using Hash = Boo.Lang.Hash;

[System.Serializable]
public class Skills : MonoBehaviourExt
{
	/// <summary>
	/// Number of level points that OnLevelUp grants for each level gained.
	/// </summary>
	[System.NonSerialized]
	private static int pointsOnLevelUp = 10;

	/// <summary>
	/// Starting resources of the current level. OnLevelWin hands them on and then sets this field
	/// to null.
	/// </summary>
	[System.NonSerialized]
	private static PlayerResources resources;
	
	/// <summary>
	/// Resources gained during the current level. OnUnitDie adds to it and OnLevelWin passes it to
	/// PlayerInfo.checkLevel.
	/// </summary>
	[System.NonSerialized]
	private static PlayerResources miningOnLevel;
	
	[System.NonSerialized]
	private static bool checkIteration = false;
	
	[System.NonSerialized]
	private static int saveIteration = 0;
	
	[System.NonSerialized]
	private static int lastSaveIteration = 0;
	
	[System.NonSerialized]
	private static Dictionary<string, int> skillsValueDic = new Dictionary<string, int>();
	
	/// <summary>
	/// Skill keys that onInitUser and onRegisterUser loop over when they move each skill's
	/// ".currentValue" between the local prefs and the server properties.
	/// </summary>
	[System.NonSerialized]
	private static string[] skillsKeys = new string[]{"units.cost", "units.upgrade.cost", "units.health.lifes", "units.damage.range", "units.movement.speed", "units.attack.range", "units.movement.slowSpeed", "units.special.value", "units.special.chance", "towers.cost", "towers.upgrade.cost", "towers.health.lifes", "towers.attack.range", "towers.damage.range", "trebuchet.reload.time", "trebuchet.fire.destroyRadius", "trebuchet.fire.speed", "trebuchet.fire.damage", "resources.woodMax", "workers.movement.speed", "workers.attack.damage"};
	
	/// <summary>
	/// Adapter that lets PlayerInfo.checkLevel call OnLevelUp through Boo's ICallable. The call
	/// arguments are ignored.
	/// </summary>
	private class LevelUpCallable : Boo.Lang.ICallable
	{
		public object Call(object[] args)
		{
			OnLevelUp();
			return null;
		}
	}
	
	public static float calcSpecialValue(int playerId, float value)
	{
		return getValue(playerId, "units.special.value", value, SkillType.Plus);
	}
	
	/// <summary>
	/// A base chance of zero always fails. Otherwise the chance is raised by the skill percentage
	/// and compared with a roll from 1 to 99. For example, a base of 20 with a 50% skill gives 30,
	/// so rolls 1 to 30 succeed.
	/// </summary>
	public static bool calcSpecialChance(int playerId, float value)
	{
		if (value == 0)
		{
			return false;
		}
		
		int rand = Random.Range(1, 100);
		float skillValue = getValue(playerId, "units.special.chance", value, SkillType.Plus);
		
		return (rand > skillValue || skillValue <= 0) == false;
	}
	
	public static void addValue(int playerId, SkillItem skillItem, int value)
	{
		// The && short-circuits, so skillItem.addValue runs only when enough points exist. Points
		// are spent and the item saved only if the item also accepts the increase.
		if (canSpentLevelPoints(value) && skillItem.addValue())
		{
			spentLevelPoints(value);
			skillItem.save();
		}
	}
	
	public static int getValue(int playerId, string key, int val)
	{
		return getValue(playerId, key, val, SkillType.Minus);
	}
	
	public static float getValueProc(int playerId, string key)
	{
		return (float)getValue(playerId, key);
	}
	
	public static int getValue(int playerId, string key, int val, SkillType skillType)
	{
		float procVal = getValue(playerId, key);
		// Rounds the change up before it is applied. For example, val 50 with 5% gives 2.5, which
		// becomes 3, so Minus returns 47. Val 200 with 15% gives 30, so Minus returns 170.
		float addVal = Mathf.CeilToInt((val / 100f) * procVal);
		
		return skillType == SkillType.Minus ? Mathf.RoundToInt((val - addVal)) : Mathf.RoundToInt((val + addVal));
	}
	
	public static float getValue(int playerId, string key, float val)
	{
		return getValue(playerId, key, val, SkillType.Minus);
	}
	
	public static float getValue(int playerId, string key, float val, SkillType skillType)
	{
		float procVal = getValue(playerId, key);
		// Float variant with no rounding. For example, val 2.0 with 10% gives 0.2, so Minus
		// returns 1.8.
		float addVal = (val / 100f) * procVal;
		
		return skillType == SkillType.Minus ? val - addVal : val + addVal;
	}

	public static PlayerResources getValue(int playerId, string key, PlayerResources val)
	{
		return getValue(playerId, key, val, SkillType.Minus, ResourcesType.Wood);
	}
	
	public static PlayerResources getValue(int playerId, string key, PlayerResources val, SkillType skillType)
	{
		return getValue(playerId, key, val, skillType, ResourcesType.Wood);
	}
	
	public static PlayerResources getValue(int playerId, string key, PlayerResources val, ResourcesType resourcesType)
	{
		return getValue(playerId, key, val, SkillType.Minus, resourcesType);
	}

	/// <summary>
	/// Changes only the resource field chosen by resourcesType. The percentage is taken from val's
	/// amount of that resource and applied to calcRes, which holds val's values through mining. For
	/// example, 40 gems at 25% with Plus adds 10.
	/// </summary>
	public static PlayerResources getValue(int playerId, string key, PlayerResources val, SkillType skillType, ResourcesType resourcesType)
	{
		int fromVal = 0;
		int toVal = 0;

		PlayerResources calcRes = new PlayerResources();
		calcRes.mining(val);
		
		switch (resourcesType)
		{
			case ResourcesType.Wood:
				fromVal = val.wood;
				toVal = calcRes.wood;
				break;
			case ResourcesType.Mana:
				fromVal = val.mana;
				toVal = calcRes.mana;
				break;
			case ResourcesType.Gold:
				fromVal = val.gold;
				toVal = calcRes.gold;
				break;
			case ResourcesType.Gems:
				fromVal = val.gems;
				toVal = calcRes.gems;
				break;
		}

		int procVal = getValue(playerId, key);
		int addVal = Mathf.CeilToInt((fromVal / 100f) * procVal);
		
		if (skillType == SkillType.Minus)
			toVal -= addVal;
		if (skillType == SkillType.Plus)
			toVal += addVal;
			
		switch (resourcesType)
		{
			case ResourcesType.Wood:
				calcRes.wood = toVal;
				break;
			case ResourcesType.Mana:
				calcRes.mana = toVal;
				break;
			case ResourcesType.Gold:
				calcRes.gold = toVal;
				break;
			case ResourcesType.Gems:
				calcRes.gems = toVal;
				break;
		}

		return calcRes;
	}
	
	/// <summary>
	/// Inserts or overwrites the cached percentage for key.
	/// </summary>
	public static void updateValueKeyCache(string key, int v)
	{
		if (!skillsValueDic.ContainsKey(key))
		{
			skillsValueDic.Add(key, v);
		} 
		else
		{
			skillsValueDic[key] = v;
		}
	}
	
	private static int getValue(int playerId, string key)
	{
		return getValueLocal(playerId, key);
	}
	
	private static int getValueLocal(int playerId, string key)
	{
		int val;
		
		// In non-skirmish games, bots take their percentages from the level's bot skill table for
		// the stored difficulty. All other players read the secure pref "Skills.<key>.value". A
		// missing pref gives 0, which leaves values unchanged.
		if (NetworkSolutionView.skirmishMode == false && Players.isBot(playerId))
		{
			val = LevelStartConditions.getBotSkillValue(key, PlayerPrefsExt.GetInt("LevelDifficulty", 0));
		} 
		else
		{
			val = PlayerPrefsExt.GetIntSecure("Skills." + key + ".value", 0);
		}
		
		return val;
	}
	
	public static bool canSpentLevelPoints(int value)
	{
		return getLevelPoints() >= value;
	}
	
	public static int getLevelPoints()
	{
		return (int)MEService.Service.user.properties.getValue("PlayerLevelPoints");
	}
	
	public static void spentLevelPoints(int value)
	{
		MEService.Service.user.properties.subValue("PlayerLevelPoints", value);
		// Subtracts from the server property and from the local secure copy, so that both stay in
		// step.
		PlayerPrefsExt.SetIntSecure("PlayerLevelPoints", PlayerPrefsExt.GetIntSecure("PlayerLevelPoints", 0) - value);
	}
	
	public static void addLevelPoints(int value)
	{
		MEService.Service.user.properties.addValue("PlayerLevelPoints", value);
		// When onRegisterUser is called, it overwrites the local PlayerLevelPoints with the server
		// value.
		MEService.Service.RegisterUser(onRegisterUser);
		PlayerPrefsExt.SetIntSecure("PlayerLevelPoints", PlayerPrefsExt.GetIntSecure("PlayerLevelPoints", 0) + value);
	}
	
	public static void onInitUser(int slotId)
	{
		// For each skill, a non-zero local level is pushed to the server as the initial value for
		// the slot. A level of exactly 10 sets the completed flag and anything else clears it. The
		// local level is then reset to 0.
		foreach (string skillKey in skillsKeys)
		{
			if (PlayerPrefsExt.GetInt(skillKey + ".currentValue", 0) != 0)
			{
				MEService.Service.SetInitValue(skillKey + ".currentValue", (uint)slotId, PlayerPrefsExt.GetInt(skillKey + ".currentValue", 0));
			}

			if (PlayerPrefsExt.GetInt(skillKey + ".currentValue", 0) == 10)
			{
				PlayerPrefsExt.SetInt("Skills." + skillKey + ".completed", 1);
			}
			else
			{
				PlayerPrefsExt.SetInt("Skills." + skillKey + ".completed", 0);
			}
				
			PlayerPrefsExt.SetInt(skillKey + ".currentValue", 0);
		}
	}
	
	/// <summary>
	/// Pulls level points and every skill level from the server into slot-scoped prefs, then raises
	/// GlobalEvents.OnSetKey. Unlike onInitUser, it only sets the completed flag and never clears
	/// it.
	/// </summary>
	public static void onRegisterUser(MEService.WWW.ResponseState state, MEService.User user)
	{
		PlayerPrefsExt.SetIntSecure("PlayerLevelPoints", (int)MEService.Service.user.properties.getValue("PlayerLevelPoints"));

		int value = 0;
		
		foreach (string skillKey in skillsKeys)
		{
			value = (int)MEService.Service.user.properties.getValue(skillKey + ".currentValue");
			PlayerPrefsExt.SetInt(skillKey + ".currentValue", value, PlayerPrefsExt.SetType.Slot);

			if (value == 10)
			{
				PlayerPrefsExt.SetInt("Skills." + skillKey + ".completed", 1);
			}
		}
		
		GlobalEvents.OnSetKey();
	}
	
	public static void OnLevelEnd()
	{
		// The "gameTime" statistic holds the start time set in OnLevelStart, and this replaces it
		// with the elapsed seconds.
		float gameTimeStart = Statistic.getValueFloat(1, "gameTime");
		Statistic.setValueLocal(1, "gameTime", Time.time - gameTimeStart);
	}
	
	public static void OnLevelWin()
	{
		// The key is "Level<level>Wins<difficulty>", the same one getPlayTime reads.
		string levelWinsKey = "Level" + PlayerPrefsExt.GetInt("LastLevel", 0) + "Wins" + PlayerPrefsExt.GetInt("LevelDifficulty", 0);
		int levelWins = PlayerPrefsExt.GetIntSecure(levelWinsKey, 0) + 1;
		
		PlayerPrefsExt.SetIntSecure(levelWinsKey, levelWins);
		MEService.Service.user.properties.addValue(levelWinsKey, 1);

		float miningGems = 0;
		float miningGold = 0;
		
		// After the gold and gems are added, resources is set to null, so a second call does not
		// add them again and reports them as 0.
		if (resources != null)
		{
			miningGems = resources.gems;
			miningGold = resources.gold;
			
			MEService.Service.user.properties.addValue("ResourcesGold", miningGold);
			MEService.Service.user.properties.addValue("ResourcesGems", miningGems);
			
			PlayerInfo.addResources(resources, PlayerResourcesAddType.AddGlobalResources);
			
			resources = null;
			
			if (miningGold > 0)
			{
				Analytics.logEvent("Win level", new Hash{
					{"Difficulty", "Level: " + PlayerPrefsExt.GetInt("LastLevel", 0) + "; Difficulty: " + PlayerPrefsExt.GetInt("LevelDifficulty", 0)}});
			}
		}

		MEService.Service.RegisterUser();
		
		// When checkLevel invokes LevelUpCallable, OnLevelUp grants pointsOnLevelUp points.
		PlayerInfo.checkLevel(miningOnLevel, new LevelUpCallable());
		
		// The stored totals combine the resources gained in the level with the gold and gems
		// handed over above.
		PlayerPrefsExt.SetIntSecure("CurrentLevel.gained.gems", (int)(miningOnLevel.gems + miningGems));
		PlayerPrefsExt.SetIntSecure("CurrentLevel.gained.gold", (int)(miningOnLevel.gold + miningGold));
	}
	
	public static void OnLevelUp()
	{
		addLevelPoints(pointsOnLevelUp);
	}
	
	public static void OnUnitDie(int playerId, PlayerResources resources)
	{
		// Raises the gems of the dead unit's cost by the "unit.die.cost" percentage. That key is
		// not in skillsKeys, so it is not synced.
		PlayerResources newRes = getValue(playerId, "unit.die.cost", resources, SkillType.Plus, ResourcesType.Gems);
		
		miningOnLevel.mining(newRes);
		PlayerInfo.addResources(newRes, PlayerResourcesAddType.AddAll);
	}
	
	public static void OnLevelStart(PlayerResources resources)
	{
		Skills.resources = new PlayerResources();

		// Both branches create a new miningOnLevel and reset the statistics. Only the offline
		// branch also calls start() and loads the passed resources into Skills.resources.
		if (NetworkSolutionView.onlineMode)
		{
			miningOnLevel = new PlayerResources();
			
			Statistic.init();
			Statistic.setValueLocal(1, "gameTime", Time.time);
		} 
		else
		{
			miningOnLevel = new PlayerResources();
			miningOnLevel.start();
			
			Statistic.init();
			Statistic.setValueLocal(1, "gameTime", Time.time);
			
			Skills.resources.mining(resources);
		}
	}
	
	public static int getPlayTime()
	{
		return getPlayTime(PlayerPrefsExt.GetInt("LastLevel", 0), PlayerPrefsExt.GetInt("LevelDifficulty", 0));
	}
	
	public static int getPlayTime(int levelId)
	{
		return getPlayTime(levelId, PlayerPrefsExt.GetInt("LevelDifficulty", 0));
	}
	
	/// <summary>
	/// Returns the stored win count for this level and difficulty, the same counter that OnLevelWin
	/// increments.
	/// </summary>
	public static int getPlayTime(int levelId, int diff)
	{
		string levelWinsKey = "Level" + levelId + "Wins" + diff;

		return PlayerPrefsExt.GetIntSecure(levelWinsKey, 0);
	}
}
