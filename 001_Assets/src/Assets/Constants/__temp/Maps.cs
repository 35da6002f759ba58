/*
 * Defines per-map settings and static lookups over them: start resources, timers, castle unit caps
 * and bot skill percentages, each split by four difficulties. Maps.getMapInfo builds a new MapItem
 * from the MapItemConfig that MapsConfig finds for a level. The getLevel helpers then pick the
 * value for a difficulty code from 0 (easy) to 3 (nightmare). Resources are copied, so
 * getLevelResources can change gold without touching the configured values.
 */
using UnityEngine;

/*
* СТАРТОВЫЕ УСЛОВИЯ УРОВНЕЙ
*/

[System.Serializable]
public class MapResources  {

[SerializeField]
public bool easySave1Gold;

[SerializeField]
public PlayerResources easy;

[SerializeField]
public bool normalSave1Gold;

[SerializeField]
public PlayerResources normal;

[SerializeField]
public bool hardSave1Gold;

[SerializeField]
public PlayerResources hard;

[SerializeField]
public bool nightMareSave1Gold;

[SerializeField]
public PlayerResources nightMare;

/// <summary>
/// Creates new PlayerResources for each difficulty, so setting gold on the copy leaves the
/// configured object's field alone. mResources and its four members must not be null.
/// </summary>
public MapResources( MapResources mResources ) {
easySave1Gold = mResources.easySave1Gold;
normalSave1Gold = mResources.normalSave1Gold;
hardSave1Gold = mResources.hardSave1Gold;
nightMareSave1Gold = mResources.nightMareSave1Gold;

easy = new PlayerResources( mResources.easy );
normal = new PlayerResources( mResources.normal );
hard = new PlayerResources( mResources.hard );
nightMare = new PlayerResources( mResources.nightMare );
}

}

[System.Serializable]
public class MapTimer  {

[SerializeField]
public int easy;

[SerializeField]
public int normal;

[SerializeField]
public int hard;

[SerializeField]
public int nightMare;

}

[System.Serializable]
public class MapCastleUnits  {

[SerializeField]
public int easy;

[SerializeField]
public int normal;

[SerializeField]
public int hard;

[SerializeField]
public int nightMare;

}

[System.Serializable]
public class MapItemBotSkill  {

[SerializeField]
public string key;

[SerializeField]
public int percent;

public MapItemBotSkill() {
// key starts as an empty string rather than null.
if (!keyInitialized) { keyInitialized = true;
key = string.Empty;
}
}

public MapItemBotSkill( string key,  int percent ) {
if (!keyInitialized) { keyInitialized = true;
this.key = string.Empty;
}
this.key = key;
this.percent = percent;
}

private bool keyInitialized;

}

[System.Serializable]
public class MapItemBotSkills  {

[SerializeField]
public MapItemBotSkill[] easy;

[SerializeField]
public MapItemBotSkill[] normal;

[SerializeField]
public MapItemBotSkill[] hard;

[SerializeField]
public MapItemBotSkill[] nightMare;

/// <summary>
/// When true, maps use DefaultConfig.nmSkills for nightmare instead of the nightMare array.
/// </summary>
[SerializeField]
public bool nmDefaultSkills = true;

/// <summary>
/// dif 0 to 3 selects easy, normal, hard or nightmare. Any other dif, a null or empty array, or a
/// missing key gives 0. If a key appears twice, the first match wins.
/// </summary>
public virtual int getValue ( string key,  int dif  )
{
	MapItemBotSkill[] skills = null;
	if ( dif == 3 ) skills = nightMare;
	if ( dif == 2 ) skills = hard;
	if ( dif == 1 ) skills = normal;
	if ( dif == 0 ) skills = easy;
	return ( skills == null ) ? 0 : ( ( skills.Length==0 ) ) ? 0 : ((System.Func<int>) delegate () {
		foreach( MapItemBotSkill skill  in skills ){
			if ( skill.key == key ) return skill.percent;
		}
		return 0;
	})();
}

}

public static class DefaultConfig {

/// <summary>
/// Nightmare bot percentages for every map whose botSkills leaves nmDefaultSkills on.
/// </summary>
public static MapItemBotSkill[] nmSkills = new MapItemBotSkill[] {
new MapItemBotSkill("units.cost", 10),
new MapItemBotSkill("units.upgrade.cost", 10),
new MapItemBotSkill("trebuchet.reload.time", 10),
new MapItemBotSkill("trebuchet.fire.destroyRadius", 100),
new MapItemBotSkill("trebuchet.fire.speed", 100),
new MapItemBotSkill("trebuchet.fire.damage", 200),
new MapItemBotSkill("towers.cost", 50),
new MapItemBotSkill("towers.upgrade.cost", 50),
new MapItemBotSkill("towers.health.lifes", 100),
new MapItemBotSkill("towers.attack.range", 10),
new MapItemBotSkill("towers.damage.range", 100),
new MapItemBotSkill("units.special.value", 10),
new MapItemBotSkill("units.special.chance", 10),
new MapItemBotSkill("units.health.lifes", 10),
new MapItemBotSkill("units.damage.range", 10),
new MapItemBotSkill("units.movement.speed", 10),
new MapItemBotSkill("units.attack.range", 10),
new MapItemBotSkill("units.movement.slowSpeed", 10),
};

}

