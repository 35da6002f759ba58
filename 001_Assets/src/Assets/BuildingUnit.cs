/*
 * Holds a unit's configuration as nested serializable blocks for attack, special items, health,
 * damage and movement, gathered in BuildingUnit. The BuildingUnit copy constructor rebuilds the
 * attack, health, damage and movement blocks as new objects with copied values. Other values come
 * from the unit's fields: a combat score, a wood-per-strength relevance, the resource paths for
 * its prefabs and its icon name.
 */
using System.Linq;
using UnityEngine;

[System.Serializable]
public class BuildingUnitAttack {
	public float speed = 3;
	public float sightRange;
	public float minRange;
	public float maxRange;
}

[System.Serializable]
public class BuildingUnitSpecial {
	public enum UnitFilter {
		None, Branch, BranchAndLevel
	}
	
	public enum Type {
		Block,
		Hit,
		Healing,
		HealingFriends,
		Teleport,
		CreateUnit,
		Capture,
		BlockCapture,
		Rage,
		Resources,
		Freeze,
		AuraSpeed,
		AuraDamage,
		AuraShield
	}

	public enum HitType {
		OnKill,
		OnHit
	}
	
	public enum ValueType {
		AsDefined, Percent
	}

	public bool specialEffectBlock;
	public SpecialItemConfig[] list;
	public SpecialItemConfig[] canBuyList;

	/// <summary>
	/// The list arrays are taken as they are, so this copy and the source refer to the same array
	/// instances. A null source throws.
	/// </summary>
	public BuildingUnitSpecial(BuildingUnitSpecial @params) {
		specialEffectBlock = @params.specialEffectBlock;
		list = @params.list;
		canBuyList = @params.canBuyList;
	}
}

[System.Serializable]
public class BuildingUnitHealth {
	public int regenerateCount;
	public float regenerateTime;
	public float lifes;
	public float shield;

	public virtual void hit(float damage) {
		if(shield > 0) {
			// The part of the damage taken by the shield is removed before life is reduced. lifes
			// is not clamped, so it can go below zero.
			float resistShield = Math.pc(damage, shield);
			damage -= resistShield;
		}
		
		lifes -= damage;
	}
}

[System.Serializable]
public class BuildingUnitDamage {
	public float countInSecond = 1;
	public float from;
	public float to;
}

[System.Serializable]
public class BuildingUnitMovement {
	public float angularSpeed = 360;
	public float acceleration = 15;
	public float speedFrom;
	public float speedTo;
}

[System.Serializable]
public class BuildingUnit {
	public string uniqueId;
	public int branch;
	public int level;
	
	[HideInInspector]
	 private StorageUnit branchLevelInit;

	public int unitKDanger = 0;
	public int iconIndex;
	
	[HideInInspector]
	public int unitsInGroup = 1;
	[HideInInspector]
	public Vector3 offset = Vector3.zero;
	[HideInInspector]
	public int roadId;

	public int prefabBranchIndex;
	public int prefabUnitIndex;
	public int prefabDieBranchIndex = 0;
	public int prefabDieUnitIndex = 0;
	public int castleCount = 1;
	
	public float productionSpeed;
	public PlayerResources cost;
	public PlayerResources upgradeCost;
	public PlayerResources dieCost;

	public BuildingUnitAttack attack;
	public BuildingUnitSpecial special;
	public BuildingUnitHealth health;
	public BuildingUnitDamage damage;
	public BuildingUnitMovement movement;
	public bool envNeutral;

	/// <summary>
	/// If either argument is null, the constructor returns at once and leaves attack and damage
	/// null. Otherwise it copies only their values into new objects.
	/// </summary>
	public BuildingUnit(BuildingUnitAttack attack, BuildingUnitDamage damage) {
		if(attack == null) return;
		if(damage == null) return;
		
	   this.attack = new BuildingUnitAttack();
	   this.attack.sightRange = attack.sightRange;
	   this.attack.speed = attack.speed;
	   this.attack.minRange = attack.minRange;
	   this.attack.maxRange = attack.maxRange;

	   this.damage = new BuildingUnitDamage();
	   this.damage.from = damage.from;
	   this.damage.to = damage.to;
	   this.damage.countInSecond = damage.countInSecond;
	}
	
