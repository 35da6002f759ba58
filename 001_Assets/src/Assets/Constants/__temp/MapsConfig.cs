/*
 * Holds the one MapsConfig instance that persists across scenes and maps a level id to its
 * MapItemConfig. Start stores the instance and keeps it across scene loads, so lookups fail before
 * Start runs. getMapInfo returns the first child config whose levelId matches, or else the config
 * on the holder itself.
 */
using UnityEngine;

[System.Serializable]
public class MapsConfig  : MapsConfigExt {

[System.NonSerialized]
private static MapsConfig _mapsConfig;

public override void OnEnable (  )
{
}

public override void Start (  )
{
	Object.DontDestroyOnLoad( this );
    _mapsConfig = this;
}

public override void _getAndPublishMap ( int level  )
{
	MapItem item = Maps.getMapInfo( level );
	item.publish();
}

public static MapItemConfig getMapInfo ( int level  )
{
	foreach( MapItemConfig config  in _mapsConfig.GetComponentsInChildren<MapItemConfig>() ) { if ( config.info.levelId == level ) return config; }
	return ( _mapsConfig.GetComponent<MapItemConfig>() );
}

public override void copyInfo ( LevelStartConditions cond  )
{
}

}
