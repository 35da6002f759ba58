/*
 * Drives a computer opponent's army. GetDecisionPrior picks one action each cycle and stores it in
 * tempDecision, and DoDecision later runs the handler attached to the current decision. Unit
 * actions are considered first: a weighted random draw over the castle's unit slots for unlocks
 * and upgrades, then one for plain builds. When neither gives a unit action, the bot looks for a
 * tower to build or upgrade at its lowest-level upgradable village. The tactics field and the
 * build-repeat fields carry state between cycles, and every build, unlock or upgrade passes the
 * same allow/deny rule built from armyDefaultCanBuild and the units list.
 */
using UnityEngine;

[System.Serializable]
public class ComputerBotArmy : ComputerBot
{
	public int decisionIndex;
	/// <summary>
	/// Decision assembled by the latest GetDecisionPrior call.
	/// </summary>
	public ComputerBotDecision tempDecision;
	bool buildUnitGroupKMaked;
	bool upgradeUnitGroupKMaked;
	bool towersUnitKMaked;	
	public bool waitDecision;
	public float waitTime;
	/// <summary>
	/// Carries over between GetDecisionPrior calls; DoDecision does nothing while it is Wait.
	/// </summary>
	public Tactics tactics = Tactics.Wait;
	[System.Serializable]
	public enum Tactics{
		Wait,
		WaitUpgrade,
		UpgradeUnit,
		UnlockUnit,
		BuildUnit,
		UpgradeTower,
		BuildTower
	}
	[System.Serializable]
	public enum Type{
		Unit,
		Tower
	}
	/// <summary>
	/// Per-slot divisor of selection weights, indexed by a unit's position in
	/// buildingMain.buildingUnits; it is 1 outside skirmish mode, so only relevance shapes the odds
	/// there.
	/// </summary>
	public float[] skirmishCosts = new float[6];
	/// <summary>
	/// Fraction of a cost the bot must already hold in wood before an unlock or upgrade becomes a
	/// candidate.
	/// </summary>
	public float decCostPerc = 0.2f;
	[System.Serializable]
	class ItemSelector{
		public UnitDataBranchItem item;
		public float acc;
		public int upgradeIndex;
		public int uiIndex;
		public int cost;
	}
	[System.Serializable]
	class BuildSelectionResult{
		public UnitDataBranchItem item;
		public bool waitForMoney;
	}
	
	[System.Serializable]
	class UpgradeSelectionResult{
		public UnitDataBranchItem item;
		public int upgradeIndex;
		public bool waitForMoney;
	}
	
