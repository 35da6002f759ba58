/*
 * Maps a level id plus a difficulty to a follow-on map and to a unit, using two inspector-filled
 * arrays held by a single persistent component. Awake stores the component in the static instance
 * and keeps it across scene loads, so SearchUnit and Search work only after that Awake has run.
 * Both lookups scan their array in order and return the first entry whose map matches. Difficulty
 * is compared as an int through HeroMapItem.
 */
using System;
using UnityEngine;
using UnityScript;
using UnityScript.Lang;
using Boo.Lang.Runtime;

[Serializable]
public class HeroMapItem
{
	public int mapId;
	public HeroMap.Difficulty difficulty;

	public HeroMapItem()
	{
	}

	/// <summary>
	/// Easy, Normal and Hard give 0, 1 and 2; any other enum value falls through and also gives 0.
	/// </summary>
	public virtual int getIntDifficulty()
	{
		var dif = 0;
		if (difficulty == HeroMap.Difficulty.Easy) dif = 0;
		 else if (difficulty == HeroMap.Difficulty.Normal) dif = 1;
		 else if (difficulty == HeroMap.Difficulty.Hard) dif = 2;
		return dif;
	}

	public virtual bool difficultyIs(int dif)
	{
		return getIntDifficulty() == dif;
	}
}

[Serializable]
public class HeroMapDep
{
	public HeroMapItem fromMap;
	public HeroMapItem toMap;

	public HeroMapDep()
	{
	}
}

[Serializable]
public class HeroMapUnit
{
	public HeroMapItem map;
	public StorageUnit unit;

	public HeroMapUnit()
	{
	}
}

[Serializable]
public class HeroMap : MonoBehaviourExt
{
	[Serializable]
	public enum Difficulty
	{
		Easy = 0,
		Normal = 1,
		Hard = 2,
	}

	public HeroMapDep[] dependences;
	public HeroMapUnit[] units;
	[NonSerialized]
	public static HeroMap instance;

	public HeroMap()
	{
	}

	public override void Awake()
	{
		UnityEngine.Object.DontDestroyOnLoad(this);
		instance = this;
	}

	public static StorageUnit SearchUnit(int levelId, int dif)
	{
		HeroMapUnit[] units = instance.units;
		// First matching entry wins; null when no entry matches.
		for (int index = 0; index < units.Length; index++) if (units[index].map.mapId == levelId && units[index].map.difficultyIs(dif))
		{
			return units[index].unit;
		}
		return null;
	}

	public static HeroMapItem Search(int levelId, int dif)
	{
		HeroMapDep[] dependences = instance.dependences;
		// Same scan over dependences, returning the target map of the first matching source map.
		for (int index = 0; index < dependences.Length; index++) if (dependences[index].fromMap.mapId == levelId && dependences[index].fromMap.difficultyIs(dif))
		{
			return dependences[index].toMap;
		}
		return null;
	}
}
