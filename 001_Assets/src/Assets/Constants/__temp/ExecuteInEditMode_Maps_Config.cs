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
	MapItem item = Maps.getMapInfo( level ) as MapItem;
	item.publish();
}

public static MapItemConfig getMapInfo ( int level  )
{
	foreach( MapItemConfig _i  in _mapsConfig.GetComponentsInChildren<MapItemConfig>() ) { if ( _i.info.levelId == level ) return _i; }
	return ( _mapsConfig.GetComponent<MapItemConfig>() as MapItemConfig );
}

public override void copyInfo ( LevelStartConditions cond  )
{
}

}