	/// <summary>
	/// Opening move: while the bot's own unit total is zero it picks slot 0 and records that slot
	/// index for the later build call; otherwise it returns null and normal selection runs. enemyK
	/// is not read.
	/// </summary>
	UnitDataBranchItem getSatisfyingBuildUnit(float myK, float enemyK)
	{
		if (myK == 0)
		{
			firstBuilt = true;
			UnitDataBranchItem ui = this.buildingMain.buildingUnits[0];
			ui.setUiIndex(0);
			return ui;
		}
		return null;
	}
	int buildAccum = 0;
	bool firstBuilt = false;
	/// <summary>
	/// Counts consecutive GetDecisionPrior calls that began in WaitUpgrade.
	/// </summary>
	public int waitUpgradeTries;
	int lastUnitIndex;
	/// <summary>
	/// Tracks repeats of the same build pick: the count starts at 0 on a new pick and rises on each
	/// repeat, so an item is skipped once it passes 4, from its seventh straight draw on.
	/// </summary>
	public UnitDataBranchItem lastSelectedBuild;
	public int lastSelectedCount;
	/// <summary>
	/// Build pick held until buildUnit succeeds, so later cycles return it without a new draw; it
	/// is cleared early when the enemy castle gauge exceeds 70.
	/// </summary>
	public UnitDataBranchItem buildLock;
	/// <summary>
	/// Outside skirmish mode every slot divisor is 1 and the affordability fraction is 0.2; in
	/// skirmish both are randomised per bot, giving each bot its own slot preferences.
	/// </summary>
	public override void Awake(){
		decCostPerc = (NetworkSolutionView.skirmishMode != true) ? 0.2f : Random.Range(0.1f,0.25f);
		skirmishCosts = new float[6];
		for(int i=0; i < skirmishCosts.Length; i++){
			if(NetworkSolutionView.skirmishMode == true)
				skirmishCosts [i] = Random.Range (1.0f, 3.0f);
			else
				skirmishCosts [i] = 1.0f;
		}
	}
	public override int GetDecisionPrior()
	{
		var decision = new ComputerBotDecision();
		var myK = getMyUnitsK();
		var enemyK = getEnemyUnitsK();
		int upgradeIndex = 0;
		// Starting in WaitUpgrade keeps that state until three such calls in a row; any other
		// starting state resets to Wait and clears the counter.
		if(tactics == Tactics.WaitUpgrade)
		{
			waitUpgradeTries++;
			if(waitUpgradeTries == 3)
			{
				waitUpgradeTries=0;
				tactics = Tactics.Wait;
			}
		}
		else
		{
			waitUpgradeTries=0;
			tactics = Tactics.Wait;
		}
		UnitDataBranchItem unitItem = null;
		// A first-unit pick skips all other selection.
		unitItem = getSatisfyingBuildUnit(myK, enemyK);
		if(unitItem != null)
		{
			tactics = Tactics.BuildUnit;
		}
		else
		{
			// Upgrade and unlock candidates come before builds; a chosen but unaffordable one
			// becomes WaitUpgrade, which leaves the decision without a unit action so the tower
			// search below runs.
			var upgradeRes = getUnitObjectForUpgrade();
			if(upgradeRes.item != null)
			{
				tactics = Tactics.UpgradeUnit;
				unitItem = upgradeRes.item;
				upgradeIndex = upgradeRes.upgradeIndex;
				if(upgradeRes.waitForMoney)
				{
					tactics = Tactics.WaitUpgrade;
				}
			}
			else
			{
				// A WaitUpgrade carried in from the previous call blocks a plain build in this
				// call and drops to Wait.
				if(tactics != Tactics.WaitUpgrade)
				{
					var buildRes = getUnitObjectForBuild();
					if(buildRes.item != null)
					{
						unitItem = buildRes.item;
						tactics = Tactics.BuildUnit;
					}	
					if(buildRes.waitForMoney)
					{
						tactics = Tactics.WaitUpgrade;
					}
				}
				else
				{
					tactics = Tactics.Wait;
				}
			}
		}
		// Build passes itemIndex -1 so TempDecision attaches the build handler; upgrade passes 1,
		// so TempDecision dispatches on upgradeUnitIndex, where -1 means unlock.
		switch(tactics)
		{
		case Tactics.BuildUnit:
			decision.unitBranch = unitItem;
			decision = TempDecision(decision, Type.Unit, null, -1);
			decision.prior = 100;
			break;
		case Tactics.UpgradeUnit:
			decision.unitBranch = unitItem;
			decision.upgradeUnitIndex = upgradeIndex;
			decision = TempDecision(decision, Type.Unit, null, 1);
			decision.prior = 100;
			break;
		}
		if(tactics == Tactics.Wait || tactics == Tactics.WaitUpgrade)
		{
			BuildingPlace buildingPlace = null;
			int turretIndex = 0;
			int villageCount = 0;
				
			// Tower search runs only when no unit action was set.
			collectVillages();
			if(myVillages.Length > 0)
			{
				VillageMain lessLevelVillage = null;
				int lessLevel = 0;
				// Keeps the upgradable village with the lowest level; the first upgradable one
				// always wins because lessLevelVillage starts null, and a maxUpgrade of 0 counts
				// as no cap.
				for (int i=0; i < myVillages.Length; i++)
				{
					// Counts villages of type Village; the tower search below needs at least one.
					if(myVillages[i].type == VillageType.Village)
						villageCount++;
					if(lessLevelVillage == null || myVillages[i].level < lessLevel)
					if(myVillages[i].canUpgrade)
					if(myVillages[i].level < myVillages[i].maxUpgrade || myVillages[i].maxUpgrade == 0)
					{
						lessLevelVillage = myVillages[i];
						lessLevel = lessLevelVillage.level;
					}
				}
				// With no upgradable village, a random one of the bot's villages is used instead.
				if(lessLevelVillage == null)
					lessLevelVillage = myVillages[Random.Range(0, myVillages.Length)];
				if(lessLevelVillage != null)
				if(villageCount != 0)
				{
					var buildingPlaces = lessLevelVillage.buildingPlaces;
					if(buildingPlaces != null)
					if(buildingPlaces.Length > 0)
						
					for(int i=0; i < buildingPlaces.Length; i++)
					{
						buildingPlace = buildingPlaces[i];
						if(buildingPlace.playerIdCanCatch == playerId)
						{
							if(buildingPlace.canBuild(playerId))
							{
								int towerBranch;
								// Tries branches 3, 2 and 1 in turn, stopping at an allowed one
								// with a 59% chance (Random.Range(0,100) returning 41 to 99). If
								// none is taken, the loop ends at 0, which is then checked like
								// any other. Example: 3 is allowed but rolls 20, then 2 is allowed
								// and rolls 75, so branch 2 is chosen.
								for(towerBranch=3; towerBranch > 0; towerBranch--)
								{
									if(canBuild(towerBranch,0, UnitDataBranchType.Tower) && Random.Range(0,100) > 40)
										break;
								}
								if(canBuild(towerBranch,0, UnitDataBranchType.Tower) == false)
									continue;
								turretIndex = towerBranch;
								tactics = Tactics.BuildTower;
								break;
							}
							else
							if(tactics != Tactics.WaitUpgrade)
							{
								if(buildingPlace.turretBuilding != null)
								if(buildingPlace.turretBuilding.turretInfo != null)
								if(buildingPlace.turretBuilding.turretInfo.playerId == playerId)
								{
									var towerItem = GlobalUnitList.getTowerItemData(buildingPlace.turretBuilding.turretInfo.branch,
						                         							buildingPlace.turretBuilding.turretInfo.level).getUpgradeItem();
									if(towerItem != null)
									{
										// Turrets above level 3 are skipped even when a next level
										// exists.
										if(buildingPlace.turretBuilding.turretInfo.level > 3)
											continue;
										var turretInfo = towerItem.getTowerData();
										// Restrictions are checked against the next level's data.
										if(canUpgradeTo(turretInfo))
										{
										  	tactics = Tactics.UpgradeTower;
											break;
										}
									}
								}
							}
						}
					}
				}
				switch(tactics)
				{
				case Tactics.BuildTower:
					// BuildTower passes the chosen branch as itemIndex; UpgradeTower passes the
					// turret itself with branch 0.
					decision = TempDecision(decision, Type.Tower, buildingPlace as Component, turretIndex);
					decision.prior = 100;
					break;
				case Tactics.UpgradeTower:
					decision = TempDecision(decision, Type.Tower, buildingPlace.turretBuilding as Component, 0);
					decision.prior = 100;
					break;
				}
			}
		}
		// The decision is only stored here; the call reports priority 100 in every case.
		tempDecision = decision;
		return 100;
	}
	//------------------------------------------------------------
	int getEnemyOpenedItemsK()
	{
		int countOpenedUnits = 0;
		BuildingMain enemyCastle = this.playerMainEnemy.getBuildingMain();
		for(int i=0; i < enemyCastle.buildingUnits.Length; i++)
		{
			if(Players.isBot(enemyCastle.playerId) ? enemyCastle.buildingUnits[i].isUnitLocked() : enemyCastle.spriteButtons[i].isOpened() == false) // a bot's castle has no buttons
				continue;
			countOpenedUnits += enemyCastle.buildingUnits[i].getUnitData().unitK;
		}
		return countOpenedUnits;
	}
	int getMyOpenedItemsK()
	{
		// Own slots count as open by lock state alone.
		int countOpenedUnits = 0;
		foreach(var item in this.buildingMain.buildingUnits)
		{
			if(item.isUnitLocked() == true)
				continue;
			countOpenedUnits += item.getUnitData().unitK;
		}
		return countOpenedUnits;
	}
	UnitDataBranchItem getCurrentUnitLevel(int index)
	{
		return this.buildingMain.buildingUnits[index];
	}
	
