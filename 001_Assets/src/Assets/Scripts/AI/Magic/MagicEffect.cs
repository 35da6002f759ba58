/*
 * Holds one magic effect's settings and applies them to a single unit over time. setProperties
 * copies a template, and start binds the unit and sets the step and end times. The owner must keep
 * calling update, which ticks non-Slow effects every stepTime and calls end once time has run out.
 * Slow is applied once in start and removed in end.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class MagicEffect {
	public string uniqueId;
	public int branch;
	public int level;
	public int iconIndex;
	public PlayerResources cost;
	public PlayerResources upgradeCost;
	public float timeToReload;
	public float range;
	public int count;
	public MagicEffectType magicType;
	public float value;
	public float time;
	public float stepTime;
	bool isEnemyTerritory;
	bool started;
	float startedTime;
	float nextTime;
	float endTime;
	UnitMain unitMain;
	public int prefabBranchIndex;
	public int prefabUnitIndex;

	public MagicEffect (MagicEffect magicEffect, bool isEnemyTerritory) {
		// A null template leaves every field at its default.
		if (magicEffect == null) return;
		setProperties(magicEffect, isEnemyTerritory);
	}

	public virtual string getUniqueId () {
		return uniqueId;
	}

	public virtual string icon () {
		// String concatenation: iconIndex 3 gives "magic3".
		return RuntimeServices.op_Addition(RuntimeServices.op_Addition("magic", iconIndex), string.Empty);
	}

	public virtual string prefabPath {
		get {
			// Branch 2 with unit 5 gives "Prefabs/Magic/Branch2/Magic5".
			return RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Prefabs/Magic/Branch", prefabBranchIndex), "/Magic"), prefabUnitIndex);
		}
	}

	/// <summary>
	/// iconIndex, timeToReload and the prefab indices are not copied.
	/// </summary>
	public virtual void setProperties (MagicEffect magicEffect, bool isEnemyTerritory) {
		uniqueId = magicEffect.uniqueId;
		branch = magicEffect.branch;
		level = magicEffect.level;
		cost = magicEffect.cost;
		upgradeCost = magicEffect.upgradeCost;
		range = magicEffect.range;
		count = magicEffect.count;
		magicType = magicEffect.magicType;
		this.isEnemyTerritory = isEnemyTerritory;
		value = magicEffect.value;
		time = magicEffect.time;
		stepTime = magicEffect.stepTime;
	}

	float getValue () {
		// Halved on enemy territory, so a value of 0.4 becomes 0.2.
		return !isEnemyTerritory ? value : value / 2;
	}

	public virtual void start (UnitMain unitMain) {
		this.unitMain = unitMain;

		if (this.unitMain) {
			started = true;
			startedTime = Time.time;
			nextTime = Time.time + stepTime;
			endTime = Time.time + time;
			if (magicType == MagicEffectType.Slow) this.unitMain.slow(getValue());
		}
	}

	public virtual void update () {
		if (started == false) return;

		if (magicType != MagicEffectType.Slow && Time.time > nextTime) {
			applyMagic();
			nextTime = Time.time + stepTime;
		}

		if (Time.time > endTime) {
			end();
			return;
		}
	}

	public virtual void end () {
		// Because of the started guard, a second call does nothing and stopSlow is not repeated.
		if (started == false) return;
		if (magicType == MagicEffectType.Slow) unitMain.stopSlow();
		started = false;
	}

	void applyMagic () {}
}
