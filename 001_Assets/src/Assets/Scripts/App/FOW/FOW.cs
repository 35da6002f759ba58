using System;
using UnityEngine;

[Serializable]
public class FOW : MonoBehaviourExt {
	[NonSerialized] public static bool isEnabled;
	public bool _isEnabled;

	public FOW () {}

	public override void Start () {
		isEnabled = _isEnabled;
	}

	public override LayerMask enemyLayerMask () {
		return Players.getEnemiesLayerMask(App.playerId);
	}

	public override LayerMask alliesLayerMask () {
		return Players.getUnitLayerMask(App.playerId);
	}
}