	BuildSelectionResult getUnitObjectForBuild()
	{
		int uiIndex = -1;
		var selectors = new UnityScript.Lang.Array();
		ItemSelector selector = null;
		float acc = 0;
		float linkerCastlePercent = this.playerMainEnemy.linkerCastleIcon.procValue;
		// A high enemy castle gauge drops the held build pick so a fresh draw happens.
		if (linkerCastlePercent > 70f) {
			buildLock = null;
		} 
		
		var result = new BuildSelectionResult ();
		result.waitForMoney = false;
		
		// While a pick is held, it is returned without checks or repeat counting.
		if (buildLock != null) {
			result.item = buildLock;
			return result;
		}
		
		foreach(var item in this.buildingMain.buildingUnits)
		{
			uiIndex++;
			if(item.isMax(this.playerId) == true)
				continue;
			var data = item.getUnitData();
			if(item.isUnitLocked() == true || canBuildUnit(data.branch, data.level) == false)
				continue;
			if(lastSelectedBuild == item && lastSelectedCount > 4)
			{
				continue;
			}
			// Lower relevance gives a higher weight. Example: relevance 2 with divisor 1 gives
			// 0.5, and relevance 4 gives 0.25.
			float weight = (1.0f/(item.unitData.getRelevance() * skirmishCosts[uiIndex]));
			
			selector = new ItemSelector ();
			selector.item = item;
			selector.acc = acc;
			selector.uiIndex = uiIndex;
			selectors.push (selector);
			acc += weight;
		}
		// An empty draw resets the repeat count, so a skipped item is eligible again later.
		if (selectors.length == 0) {
			lastSelectedCount = 0;
		}
			
		if(selectors.length == 0)
			return result;
		// Roulette draw: with weights 0.5, 0.25 and 0.25 the starts are 0, 0.5 and 0.75 and the
		// total is 1. Scanning from the highest start, a roll of 0.6 fails 0.75 and passes 0.5,
		// picking the second item. A roll of exactly 0 picks nothing.
		selectors = selectors.reverse();
		var rnd = Random.Range(0f, acc);
		foreach (ItemSelector candidate in selectors) {
			if(rnd > candidate.acc)
			{
				// Records the slot index that the build and upgrade calls later use to address the
				// castle button.
				candidate.item.setUiIndex(candidate.uiIndex);
				if(lastSelectedBuild == candidate.item)
					lastSelectedCount ++;
				else
					lastSelectedCount = 0;
				lastSelectedBuild = candidate.item;
				buildLock = candidate.item;
				result.item = candidate.item;
				return result;
			}
		}
		return result;
	}
	UpgradeSelectionResult getUnitObjectForUpgrade()
	{
		int uiIndex = -1;
		var selectors = new UnityScript.Lang.Array();
		ItemSelector selector = null;
		float acc = 0;
		float decCost = decCostPerc;
		float linkerCastlePercent = this.playerMainEnemy.linkerCastleIcon.procValue;
		var result = new UpgradeSelectionResult();
		result.upgradeIndex = -1;
		// No unlocks or upgrades while the bot's open unit total already exceeds the enemy's, or
		// when the enemy castle gauge is above 85.
		if(getMyOpenedItemsK() > getEnemyOpenedItemsK() || linkerCastlePercent > 85f)
			return result;
		foreach(var item in this.buildingMain.buildingUnits)
		{
			uiIndex++;
			if(item.isUnitLocked())
			{
				// Example: with a fraction of 0.2 and an unlock cost of 500, at least 100 wood is
				// needed to consider it.
				if(playerMain.resources.wood < decCost * item.getUnlockUnitCost(playerId))
					continue;
				if(checkUnitRestrictions(item) == false)
					continue;
				float weight = (1.0f/(item.unitData.getRelevance() * skirmishCosts[uiIndex]));
				selector = new ItemSelector ();
				selector.item = item;
				selector.upgradeIndex = -1; 
				selector.acc = acc;
				selector.uiIndex = uiIndex;
				selector.cost = item.getUnlockUnitCost(playerId);
				selectors.push (selector);
				acc += weight;
				continue;
			}
			// Called before upgrade.nodes is read, as in both upgradeUnit overloads; its result is
			// not used.
			item.canUpgrade(UnitDataBranchType.Unit, this.playerId);
			int nodeIndex = 0;
			for(nodeIndex = 0; nodeIndex < item.upgrade.nodes.Length; nodeIndex++)
			{
				if(playerMain.resources.wood < decCost * getUpgradeCost(item, nodeIndex))
					continue;
				var node = item.upgrade.nodes[nodeIndex] as UnitDataBranchItem;
				if(checkUnitRestrictions(node) == false)
					continue;
				// Each reachable node is its own candidate, weighted by the node's relevance but
				// by the parent slot's divisor.
				float weight = (1.0f/(node.unitData.getRelevance() * skirmishCosts[uiIndex]));
				
				selector = new ItemSelector ();
				selector.item = item;
				selector.upgradeIndex = nodeIndex; 
				selector.acc = acc;
				selector.uiIndex = uiIndex;
				selector.cost = getUpgradeCost(item, nodeIndex);
				selectors.push (selector);
				acc += weight;
			}
		}
		selectors = selectors.reverse();
		var rnd = Random.Range(0f, acc);
		foreach (ItemSelector candidate in selectors) {
			if(rnd > candidate.acc)
			{
				candidate.item.setUiIndex(candidate.uiIndex);
				result.item = candidate.item;
				result.upgradeIndex = candidate.upgradeIndex;
				// The full skill-adjusted cost decides whether GetDecisionPrior waits for money.
				result.waitForMoney = playerMain.resources.wood < candidate.cost;
				return result;
			}
		}
		return result;
	}
	
