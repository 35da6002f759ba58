/*
 * Holds per-level scene settings: fog, ambient light and the castle list. Awake publishes the
 * instance statically for GetCastle. On the first load, it applies the fog to RenderSettings,
 * reloads the unit data config, and hands the level's resources, per-player castle unit counts,
 * timer, last-map flag and first unit, magic and tower to Players.setLevelInfo. On every load, it
 * matches the camera background to the fog color.
 */
using UnityEngine;
using System;

[Serializable]
public class LevelInfo : MonoBehaviourExt
{
	public Color fogColor;

	public float fogDistanceStart;

	public float fogDistanceEnd;

	public float fogDensity;

	public Color ambientLight;

	public VillageMain[] castles;

	[NonSerialized]
	private static LevelInfo _levelInfo;

	public LevelInfo()
	{
		// Defaults: white fog from 50 to 80 units with density 56, and white ambient light.
		this.fogColor = new Color32(255, 255, 255, 255);
		this.fogDistanceStart = 50f;
		this.fogDistanceEnd = 80f;
		this.fogDensity = 56f;
		this.ambientLight = new Color32(255, 255, 255, 255);
	}

	public override void Awake()
	{
		LevelInfo._levelInfo = this;
	}

	public override void OnEnable()
	{
		GlobalEventsExt.OnFirstLoad += new GlobalEventsExt.OnFirstLoadEventHandler(this.OnFirstLoad);
		GlobalEventsExt.OnLoad += new GlobalEventsExt.OnLoadEventHandler(this.OnLoad);
	}

	public override void OnDisable()
	{
		GlobalEventsExt.OnFirstLoad -= new GlobalEventsExt.OnFirstLoadEventHandler(this.OnFirstLoad);
		GlobalEventsExt.OnLoad -= new GlobalEventsExt.OnLoadEventHandler(this.OnLoad);
	}

	public static VillageMain GetCastle(int index)
	{
		// Only the upper bound is checked: with 2 castles, index 2 returns null.
		if (index <= LevelInfo._levelInfo.castles.Length - 1)
		{
			return LevelInfo._levelInfo.castles[index];
		}
		else
		{
			return null;
		}
	}

	public virtual void OnFirstLoad()
	{
		setFogProperties();
		// Unit data is reloaded before anything is read from GlobalUnitList below.
		GlobalUnitList.unitDataConfig.OnLoad();
		int difficulty =
		PlayerPrefsExt.GetInt
		(
			"LevelDifficulty",
			0
		)
		;
		int levelId =
		PlayerPrefsExt.GetInt
		(
			"LastLevel",
			0
		)
		;
		PlayerResources levelResources = Maps.getLevelResources(difficulty, levelId);
		// Castle unit counts are fetched separately for players 1 and 2.
		int castleUnits1 = Maps.getLevelCastleUnits(1, difficulty, levelId);
		int castleUnits2 = Maps.getLevelCastleUnits(2, difficulty, levelId);
		int levelTimer = Maps.getLevelTimer(difficulty, levelId);
		bool isLastMap = Maps.isLastMap(levelId);
		Players.setLevelInfo(difficulty, isLastMap, levelTimer, levelResources, castleUnits1, castleUnits2, GlobalUnitList.getFirstUnit(), GlobalUnitList.getFirstMagic(), GlobalUnitList.getFirstTower());
	}

	public virtual void OnLoad()
	{
		if (App.mainCamera != null)
		{
			// Matching the clear color to the fog lets fogged-out geometry blend into the
			// background.
			App.mainCamera.backgroundColor = fogColor;
		}
	}

	public virtual void setFogProperties()
	{
		RenderSettings.fogColor = fogColor;
		RenderSettings.fogStartDistance = fogDistanceStart;
		RenderSettings.fogEndDistance = fogDistanceEnd;
		RenderSettings.fogDensity = fogDensity;
		RenderSettings.ambientLight = ambientLight;
	}
}
