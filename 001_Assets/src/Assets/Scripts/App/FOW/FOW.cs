/*
 * Copies the inspector flag into static isEnabled at Start and gives layer masks for the local
 * player's enemies and allies.
 */
using System;
using UnityEngine;

[Serializable]
public class FOW : MonoBehaviourExt {
	[NonSerialized] public static bool isEnabled;
	public bool _isEnabled;

	public FOW () {}

	/// <summary>
	/// Until this runs, static isEnabled stays false.
	/// </summary>
	public override void Start () {
		isEnabled = _isEnabled;
	}

	public virtual LayerMask enemyLayerMask () {
		return Players.getEnemiesLayerMask(App.playerId);
	}

	public virtual LayerMask alliesLayerMask () {
		return Players.getUnitLayerMask(App.playerId);
	}
}