	/// <summary>
	/// Handlers are attached as dec.@event by TempDecision; each reads the fields TempDecision
	/// filled.
	/// </summary>
	bool handleBuildUnit(ComputerBotDecision dec)
	{
		return buildUnit (dec.unitBranch);
	}
	
	bool handleUpgradeUnit(ComputerBotDecision dec)
	{
		return upgradeUnit(dec.unitBranch, dec.upgradeUnitIndex);
	}
	bool handleUnlockUnit(ComputerBotDecision dec)
	{
		return unlockUnit(dec.unitBranch);
	}
	
	bool handleBuildTower(ComputerBotDecision dec)
	{
		return buildTower(dec.target, dec.branch);
	}
	
	bool handleUpgradeTower(ComputerBotDecision dec)
	{
		return upgradeTower(dec.target, dec.branch);
	}
	public override bool DoDecision()
	{
		if(tactics == Tactics.Wait)
			return false;
		// The base doDecision result is kept as decisionIndex; only currentDecision is examined
		// afterwards.
		this.decisionIndex = doDecision(this);
		if(this.currentDecision == null)
			return false;
		if(this.currentDecision.canDo())
		if(this.currentDecision.@event != null)
		{
			// Tower and unit handlers are dispatched by decision type; a handler returning false
			// clears currentDecision, yet the call still returns true.
			if(this.currentDecision != null)
			if(this.currentDecision.type == Type.Tower)
				if(this.currentDecision.@event(this.currentDecision) == false)
				{
					this.currentDecision = null;
					
				}
			if(this.currentDecision != null)
			if(this.currentDecision.type == Type.Unit)
				if(this.currentDecision.@event(this.currentDecision) == false)
				{
					this.currentDecision = null;
				}
			this.decisionIndex++;
			return true;
		}
		return false;
	}
	/// <summary>
	/// Attaches a handler and label by type. For units, an itemIndex below zero selects build;
	/// otherwise upgradeUnitIndex selects upgrade (0 or more) or unlock (-1). For towers, the
	/// component's runtime type selects a build at a place or an upgrade of a turret.
	/// </summary>
	public virtual ComputerBotDecision TempDecision(ComputerBotDecision dec, Type type, Component comp, int itemIndex){
		var prior = 0;
		dec.type = type;
		if(type == Type.Unit){
			if(itemIndex < 0){
				dec.@event = this.handleBuildUnit;
				dec.buttonIndex = lastUnitIndex;
				dec.cmd = "Build unit";
			}
			else{
				if(dec.upgradeUnitIndex >= 0)
				{
					dec.@event = this.handleUpgradeUnit;
					dec.buttonIndex = lastUnitIndex;
					dec.cmd = "Upgrade unit";
				}
				else{
					dec.@event = this.handleUnlockUnit;
					dec.buttonIndex = lastUnitIndex;
					dec.cmd = "Unlock unit";
				}
			}
		}
		if(type == Type.Tower){
			BuildingPlace buildingPlace = comp as BuildingPlace;
			if(buildingPlace != null)
			{
				prior = CalcPrior(itemIndex, 0, 3);
				dec.target = comp;
				dec.branch = itemIndex;
				dec.@event = this.handleBuildTower;
				dec.cmd = "Build tower";
			}
			else
			{
				TurretBuilding turretBuilding = comp as TurretBuilding;
				if(turretBuilding != null)
				{
					dec.target = comp;
					dec.branch = itemIndex;
					dec.@event = this.handleUpgradeTower;
					// Cost is the wood price of the turret's next level.
					dec.cost = GlobalUnitList.getTowerItemData(turretBuilding.turretInfo.branch,
		                                                      turretBuilding.turretInfo.level
		                                                      ).getUpgradeItem().getUpgradeCost(UnitDataBranchType.Tower, true).wood;
					dec.cmd = "Upgrade tower";
					if(prior > 60)
						prior = 60;
				}
			}
		}
		return dec;
	}
	/// <summary>
	/// armyDefaultCanBuild is the default answer, and any Unit entry in units that
	/// GlobalUnitList.checkDown matches flips it. The list therefore allows when the default is
	/// false and denies when it is true; a null list gives the default.
	/// </summary>
	bool canBuildUnit(int branch, int level)
	{
		if(this.units == null)
		return this.armyDefaultCanBuild;
		
		foreach(var unit in this.units)
		{
			if(unit.type != UnitDataBranchType.Unit)
				continue;
			if(GlobalUnitList.checkDown(this.armyDefaultCanBuild, unit, branch , level, UnitDataBranchType.Unit) == true)
			{
				return !this.armyDefaultCanBuild;
			}
		}
		
		return this.armyDefaultCanBuild;
	}
	/// <summary>
	/// Same flip rule as canBuildUnit, with branch and level read from the item's unit data.
	/// </summary>
	bool checkUnitRestrictions(UnitDataBranchItem item)
	{
		if(this.units == null)
			return this.armyDefaultCanBuild;
		
		var unit = item.getUnitData();
		int branch = unit.branch;
		int level = unit.level;
		foreach(var u in this.units)
		{
			if(u.type != UnitDataBranchType.Unit)
				continue;
			if(GlobalUnitList.checkDown(this.armyDefaultCanBuild, u, branch , level, UnitDataBranchType.Unit))
				return !this.armyDefaultCanBuild;
		}
		return this.armyDefaultCanBuild;
	}
	bool buyUnit(int branch, int level)
	{
		// Succeeds only if restrictions allow, a castle exists, the unit is in its list and
		// addUnitList reports success.
		return this.canBuildUnit(branch, level) == true ? this.buildingMain != null && this.buildingMain.isUnitInList(branch, level) && this.buildingMain.addUnitList (branch, level) : false;
	}
	/// <summary>
	/// Addresses the castle slot through the index that setUiIndex stored during selection, and
	/// pays the wood from the upgrade table rather than getUpgradeCost; it reports true even
	/// without a castle.
	/// </summary>
	bool upgradeUnit(UnitDataBranchItem item, int index)
	{
		item.canUpgrade(UnitDataBranchType.Unit, this.playerId);
		var unit = item.upgrade.nodes[index] as UnitDataBranchItem;
		if(this.buildingMain != null)
			this.buildingMain.upgradeUnitDo(item.getUiIndex(), item.upgrade.cost[index].wood, unit);
		return true;
	}
	int getBuildCost(StorageUnit st)
	{
		// Zero when no unit exists for the branch and level.
		var unit = GlobalUnitList.getUnit(st.branch, st.level);
		return unit == null ? 0 : unit.cost.wood;
	}
	int getBuildCost(UnitDataBranchItem item)
	{
		var unit = item.getUnitData();
		// Skill-adjusted through units.cost; zero without unit data.
		return unit == null ? 0 : Skills.getValue(this.playerId, "units.cost", unit.cost.wood);
	}
	BuildingUnit getBuildUnitData(UnitDataBranchItem st)
	{
		return st.getUnitData();
	}
	int getUpgradeCost(UnitDataBranchItem unitBranch, int upgradeUnitIndex)
	{
		return Skills.getValue(this.playerId, "units.upgrade.cost", unitBranch.upgrade.cost[upgradeUnitIndex].wood);	
	}
	bool upgradeUnit(object st, ComputerBotDecision dec)
	{
		// Slot comes from dec.buttonIndex, and restrictions are checked on the next item, not the
		// current one.
		dec.unitBranch.canUpgrade(UnitDataBranchType.Unit, this.playerId);
		var currentItem = dec.unitBranch;
		var nextItem = currentItem.upgrade.nodes[dec.upgradeUnitIndex] as UnitDataBranchItem;
		
		
		var unit = nextItem.getUnitData();
		int branch = unit.branch;
		int level = unit.level;
		if(canBuild (branch, level, UnitDataBranchType.Unit) == false)
			return false;
		if(this.buildingMain)
			this.buildingMain.upgradeUnitDo(dec.buttonIndex, currentItem.upgrade.cost[dec.upgradeUnitIndex].wood, nextItem);
		return true;
	}
	
