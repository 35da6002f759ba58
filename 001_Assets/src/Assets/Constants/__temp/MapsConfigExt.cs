using UnityEngine;

// Base of MapsConfig (the maps holder of the config scene): lets code that doesn't know MapsConfig publish a map.
[System.Serializable]
public abstract class MapsConfigExt  : MonoBehaviourExt {

[System.NonSerialized]
private static MapsConfigExt _mapsConfigExt;

public override void Awake (  )
{
	_mapsConfigExt = this;
}

public static void getAndPublishMap ( int level  )
{
	_mapsConfigExt._getAndPublishMap( level );
}

public abstract void _getAndPublishMap ( int level  );

public abstract void copyInfo ( LevelStartConditions cond  );

}