[System.Serializable]
public class MapItem  {

[SerializeField]
public int levelId;

[SerializeField]
public bool lastMap = false;

[HideInInspector]
public string title;

[HideInInspector]
public string text;

[SerializeField]
public MapResources resources;

[SerializeField]
public MapCastleUnits maxUnitsCastle1;

[SerializeField]
public MapCastleUnits maxUnitsCastle2;

[SerializeField]
public string[] music;

[SerializeField]
public MapTimer timer;

[SerializeField]
public ComputerBotStart skirmish;

[SerializeField]
public ComputerBotPrefs bot;

[SerializeField]
public ComputerBotPrefs botPlayer;

[SerializeField]
public PlayerResources playerEasy;

[SerializeField]
public PlayerResources playerNormal;

[SerializeField]
public PlayerResources playerHard;

[SerializeField]
public PlayerResources playerNightMare;

[SerializeField]
public MapItemBotSkills botSkills;

public MapItem() {
title = string.Empty;
text = string.Empty;
}

public virtual void publish()
{
	// Saves the title and text under fixed keys for readers elsewhere.
	PlayerPrefsExt.SetString( "MapHeader", title );
	PlayerPrefsExt.SetString( "MapText", text );
}

}

[System.Serializable]
public class Maps  : MonoBehaviourExt {

public static MapItem getMapInfo ( int level  )
{
	// Only resources and the botSkills holder are new objects. Castle units, music, timer and the
	// skill arrays are the config's own instances, so changing them through the item changes the
	// config.
	MapItem item = new MapItem();
	MapItemConfig mapInfo = MapsConfig.getMapInfo( level ) as MapItemConfig;
	item.lastMap = mapInfo.info.lastMap;
	item.title = mapInfo.title;
	item.text = mapInfo.text;
	item.levelId = mapInfo.info.levelId;
	
	item.resources = new MapResources(mapInfo.info.resources);
	
	item.maxUnitsCastle1 = mapInfo.info.maxUnitsCastle1;
	item.maxUnitsCastle2 = mapInfo.info.maxUnitsCastle2;
	item.music = mapInfo.info.music;
	item.skirmish = mapInfo.info.skirmish;
	item.bot = mapInfo.info.bot;
	item.botPlayer = mapInfo.info.botPlayer;
	
	item.playerEasy = mapInfo.info.playerEasy;
	item.playerNormal = mapInfo.info.playerNormal;
	item.playerHard = mapInfo.info.playerHard;
	item.playerNightMare = mapInfo.info.playerNightMare;
	
	item.botSkills = new MapItemBotSkills();
	item.botSkills.easy = mapInfo.info.botSkills.easy;
	item.botSkills.normal = mapInfo.info.botSkills.normal;
	item.botSkills.hard = mapInfo.info.botSkills.hard;
	item.botSkills.nightMare = !mapInfo.info.botSkills.nmDefaultSkills ? mapInfo.info.botSkills.nightMare : DefaultConfig.nmSkills;
	
	// item.timer is the config's own MapTimer, not a copy.
	item.timer = mapInfo.info.timer;
	item.timer.easy = mapInfo.info.timer.easy;
	item.timer.normal = mapInfo.info.timer.normal;
	item.timer.hard = mapInfo.info.timer.hard;
	item.timer.nightMare = mapInfo.info.timer.nightMare;
	return item;
}

public static bool isLastMap ( int level  )
{
	MapItem item = getMapInfo(level);
	return item.lastMap;
}

public static int getLevelTimer ( int difficulty,  int level  )
{
	MapItem item = getMapInfo(level);
	
	// Codes 3, 2 and 1 pick nightmare, hard and normal; any other code falls back to easy.
	return ( difficulty == 3 ) ? item.timer.nightMare : ( difficulty == 2 ) ? item.timer.hard : ( difficulty == 1 ) ? item.timer.normal : item.timer.easy;
}

public static int getLevelCastleUnits ( int castle,  int difficulty,  int level  )
{
	MapItem item = getMapInfo(level);
	
	MapCastleUnits maxUnits = null;
	// castle must be 1 or 2. Any other value leaves maxUnits null, and the return below throws.
	if ( castle == 1 ) maxUnits = item.maxUnitsCastle1;
	if ( castle == 2 ) maxUnits = item.maxUnitsCastle2;
	
	return ( difficulty == 3 ) ? maxUnits.nightMare : ( difficulty == 2 ) ? maxUnits.hard : ( difficulty == 1 ) ? maxUnits.normal : maxUnits.easy;
}

public static PlayerResources getLevelResources ( int difficulty,  int level  )
{
	int time = Skills.getPlayTime( level, difficulty );
	
	MapItem item = getMapInfo(level);
	
	PlayerResources result;
	
	if ( difficulty == 3 ) {
	// A positive play time sets start gold to 0, or to 1 if that difficulty's Save1Gold flag is
	// set, before divide(time) runs. For example, hard with hardSave1Gold and time 2 reaches
	// divide with gold 1. These changes apply to the item's copied resources.
	if ( (time) > ( 0 ) ) {
	item.resources.nightMare.gold = 0;
	if ( item.resources.nightMareSave1Gold ) item.resources.nightMare.gold = 1;
	}
	item.resources.nightMare.divide( time );
	result = item.resources.nightMare;
	} else if ( difficulty == 2 ) {
	if ( (time) > ( 0 ) ) {
	item.resources.hard.gold = 0;
	if ( item.resources.hardSave1Gold ) item.resources.hard.gold = 1;
	}
	item.resources.hard.divide( time );
	result = item.resources.hard;
	} else if ( difficulty == 1 ) {
	if ( (time) > ( 0 ) ) {
	item.resources.normal.gold = 0;
	if ( item.resources.normalSave1Gold ) item.resources.normal.gold = 1;
	}
	item.resources.normal.divide( time );
	result = item.resources.normal;
	} else {
	if ( (time) > ( 0 ) ) {
	item.resources.easy.gold = 0;
	if ( item.resources.easySave1Gold ) item.resources.easy.gold = 1;
	}
	item.resources.easy.divide( time );
	result = item.resources.easy;
	}
	return result;
}

}
