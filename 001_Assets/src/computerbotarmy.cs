using UnityEngine;

[System.Serializable]
public class ComputerBotArmy : ComputerBot
{
	public int decisionIndex;
	public ComputerBotDecision tempDecision;
	bool buildUnitGroupKMaked;
	bool upgradeUnitGroupKMaked;
	bool towersUnitKMaked;	
	public bool waitDecision;
	public float waitTime;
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
	public float[] skirmishCosts = new float[6];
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
	public int waitUpgradeTries;
	int lastUnitIndex;
	public UnitDataBranchItem lastSelectedBuild;
	public int lastSelectedCount;
	public UnitDataBranchItem buildLock;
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
		bool cansBuy = true;
		var actionsTest = this;
		var b = this;
		var dec1 = new ComputerBotDecision();
		var getKs = b.getMyUnitsK();
		var getEks = b.getEnemyUnitsK();
		int upgradeIndex = 0;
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
		UnitDataBranchItem unitIndex = null;
		unitIndex = actionsTest.getSatisfyingBuildUnit(getKs, getEks);
		if(unitIndex != null)
		{
			tactics = Tactics.BuildUnit;
		}
		else
		{
			var upgradeRes = actionsTest.getUnitObjectForUpgrade();
			if(upgradeRes.item != null)
			{
				tactics = Tactics.UpgradeUnit;
				unitIndex = upgradeRes.item;
				upgradeIndex = upgradeRes.upgradeIndex;
				if(upgradeRes.waitForMoney)
				{
					tactics = Tactics.WaitUpgrade;
				}
			}
			else
			{
				if(tactics != Tactics.WaitUpgrade)
				{
					var buildRes = actionsTest.getUnitObjectForBuild();
					if(buildRes.item != null)
					{
						unitIndex = buildRes.item;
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
		switch(tactics)
		{
		case Tactics.BuildUnit:
			dec1.unitBranch = unitIndex;
			dec1 = TempDecision(dec1, Type.Unit, null, -1);
			dec1.prior = 100;
			break;
		case Tactics.UpgradeUnit:
			dec1.unitBranch = unitIndex;
			dec1.upgradeUnitIndex = upgradeIndex;
			dec1 = TempDecision(dec1, Type.Unit, null, 1);
			dec1.prior = 100;
			break;
		}
		if(tactics == Tactics.Wait || tactics == Tactics.WaitUpgrade)
		{
			BuildingPlace buindingPlace = null;
			int turretIndex = 0;
			int villageCount = 0;
				
			b.collectVillages();
			if(actionsTest.myVillages.Length > 0)
			{
				VillageMain lessLevelVillage = null;
				int lessLevel = 0;
				for (int i=0; i < actionsTest.myVillages.Length; i++)
				{
					if(actionsTest.myVillages[i].type == VillageType.Village)
						villageCount++;
					if(lessLevelVillage == null || actionsTest.myVillages[i].level < lessLevel)
					if(actionsTest.myVillages[i].canUpgrade == cansBuy)
					if(actionsTest.myVillages[i].level < actionsTest.myVillages[i].maxUpgrade || actionsTest.myVillages[i].maxUpgrade == 0)
					{
						lessLevelVillage = actionsTest.myVillages[i];
						lessLevel = lessLevelVillage.level;
					}
				}
				if(lessLevelVillage == null)
					lessLevelVillage = actionsTest.myVillages[Random.Range(0, actionsTest.myVillages.Length)];
				if(lessLevelVillage != null)
				if(villageCount != 0)
				{
					var buildingPlaces = lessLevelVillage.buildingPlaces;
					if(buildingPlaces != null)
					if(buildingPlaces.Length > 0)
						
					for(int i=0; i < buildingPlaces.Length; i++)
					{
						buindingPlace = buildingPlaces[i];
						if(buindingPlace.playerIdCanCatch == actionsTest.playerId)
						{
							if(buindingPlace.canBuild(actionsTest.playerId) == cansBuy)
							{
								int t;
								for(t=3; t > 0; t--)
								{
									if(actionsTest.canBuild(t,0, UnitDataBranchType.Tower) == cansBuy && Random.Range(0,100) > 40)
										break;
								}
								if(actionsTest.canBuild(t,0, UnitDataBranchType.Tower) == false)
									continue;
								turretIndex = t;
								tactics = Tactics.BuildTower;
								break;
							}
							else
							if(tactics != Tactics.WaitUpgrade)
							{
								if(buindingPlace.turretBuilding != null)
								if(buindingPlace.turretBuilding.turretInfo != null)
								if(buindingPlace.turretBuilding.turretInfo.playerId == actionsTest.playerId)
								{
									var towerItem = GlobalUnitList.getTowerItemData(buindingPlace.turretBuilding.turretInfo.branch,
						                         							buindingPlace.turretBuilding.turretInfo.level).getUpgradeItem();
									if(towerItem != null)
									{
										if(buindingPlace.turretBuilding.turretInfo.level > 3)
											continue;
										var turretInfo = towerItem.getTowerData();
										if(actionsTest.canUpgradeTo(turretInfo) == cansBuy)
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
					dec1 = TempDecision(dec1, Type.Tower, buindingPlace as Component, turretIndex);
					dec1.prior = 100;
					break;
				case Tactics.UpgradeTower:
					dec1 = TempDecision(dec1, Type.Tower, buindingPlace.turretBuilding as Component, 0);
					dec1.prior = 100;
					break;
				}
			}
		}
		actionsTest.tempDecision = dec1;
		return 100;
	}
	//------------------------------------------------------------
	int getEnemyOpenedItemsK()
	{
		int countOpenedUnits = 0;
		BuildingMain bm = this.playerMainEnemy.getBuildingMain();
		for(int i=0; i < bm.buildingUnits.Length; i++)
		{
			if(Players.isBot(bm.playerId) ? bm.buildingUnits[i].isUnitLocked() : bm.spriteButtons[i].isOpened() == false) // a bot's castle has no buttons
				continue;
			countOpenedUnits += bm.buildingUnits[i].getUnitData().unitK;
		}
		return countOpenedUnits;
	}
	int getMyOpenedItemsK()
	{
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
		var t = this;
		int uiIndex = -1;
		var selectors = new UnityScript.Lang.Array();
		ItemSelector selector = null;
		float acc = 0;
		float linkerCastlePercent = this.playerMainEnemy.linkerCastleIcon.procValue;
		if (linkerCastlePercent > 70f) {
			buildLock = null;
		} 
		
		var result = new BuildSelectionResult ();
		result.waitForMoney = false;
		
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
			if(item.isUnitLocked() == true || t.canBuildUnit(data.branch, data.level) == false)
				continue;
			if(lastSelectedBuild == item && lastSelectedCount > 4)
			{
				continue;
			}
			float texAcc = (1.0f/(item.unitData.getRelevance() * skirmishCosts[uiIndex]));
			
			selector = new ItemSelector ();
			selector.item = item;
			selector.acc = acc;
			selector.uiIndex = uiIndex;
			selectors.push (selector);
			acc += texAcc;
		}
		if (selectors.length == 0) {
			lastSelectedCount = 0;
		}
			
		if(selectors.length == 0)
			return result;
		selectors = selectors.reverse();
		var rnd = Random.Range(0f, acc);
		foreach (ItemSelector ss in selectors) {
			if(rnd > ss.acc)
			{
				ss.item.setUiIndex(ss.uiIndex);
				if(lastSelectedBuild == ss.item)
					lastSelectedCount ++;
				else
					lastSelectedCount = 0;
				lastSelectedBuild = ss.item;
				buildLock = ss.item;
				result.item = ss.item;
				return result;
			}
		}
		return result;
	}
	UpgradeSelectionResult getUnitObjectForUpgrade()
	{
		var a = this;
		int uiIndex = -1;
		var selectors = new UnityScript.Lang.Array();
		ItemSelector selector = null;
		float acc = 0;
		float decCost = decCostPerc;
		float linkerCastlePercent = this.playerMainEnemy.linkerCastleIcon.procValue;
		var result = new UpgradeSelectionResult();
		result.upgradeIndex = -1;
		if(a.getMyOpenedItemsK() > a.getEnemyOpenedItemsK() || linkerCastlePercent > 85f)
			return result;
		foreach(var item in this.buildingMain.buildingUnits)
		{
			uiIndex++;
			if(item.isUnitLocked())
			{
				if(playerMain.resources.wood < decCost * item.getUnlockUnitCost(playerId))
					continue;
				if(a.checkUnitRestrictions(item) == false)
					continue;
				float texAcc = (1.0f/(item.unitData.getRelevance() * skirmishCosts[uiIndex]));
				selector = new ItemSelector ();
				selector.item = item;
				selector.upgradeIndex = -1; 
				selector.acc = acc;
				selector.uiIndex = uiIndex;
				selector.cost = item.getUnlockUnitCost(playerId);
				selectors.push (selector);
				acc += texAcc;
				continue;
			}
			item.canUpgrade(UnitDataBranchType.Unit, this.playerId);
			int uiBuildIndex = 0;
			for(uiBuildIndex = 0; uiBuildIndex < item.upgrade.nodes.Length; uiBuildIndex++)
			{
				if(playerMain.resources.wood < decCost * a.getUpgradeCost(item, uiBuildIndex))
					continue;
				var refUnitItemX = item.upgrade.nodes[uiBuildIndex] as UnitDataBranchItem;
				if(a.checkUnitRestrictions(refUnitItemX) == false)
					continue;
				float texAcc = (1.0f/(refUnitItemX.unitData.getRelevance() * skirmishCosts[uiIndex]));
				
				selector = new ItemSelector ();
				selector.item = item;
				selector.upgradeIndex = uiBuildIndex; 
				selector.acc = acc;
				selector.uiIndex = uiIndex;
				selector.cost = a.getUpgradeCost(item, uiBuildIndex);
				selectors.push (selector);
				acc += texAcc;
			}
		}
		selectors = selectors.reverse();
		var rnd = Random.Range(0f, acc);
		foreach (ItemSelector ss in selectors) {
			if(rnd > ss.acc)
			{
				ss.item.setUiIndex(ss.uiIndex);
				result.item = ss.item;
				result.upgradeIndex = ss.upgradeIndex;
				result.waitForMoney = playerMain.resources.wood < ss.cost;
				return result;
			}
		}
		return result;
	}
	
	bool handleBuildUnit(ComputerBotDecision dec)
	{
		var a = this;
		return a.buildUnit (dec.unitBranch);
	}
	
	bool handleUpgradeUnit(ComputerBotDecision dec)
	{
		var a = this;
		return a.upgradeUnit(dec.unitBranch, dec.upgradeUnitIndex);
	}
	bool handleUnlockUnit(ComputerBotDecision dec)
	{
		var a = this;
		return a.unlockUnit(dec.unitBranch);
	}
	
	bool handleBuildTower(ComputerBotDecision dec)
	{
		var a = this;
		return a.buildTower(dec.firstVar, dec.secondVar);
	}
	
	bool handleUpgradeTower(ComputerBotDecision dec)
	{
		var a = this;
		return a.upgradeTower(dec.firstVar, dec.secondVar);
	}
	public override bool DoDecision()
	{
		var actionsTest = this;
		bool cansBuy = true;
		if(tactics == Tactics.Wait)
			return false;
		this.decisionIndex = doDecision(actionsTest);
		if(this.currentDecision == null)
			return false;
		if(this.currentDecision.canDo() == cansBuy)
		if(this.currentDecision.@event != null)
		{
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
				prior = CalcPrior(itemIndex, 0, (int)3);
				dec.firstVar = comp;
				dec.secondVar = itemIndex;
				dec.@event = this.handleBuildTower;
				dec.cmd = "Build tower";
			}
			else
			{
				TurretBuilding turretBuilding = comp as TurretBuilding;
				if(turretBuilding != null)
				{
					dec.firstVar = comp;
					dec.secondVar = itemIndex;
					dec.@event = this.handleUpgradeTower;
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
	bool checkUnitRestrictions(UnitDataBranchItem item)
	{
		bool cansBuy = true;
		if(this.units == null)
			return this.armyDefaultCanBuild;
		
		var unit = item.getUnitData();
		int branch = unit.branch;
		int level = unit.level;
		foreach(var u in this.units)
		{
			if(u.type != UnitDataBranchType.Unit)
				continue;
			if(GlobalUnitList.checkDown(this.armyDefaultCanBuild, u, branch , level, UnitDataBranchType.Unit) == cansBuy)
				return !this.armyDefaultCanBuild;
		}
		return this.armyDefaultCanBuild;
	}
	bool buyUnit(int branch, int level)
	{
		bool cansBuy = true;
		return this.canBuildUnit(branch, level) == true ? this.buildingMain != null && this.buildingMain.isUnitInList(branch, level) == cansBuy && this.buildingMain.addUnitList (branch, level) : false;
	}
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
		var unit = GlobalUnitList.getUnit(st.branch, st.level);
		return unit == null ? 0 : unit.cost.wood;
	}
	int getBuildCost(UnitDataBranchItem item)
	{
		var unit = item.getUnitData();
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
		var a = this;
		dec.unitBranch.canUpgrade(UnitDataBranchType.Unit, this.playerId);
		var branchItem1 = dec.unitBranch;
		var branchItem = branchItem1.upgrade.nodes[dec.upgradeUnitIndex] as UnitDataBranchItem;
		
		
		var unit = branchItem.getUnitData();
		int branch = unit.branch;
		int level = unit.level;
		if(a.canBuild (branch, level, UnitDataBranchType.Unit) == false)
			return false;
		if(this.buildingMain)
			this.buildingMain.upgradeUnitDo(dec.buttonIndex, branchItem1.upgrade.cost[dec.upgradeUnitIndex].wood, branchItem);
		return true;
	}
	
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
		if((bool)this.buildingMain && item.isUnitLocked() == true)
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
	bool buildUnit(UnitDataBranchItem unitBranch)
	{
		bool cansBuy = true;
		var a = this;
		var unit = unitBranch.getUnitData();
		if(a.canBuild (unit.branch, unit.level, UnitDataBranchType.Unit) == false)
			return false;
		if(this.buildingMain != null)
			if(this.buildingMain.isUnitInList(unit.branch, unit.level) == cansBuy)
				this.buildingMain.addUnitList (unit.branch, unit.level);
			else
				return false;
		buildLock = null;
		return true;
	}
	bool buildTower(Component buildingPlace, int branch)
	{	
		var a = this;
		
		BuildingPlace place = buildingPlace as BuildingPlace;
		this.playerMain.turretBuildingObjectViewID = place.NSView.getViewID();
		
		if(a.canBuild (branch,0, UnitDataBranchType.Tower) == false)
			return false;
		if(place.canBuild(a.playerId) == false)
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
		var a = this;
		
		TurretBuilding turretBuildingScr = turretBuilding as TurretBuilding;
		
		if(turretBuildingScr == null)
			return false;

		this.playerMain.turretObject = turretBuildingScr.turretInfo.buildingMain;
		this.playerMain.turretBuildingObjectViewID = turretBuildingScr.turretInfo.place.NSView.getViewID();
		
		UnitDataBranchItem temptowerItem = null;
		
		temptowerItem = GlobalUnitList.getTowerItemData(turretBuildingScr.turretInfo.branch,
		                                               turretBuildingScr.turretInfo.level);
		this.playerMain.turretCurrentObject = temptowerItem;
		this.playerMain.turretCurrentInfo = turretBuildingScr.turretInfo;
		temptowerItem = temptowerItem.getUpgradeItem();
		if(a.canUpgradeTo (turretBuildingScr.turretInfo)== false)
			return false;
		this.StartCoroutine(this.playerMain.upgradeTower(temptowerItem));
		return true;
	}
	
	bool canUpgradeTo(StorageUnit unit)
	{
		var cansBuy = true;
		if(this.units == null)
		return this.armyDefaultCanBuild;
		
		foreach(var u in this.units)
		{
			if(u.type != UnitDataBranchType.Unit)
				continue;
			if(GlobalUnitList.checkDown(this.armyDefaultCanBuild, u, unit, UnitDataBranchType.Unit) == cansBuy)
			{
				return !this.armyDefaultCanBuild;
			}
		}
		
		return this.armyDefaultCanBuild;
	}
	bool canBuild(StorageUnit unit)
	{
		var cansBuy = true;
		if(this.units == null)
			return this.armyDefaultCanBuild;
		
		foreach(var u in this.units)
		{
			if(u.type != UnitDataBranchType.Unit)
				continue;
			if(GlobalUnitList.checkDown(this.armyDefaultCanBuild, u, unit, UnitDataBranchType.Unit) == cansBuy)
			{
				return !this.armyDefaultCanBuild;
			}
		}
		
		return this.armyDefaultCanBuild;
	}
	bool canUpgradeTo(TurretInfo unit)
	{
		var cansBuy = true;
		if(this.units == null)
			return this.armyDefaultCanBuild;
		foreach(var u in this.units)
		{
			if(u.type != UnitDataBranchType.Tower)
				continue;
			if(GlobalUnitList.checkDown(this.armyDefaultCanBuild, u, unit.branch, unit.level, UnitDataBranchType.Tower) == cansBuy)
			{
				return !this.armyDefaultCanBuild;
			}
		}
		
		return this.armyDefaultCanBuild;
	}
	
	
	bool canBuild(int branch, int level, UnitDataBranchType type)
	{
		var cansBuy = true;
		if(this.units == null)
			return this.armyDefaultCanBuild;
		
		foreach(var unit in this.units)
		{
			if(unit.type != type)
				continue;
			if(GlobalUnitList.checkDown(this.armyDefaultCanBuild, unit, branch , level, type) == cansBuy)
			{
				return !this.armyDefaultCanBuild;
			}
		}
		
		return this.armyDefaultCanBuild;
	}
}