	/// <summary>
	/// st is not read; the slot comes from dec.buttonIndex.
	/// </summary>
	bool unlockUnit(StorageUnit st, ComputerBotDecision dec)
	{
		if(this.buildingMain)
		{
			UnitDataBranchItem item = this.buildingMain.buildingUnits[dec.buttonIndex];
			if(item != null)
			{
				if(this.playerMain.resources.wood >= item.getUnlockUnitCost(playerId))
				{
					this.buildingMain.openUnit (item.getUnlockUnitCost(playerId));
					item.unlockUnit();
	                return true;
				}
			}	
		}
		
		return false;	
	}
	
	bool unlockUnit(UnitDataBranchItem item)
	{
		// Opens only a locked item the bot can afford; openUnit receives the cost before the item
		// is marked unlocked.
		if(this.buildingMain && item.isUnitLocked() == true)
		if(this.playerMain.resources.wood >= item.getUnlockUnitCost(playerId))
		{
			this.buildingMain.openUnit (item.getUnlockUnitCost(playerId));
			item.unlockUnit();
			return true;
		}	
		return false;	
	}
	
	bool unitUnlocked(int index)
	{
		if(this.buildingMain){
			UnitDataBranchItem item = this.buildingMain.buildingUnits[index];
			if(item != null){
				if(item.isUnitLocked() == false)
				{
					return true;
				}
			}	
		}
		
		return false;
	}
	/// <summary>
	/// Clearing buildLock on success lets the next build draw choose freely; with no castle, the
	/// build is still reported as done.
	/// </summary>
	bool buildUnit(UnitDataBranchItem unitBranch)
	{
		var unit = unitBranch.getUnitData();
		if(canBuild (unit.branch, unit.level, UnitDataBranchType.Unit) == false)
			return false;
		if(this.buildingMain != null)
			if(this.buildingMain.isUnitInList(unit.branch, unit.level))
				this.buildingMain.addUnitList (unit.branch, unit.level);
			else
				return false;
		buildLock = null;
		return true;
	}
	bool buildTower(Component buildingPlace, int branch)
	{	
		BuildingPlace place = buildingPlace as BuildingPlace;
		// The place's view id is recorded on playerMain before any check, so it is set even when
		// the build is refused; the price is skill-adjusted through towers.cost.
		this.playerMain.turretBuildingObjectViewID = place.NSView.getViewID();
		
		if(canBuild (branch,0, UnitDataBranchType.Tower) == false)
			return false;
		if(place.canBuild(playerId) == false)
			return false;
		var tower = GlobalUnitList.getTower(branch,0);
		var cost = tower.cost;
		if(this.playerMain.resources.canSpent(Skills.getValue(this.playerId, "towers.cost", cost)) == false)
			return false;
		this.playerMain.chooseTurret (branch, 0);
		return true;
	}
	
