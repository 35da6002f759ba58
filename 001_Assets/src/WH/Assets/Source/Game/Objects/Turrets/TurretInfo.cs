/// <summary>
/// Describes one turret level: its costs, timings, combat stats and placement. From these it
/// derives prefab and icon names, the repair cost and the health percentage. The constructor copies
/// another instance field by field and adds that level's wood price to a passed-in total.
/// </summary>
[System.Serializable]
public class TurretInfo
{
	public string uniqueId;

	public int branch;

	public int level;

	public int iconIndex;

	public int prefabBranchIndex;

	public int prefabUnitIndex;

	public PlayerResources cost;

	public PlayerResources upgradeCost;

	public PlayerResources dieCost;

	public float buildingTime;

	public float destroyTime;

	public BuildingUnitHealth health;

	public BuildingUnitAttack attack;

	public BuildingUnitDamage damage;

	[UnityEngine.HideInInspector()]
	public int playerId;

	[UnityEngine.HideInInspector()]
	public UnityEngine.Vector3 objectPosition;

	[UnityEngine.HideInInspector()]
	public UnityEngine.Quaternion objectRotation;

	public BuildingMain buildingMain;

	public VillageMain villageMain;

	public BuildingPlace place;

	[UnityEngine.HideInInspector()]
	public int fullCost;

	public TurretInfo(TurretInfo turretInfo, int fullCost) : base()
	{
		this.destroyTime = 3f;
		// A null source leaves every field at its default except destroyTime, which stays 3.
		if (turretInfo == null)
		{
			return;
		}
		if (Players._players.test)
		{
			this.fullCost = 100;
		}
		else
		{
			// The level's wood price is upgradeCost.wood when present and nonzero, else cost.wood.
			// For example, fullCost 200 with upgrade wood 0 and cost wood 150 gives 350. Test mode
			// fixes the total at 100.
			this.fullCost = fullCost + ((Boo.Lang.Runtime.RuntimeServices.EqualityOperator(turretInfo.upgradeCost, null) || turretInfo.upgradeCost.wood == 0) ? turretInfo.cost.wood : turretInfo.upgradeCost.wood);
		}
		this.uniqueId = turretInfo.uniqueId;
		this.branch = turretInfo.branch;
		this.level = turretInfo.level;
		this.prefabBranchIndex = turretInfo.prefabBranchIndex;
		this.prefabUnitIndex = turretInfo.prefabUnitIndex;
		this.cost = turretInfo.cost;
		this.iconIndex = turretInfo.iconIndex;
		this.upgradeCost = turretInfo.upgradeCost;
		this.dieCost = turretInfo.dieCost;
		this.buildingTime = turretInfo.buildingTime;
		this.destroyTime = turretInfo.destroyTime;
		this.playerId = turretInfo.playerId;
		this.objectPosition = turretInfo.objectPosition;
		this.objectRotation = turretInfo.objectRotation;
		this.buildingMain = turretInfo.buildingMain;
		this.villageMain = turretInfo.villageMain;
		this.place = turretInfo.place;
		this.attack = turretInfo.attack;
		this.damage = turretInfo.damage;
		this.health = turretInfo.health;
	}

	public virtual string prefabPath
	{
		get
		{
			// For example, branch index 2 and unit index 3 give
			// "Prefabs/Buildings/Turrets/Branch2/Turret3".
			return Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("Prefabs/Buildings/Turrets/Branch", this.prefabBranchIndex), "/Turret"), this.prefabUnitIndex);
		}
	}

	public virtual string getUniqueId()
	{
		return this.uniqueId;
	}

	public virtual string icon()
	{
		return this.icon(1);
	}

	public virtual string icon(int playerId)
	{
		// For example, iconIndex 4 gives "tower4" whichever player id is passed.
		return Boo.Lang.Runtime.RuntimeServices.op_Addition("tower", this.iconIndex);
	}

	public virtual int getFullCost()
	{
		return this.fullCost;
	}

	public virtual int getRepairCost()
	{
		int returnVal;
		float missingLifes;
		int woodCost;
		if (!this.buildingMain)
		{
			returnVal = 0;
		}
		else
		{
			// Charges the missing share of the level's wood price, rounded up. At 75% health with
			// a price of 150, 25% of 150 is 37.5, charged as 38. Without a building the cost is 0.
			missingLifes = 100f - this.getLifesProc();
			woodCost = this.upgradeCost.wood != 0 ? this.upgradeCost.wood : this.cost.wood;
			returnVal = UnityEngine.Mathf.CeilToInt(woodCost * missingLifes / 100f);
		}
		return returnVal;
	}

	public virtual float getLifesProc()
	{
		if (!this.buildingMain)
		{
			return 100f;
		}
		// Health as a percentage of the building's maximum. With no building the turret counts as
		// undamaged at 100.
		return 100f * this.buildingMain.lifes / this.buildingMain.lifesMax;
	}
}