	//PARAMS
	public BuildingUnit(BuildingUnit @params) {
		// With a null source or an empty uniqueId, every field keeps its default and the nested
		// blocks stay null. Otherwise the source's special, attack, health, damage and movement
		// must all be non-null, or the copying below throws.
		if(@params == null) return;
		if(string.IsNullOrEmpty(@params.uniqueId)) return;
		
		unitKDanger = @params.unitKDanger;
		
		uniqueId = @params.uniqueId;
		branch = @params.branch;
		level = @params.level;
		
		prefabBranchIndex = @params.prefabBranchIndex;
		prefabUnitIndex = @params.prefabUnitIndex;

		productionSpeed = @params.productionSpeed;

		offset = @params.offset;
		roadId = @params.roadId;
		
		iconIndex = @params.iconIndex;
		
		castleCount = @params.castleCount;
		
		prefabDieBranchIndex = @params.prefabDieBranchIndex;
		prefabDieUnitIndex = @params.prefabDieUnitIndex;
		
		// The cost values are assigned directly, not rebuilt like the stat blocks below.
		cost = @params.cost;
		dieCost = @params.dieCost;
		upgradeCost = @params.upgradeCost;

		special = new BuildingUnitSpecial(@params.special);

		attack = new BuildingUnitAttack();
		attack.sightRange = @params.attack.sightRange;
		attack.minRange = @params.attack.minRange;
		attack.speed = @params.attack.speed;
		attack.maxRange = @params.attack.maxRange;
		
		health = new BuildingUnitHealth();
		health.lifes = @params.health.lifes;
		health.shield = @params.health.shield;
		health.regenerateCount = @params.health.regenerateCount;
		health.regenerateTime = @params.health.regenerateTime;
		
		damage = new BuildingUnitDamage();
		damage.from = @params.damage.from;
		damage.to = @params.damage.to;
		damage.countInSecond = @params.damage.countInSecond;
		
		movement = new BuildingUnitMovement();
		movement.speedFrom = @params.movement.speedFrom;
		movement.speedTo = @params.movement.speedTo;
		movement.angularSpeed = @params.movement.angularSpeed;
		movement.acceleration = @params.movement.acceleration;
		
		envNeutral = @params.envNeutral;
	}
	
	/// <summary>
	/// Created on first read and then cached, so later changes to branch or level are not reflected
	/// in it.
	/// </summary>
	public virtual StorageUnit branchLevel {
		get {
			if(branchLevelInit == null)
				branchLevelInit = new StorageUnit(branch, level, UnitDataBranchType.Unit);
			return branchLevelInit;
		}
	}
	
	/// <summary>
	/// Each addition truncates to int. Example: lifes 100, from 10, countInSecond 2, maxRange 5.5
	/// and unitKDanger 3 give 100, then 120, then 125, then 128.
	/// </summary>
	public virtual int unitK {
		get {
			int K = 0;
			K = (int)(K + health.lifes);
			K = (int)(K + damage.from * damage.countInSecond);
			K = (int)(K + attack.maxRange);
			K += unitKDanger;
			return K;
		}
	}
	
	public override string ToString() {
		return getUniqueId();
	}
	
	public virtual string getUniqueId() {
		return uniqueId;
	}

	public virtual string icon() {
		return icon(1);
	}

	public virtual string icon(int playerId) {
		return "unit" + iconIndex;
	}

	/// <summary>
	/// Example: branch index 2 and unit index 3 give "Prefabs/Units/Branch2/Unit3".
	/// </summary>
	public virtual string prefabPath {
		get {
			return "Prefabs/Units/Branch" + prefabBranchIndex + "/Unit" + prefabUnitIndex;
		}
	}

	/// <summary>
	/// With the default indices this is "Prefabs/Units/UnitsDie/DieBranch.0.0".
	/// </summary>
	public virtual string diePrefabPath {
		get {
			return "Prefabs/Units/UnitsDie/DieBranch." + prefabDieBranchIndex + "." + prefabDieUnitIndex;
		}
	}

	public virtual void addSpecial(SpecialItemConfig item) {
		special.list = MEArray.AddItemToArray(special.list, item);
	}

	/// <summary>
	/// Unlike unitK, range multiplies the damage here. Example: lifes 100, from 10, countInSecond
	/// 2, maxRange 5 and danger 0 give K = 200, so a wood cost of 50 returns 0.25. When K &lt;= 0
	/// the method returns float.MaxValue instead of dividing.
	/// </summary>
	public virtual float getRelevance() {
		float K;
		K = health.lifes + (damage.from * damage.countInSecond * attack.maxRange) + unitKDanger;
		return K <= 0 ? float.MaxValue : cost.wood / K;
	}
}