	bool upgradeTower(Component turretBuilding, int branch)
	{
		TurretBuilding turret = turretBuilding as TurretBuilding;
		
		if(turret == null)
			return false;

		// playerMain's turret fields are filled before the restriction check; the upgrade then
		// runs as a coroutine on this component with the next-level item.
		this.playerMain.turretObject = turret.turretInfo.buildingMain;
		this.playerMain.turretBuildingObjectViewID = turret.turretInfo.place.NSView.getViewID();
		
		UnitDataBranchItem towerItem = null;
		
		towerItem = GlobalUnitList.getTowerItemData(turret.turretInfo.branch,
		                                               turret.turretInfo.level);
		this.playerMain.turretCurrentObject = towerItem;
		this.playerMain.turretCurrentInfo = turret.turretInfo;
		towerItem = towerItem.getUpgradeItem();
		if(canUpgradeTo (turret.turretInfo)== false)
			return false;
		this.StartCoroutine(this.playerMain.upgradeTower(towerItem));
		return true;
	}
	
	/// <summary>
	/// Same flip rule over Unit entries, matching a StorageUnit.
	/// </summary>
	bool canUpgradeTo(StorageUnit unit)
	{
		if(this.units == null)
		return this.armyDefaultCanBuild;
		
		foreach(var u in this.units)
		{
			if(u.type != UnitDataBranchType.Unit)
				continue;
			if(GlobalUnitList.checkDown(this.armyDefaultCanBuild, u, unit, UnitDataBranchType.Unit))
			{
				return !this.armyDefaultCanBuild;
			}
		}
		
		return this.armyDefaultCanBuild;
	}
	/// <summary>
	/// Same flip rule over Unit entries, matching a StorageUnit.
	/// </summary>
	bool canBuild(StorageUnit unit)
	{
		if(this.units == null)
			return this.armyDefaultCanBuild;
		
		foreach(var u in this.units)
		{
			if(u.type != UnitDataBranchType.Unit)
				continue;
			if(GlobalUnitList.checkDown(this.armyDefaultCanBuild, u, unit, UnitDataBranchType.Unit))
			{
				return !this.armyDefaultCanBuild;
			}
		}
		
		return this.armyDefaultCanBuild;
	}
	/// <summary>
	/// Tower variant: only Tower entries are consulted, matched by the turret's branch and level.
	/// </summary>
	bool canUpgradeTo(TurretInfo unit)
	{
		if(this.units == null)
			return this.armyDefaultCanBuild;
		foreach(var u in this.units)
		{
			if(u.type != UnitDataBranchType.Tower)
				continue;
			if(GlobalUnitList.checkDown(this.armyDefaultCanBuild, u, unit.branch, unit.level, UnitDataBranchType.Tower))
			{
				return !this.armyDefaultCanBuild;
			}
		}
		
		return this.armyDefaultCanBuild;
	}
	
	
	/// <summary>
	/// General form: only entries of the given type are consulted.
	/// </summary>
	bool canBuild(int branch, int level, UnitDataBranchType type)
	{
		if(this.units == null)
			return this.armyDefaultCanBuild;
		
		foreach(var unit in this.units)
		{
			if(unit.type != type)
				continue;
			if(GlobalUnitList.checkDown(this.armyDefaultCanBuild, unit, branch , level, type))
			{
				return !this.armyDefaultCanBuild;
			}
		}
		
		return this.armyDefaultCanBuild;
	}
}
