/*
 * Static access to the map data of the last played level, read once in Awake from the LastLevel
 * preference. Each getter picks a difficulty variant: 3 nightmare, 2 hard, 1 normal, and any other
 * value easy. Unit lists and build flags come from two configs, botPlayer and bot. Player
 * resources are separate fields, and bot resources come from getter methods.
 */
using UnityEngine;
using System;
using Boo.Lang.Runtime;

[Serializable]
public class LevelStartConditions : MonoBehaviourExt
{
	[NonSerialized]
	private static LevelStartConditions instance;

	private int levelId;

	private MapItem mapInfo;

	public LevelStartConditions()
	{
	}

	public override void Awake()
	{
		LevelStartConditions.instance = this;
		// Defaults to level 1 when nothing is stored.
		int lastLevel =
		PlayerPrefsExt.GetInt
		(
			"LastLevel",
			1
		)
		;
		levelId = lastLevel;
		// Cached once; a later change to LastLevel is not seen until another instance awakes.
		mapInfo = Maps.getMapInfo(lastLevel);
	}

	public static int getBotSkillValue(string key, int dif)
	{
		// A map with no botSkills reports 0 for every key.
		if (!RuntimeServices.EqualityOperator(LevelStartConditions.instance.mapInfo.botSkills, null))
		{
			return LevelStartConditions.instance.mapInfo.botSkills.getValue(key, dif);
		}
		else
		{
			return 0;
		}
	}

	/// <summary>
	/// Example: dif 5 or -1 falls through to the easy settings.
	/// </summary>
	public static bool getDefaultArmyBuildPlayer(int dif)
	{
		if (dif == 3)
		{
			return LevelStartConditions.instance.mapInfo.botPlayer.nightMare.armyDefaultCanBuild;
		}
		else
		{
			if (dif == 2)
			{
				return LevelStartConditions.instance.mapInfo.botPlayer.hard.armyDefaultCanBuild;
			}
			else
			{
				if (dif == 1)
				{
					return LevelStartConditions.instance.mapInfo.botPlayer.normal.armyDefaultCanBuild;
				}
				else
				{
					return LevelStartConditions.instance.mapInfo.botPlayer.easy.armyDefaultCanBuild;
				}
			}
		}
	}

	public static StorageUnit[] getUnitsPlayer(int dif)
	{
		if (dif == 3)
		{
			return LevelStartConditions.instance.mapInfo.botPlayer.nightMare.getUnits();
		}
		else
		{
			if (dif == 2)
			{
				return LevelStartConditions.instance.mapInfo.botPlayer.hard.getUnits();
			}
			else
			{
				if (dif == 1)
				{
					return LevelStartConditions.instance.mapInfo.botPlayer.normal.getUnits();
				}
				else
				{
					return LevelStartConditions.instance.mapInfo.botPlayer.easy.getUnits();
				}
			}
		}
	}

	public static bool getDefaultArmyBuild(int dif)
	{
		if (dif == 3)
		{
			return LevelStartConditions.instance.mapInfo.bot.nightMare.armyDefaultCanBuild;
		}
		else
		{
			if (dif == 2)
			{
				return LevelStartConditions.instance.mapInfo.bot.hard.armyDefaultCanBuild;
			}
			else
			{
				if (dif == 1)
				{
					return LevelStartConditions.instance.mapInfo.bot.normal.armyDefaultCanBuild;
				}
				else
				{
					return LevelStartConditions.instance.mapInfo.bot.easy.armyDefaultCanBuild;
				}
			}
		}
	}

	/// <summary>
	/// Skirmish data has one variant and ignores difficulty.
	/// </summary>
	public static bool getSkirmishArmyBuild()
	{
		return LevelStartConditions.instance.mapInfo.skirmish.armyDefaultCanBuild;
	}

	public static StorageUnit[] getSkirmishUnits()
	{
		return LevelStartConditions.instance.mapInfo.skirmish.getUnits();
	}

	public static StorageUnit[] getUnits(int dif)
	{
		if (dif == 3)
		{
			return LevelStartConditions.instance.mapInfo.bot.nightMare.getUnits();
		}
		else
		{
			if (dif == 2)
			{
				return LevelStartConditions.instance.mapInfo.bot.hard.getUnits();
			}
			else
			{
				if (dif == 1)
				{
					return LevelStartConditions.instance.mapInfo.bot.normal.getUnits();
				}
				else
				{
					return LevelStartConditions.instance.mapInfo.bot.easy.getUnits();
				}
			}
		}
	}

	public static PlayerResources getPlayerResources(int dif)
	{
		if (dif == 3)
		{
			return LevelStartConditions.instance.mapInfo.playerNightMare;
		}
		else
		{
			if (dif == 2)
			{
				return LevelStartConditions.instance.mapInfo.playerHard;
			}
			else
			{
				if (dif == 1)
				{
					return LevelStartConditions.instance.mapInfo.playerNormal;
				}
				else
				{
					return LevelStartConditions.instance.mapInfo.playerEasy;
				}
			}
		}
	}

	public static PlayerResources getBotResources(int dif)
	{
		if (dif == 3)
		{
			return LevelStartConditions.instance.mapInfo.bot.getNightMareResources();
		}
		else
		{
			if (dif == 2)
			{
				return LevelStartConditions.instance.mapInfo.bot.getHardResources();
			}
			else
			{
				if (dif == 1)
				{
					return LevelStartConditions.instance.mapInfo.bot.getNormalResources();
				}
				else
				{
					return LevelStartConditions.instance.mapInfo.bot.getEasyResources();
				}
			}
		}
	}
}
