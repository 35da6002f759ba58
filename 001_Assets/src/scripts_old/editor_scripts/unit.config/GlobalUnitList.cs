/*
 * Static registry of unit, tower and magic configuration items, each held in its own hashtable
 * keyed by a branch-level string such as "3-4". generateList fills one table from unitDataConfig
 * and ignores repeated keys. After that, the getters resolve a branch and level, a string key or a
 * StorageBranch to an item and its data. getAllUnits builds, once, an array with the highest-level
 * item of each type and branch up to 15, while the getFirst methods read the config hierarchy
 * directly.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class GlobalUnitList : MonoBehaviourExt {

	[System.NonSerialized]
	private static StorageUnit[] allUnits;
	[System.NonSerialized]
	public static UnitDataMain unitDataConfig;

	/// <summary>
	/// Looked up with convertToUID keys; values are read back as UnitDataBranchItem, so anything
	/// else reads as null.
	/// </summary>
	[System.NonSerialized]
	private static Hashtable unitsList = new Hashtable();
	[System.NonSerialized]
	private static Hashtable towersList = new Hashtable();
	[System.NonSerialized]
	private static Hashtable magicList = new Hashtable();

	public static StorageUnit[] getAllUnits() {
        if (allUnits == null) {
            generateAllUnits();
        }
        return allUnits;
	}

    private static void generateAllUnits() {
        if (allUnits != null) return;
        
        UnitDataBranchItem item = null;
        // Keeps one item per type and branch, keyed like "Unit.3" from the enum name. A later item
        // replaces the stored one only with a strictly higher level, so for levels 0, 2 and 1 seen
        // in that order the level 2 item stays, and equal levels keep the first one seen.
        Dictionary<string, UnitDataBranchItem> topItems = new Dictionary<string, UnitDataBranchItem>();
        string key = string.Empty;
        foreach (var cur in unitsList.Values) {
            item = cur as UnitDataBranchItem;
            if (item != null) {
                // Branches above 15 are left out of the summary.
                if (item.unitData.branch <= 15) {
                    key = item.type + "." + item.unitData.branch;
                    if (!topItems.ContainsKey(key)) {
                        topItems.Add(key, item);
                    } else if (topItems[key].unitData.level < item.unitData.level) {
                        topItems[key] = item;
                    }
                }
            }
        }
        foreach (var cur in towersList.Values) {
            item = cur as UnitDataBranchItem;
            if (item != null) {
                if (item.towerData.branch <= 15) {
                    key = item.type + "." + item.towerData.branch;
                    if (!topItems.ContainsKey(key)) {
                        topItems.Add(key, item);
                    } else if (topItems[key].towerData.level < item.towerData.level) {
                        topItems[key] = item;
                    }
                }
            }
        }
        foreach (var cur in magicList.Values) {
            item = cur as UnitDataBranchItem;
            if (item != null)
            {
                if (item.magicData.branch <= 15)
                {
                    key = item.type + "." + item.magicData.branch;
                    if (!topItems.ContainsKey(key))
                    {
                        topItems.Add(key, item);
                    }
                    else if (topItems[key].magicData.level < item.magicData.level)
                    {
                        topItems[key] = item;
                    }
                }
            }
        }

        // Units are built from their full unit data, while towers and magic get only branch, level
        // and type.
        allUnits = new StorageUnit[topItems.Count];
        int index = 0;
        foreach (var cur in topItems) {
            UnitDataBranchType type = cur.Value.type;
            if (type == UnitDataBranchType.Unit) {
                allUnits[index] = new StorageUnit(cur.Value.unitData);
            } else if (type == UnitDataBranchType.Tower) {
                allUnits[index] = new StorageUnit(cur.Value.towerData.branch, cur.Value.towerData.level, cur.Value.type);
            } else if (type == UnitDataBranchType.Magic)
            {
                allUnits[index] = new StorageUnit(cur.Value.magicData.branch, cur.Value.magicData.level, cur.Value.type);
            }
            index += 1;
        }
    }

	public static bool isConfig() {
		// Uses the Unity object truth test, so it is false while the config is unassigned or
		// destroyed.
		return unitDataConfig;
	}

	/// <summary>
	/// Конвертируем уровень и ветку в UID
	/// </summary>
	/// <returns>Юид.</returns>
	/// <param name="branch">Номер ветки.</param>
	/// <param name="level">Номер уровня в ветке.</param>
	public static string convertToUID(int branch, int level) {
		// Branch 3, level 4 gives "3-4"; every table lookup by branch and level uses this key.
		return branch+"-"+level;
	}

	/// <summary>
	/// Проверяем, является ли юнит, следующим за уровнем
	/// </summary>
	public static bool checkDown(bool armyDefaultCanBuild, StorageUnit stor, StorageUnit check, UnitDataBranchType type) {
		return checkDown(armyDefaultCanBuild, stor, check.branch, check.level, type);
	}

	public static bool checkDown(bool armyDefaultCanBuild, StorageUnit stor, int checkBranch, int checkLevel, UnitDataBranchType type) {
		// An exact match of branch, level and type returns true in either mode. Without
		// armyDefaultCanBuild, a mismatch is handed to the stored unit's or tower's item. Magic,
		// or a mismatch with armyDefaultCanBuild set, gives false.
		if (armyDefaultCanBuild) {
			if (stor.branch == checkBranch && stor.level == checkLevel && stor.type == type) return true;
		} else if (armyDefaultCanBuild == false && stor.branch == checkBranch && stor.level == checkLevel && stor.type == type) {
			return true;
		} else {
			if (type == UnitDataBranchType.Unit) {
				UnitDataBranchItem item = getUnitItemData(stor.branch, stor.level);
				return item.checkDown(checkBranch, checkLevel, type);
			} else if (type == UnitDataBranchType.Tower) {
				UnitDataBranchItem item = getTowerItemData(stor.branch, stor.level);
				return item.checkDown(checkBranch, checkLevel, type);
			}
		}
		return false;
	}

	public static UnitDataBranchItem[] getFirstUnit() {
		// Two passes over the same hierarchy. The first counts visible branches directly under the
		// root to size the array. The second fills it with the first UnitDataBranchItem found
		// under each, inactive objects included. Both passes must use the same filter, or the
		// array size and the fill count diverge.
		int amount = 0;
		Transform tr = unitDataConfig.unitsObjectBranches.transform;
		foreach (UnitDataBranch branch in tr.GetComponentsInChildren(typeof(UnitDataBranch), true)) {
			if (branch.transform.parent == tr)	if (branch.visible) amount += 1;
		}
		UnitDataBranchItem[] units = new UnitDataBranchItem[amount];
		amount = 0;
		foreach (UnitDataBranch branch in tr.GetComponentsInChildren(typeof(UnitDataBranch), true)) {
			if (branch.transform.parent == tr)	if (branch.visible){
				units[amount] = branch.GetComponentsInChildren(typeof(UnitDataBranchItem), true)[0] as UnitDataBranchItem;
				amount += 1;
			}
		}
		return units;
	}
	public static UnitDataBranchItem[] getFirstTower() {
		int amount = 0;
		Transform tr = unitDataConfig.towersObjectBranches.transform;
		foreach (UnitDataBranch branch in tr.GetComponentsInChildren(typeof(UnitDataBranch), true)) {
			if (branch.transform.parent == tr)	if (branch.visible) amount += 1;
		}
		UnitDataBranchItem[] units = new UnitDataBranchItem[amount];
		amount = 0;
		foreach (UnitDataBranch branch in tr.GetComponentsInChildren(typeof(UnitDataBranch), true)) {
			if (branch.transform.parent == tr)	if (branch.visible){
				units[amount] = branch.GetComponentsInChildren(typeof(UnitDataBranchItem), true)[0] as UnitDataBranchItem;
				amount += 1;
			}
		}
		return units;
	}
	public static UnitDataBranchItem[] getFirstMagic()
	{
		int amount = 0;
		Transform tr = unitDataConfig.magicObjectBranches.transform;
		foreach (UnitDataBranch branch in tr.GetComponentsInChildren(typeof(UnitDataBranch), true))
		{
			// Unlike the unit and tower versions, magic branches are counted and filled without
			// the visibility check.
			if (branch.transform.parent == tr)  amount += 1;
		}
		UnitDataBranchItem[] units = new UnitDataBranchItem[amount];
		amount = 0;
		foreach (UnitDataBranch branch in tr.GetComponentsInChildren(typeof(UnitDataBranch), true))
		{
			if (branch.transform.parent == tr)
			{
				units[amount] = branch.GetComponentsInChildren(typeof(UnitDataBranchItem), true)[0] as UnitDataBranchItem;
				amount += 1;
			}
		}
		return units;
	}

	public static void generateList(UnitDataBranchType type) {
        // Does nothing until the config is present, which is why TestUnitRun.Start waits on
        // isConfig first.
        if (!unitDataConfig)
            return;
        
		string uid = string.Empty;
		UnitDataBranchItem[] items = unitDataConfig.generateList(type);
		if (type == UnitDataBranchType.Unit) {
			foreach (UnitDataBranchItem item in items) {
				uid = item.getUniqueId(type);
				// An existing key keeps its first item; later duplicates are dropped.
				if (!unitsList.ContainsKey(uid)) unitsList.Add(uid, item);
			}
		}
		if (type == UnitDataBranchType.Tower) {
			foreach (UnitDataBranchItem item in items) {
				uid = item.getUniqueId(type);
				if (!towersList.ContainsKey(uid)) towersList.Add(uid, item);
			}
		}
		if (type == UnitDataBranchType.Magic)
		{
			foreach (UnitDataBranchItem item in items)
			{
				uid = item.getUniqueId(type);
				if (!magicList.ContainsKey(uid)) magicList.Add(uid, item);
			}
		}
	}

	public static int getTowerCount() {
		int count = 0;

		return count;
	}

	public static int getTowerBranchCount(int branch) {
		int count = 0;

		return count;
	}

	public static int getUnitCount() {
		int count = 0;

		return count;
	}

	public static int getUnitBranchCount(int branch) {
		int count = 0;

		return count;
	}

	/// <summary>
	/// После построения инкремент
	/// </summary>
	/// <param name="unit">Unit.</param>
	public static void onUnitBuild(UnitDataBranchItem unit, int playerId) {
		// Build and destroy pass the player id to the item as an increment and decrement pair;
		// maxBranchLimit compares the item's per-player count with its maxUnitCount.
		unit.addUnit(playerId);
	}


	/// <summary>
	/// После уничтожения декремент
	/// </summary>
	/// <param name="unit">Unit.</param>
	public static void onUnitDestroy(UnitDataBranchItem unit, int playerId) {
		unit.deleteUnit(playerId);
	}

	public static BuildingUnit getNextUnit(string uid) {
		UnitDataBranchItem item = getUnitItemData(uid);
		// Only items whose top branch is visible give the next branch's unit data; unknown uids
		// and hidden branches give null.
		if (item != null && item.unitDataBranchTop.visible == true) {
			return item.getNextBranchItem ().getUnitData ();
		}
		return null;
	}


	public static bool maxBranchLimit(UnitDataBranchItem unit, int playerId) {
		int count = unit.getUnitCount(playerId);
		int max = unit.maxUnitCount;
		// True once the player's count equals or exceeds the item's maximum, e.g. 5 of 5 gives
		// true.
		return count >= max;
	}

	public static BuildingUnit getUnit(int branch, int level) {
		UnitDataBranchItem item = getUnitItemData(branch, level);
        // A missing or destroyed item gives a BuildingUnit built from null rather than null
        // itself; the tower and magic getters follow the same pattern.
        if (!item)
            return new BuildingUnit(null);
        return item.getUnitData();
	}
	public static TurretInfo getTower(int branch, int level) {
		UnitDataBranchItem item = getTowerItemData(branch, level);
		if (!item)
			return new TurretInfo(null, 0);
		return item.getTowerData();
	}
	public static MagicEffect getMagic(int branch, int level)
	{
		UnitDataBranchItem item = getMagicItemData(branch, level);
		if (!item)
			return new MagicEffect(null, false);
		return item.getMagicData();
	}
	public static BuildingUnit getUnit(string uid) {
        UnitDataBranchItem item = getUnitItemData(uid);
        if (!item)
            return new BuildingUnit(null);
        return item.getUnitData();
	}
	public static TurretInfo getTower(string uid) {
		UnitDataBranchItem item = getTowerItemData(uid);
		if (!item)
			return new TurretInfo(null, 0);
		return item.getTowerData();
	}
	public static MagicEffect getMagic(string uid)
	{
		UnitDataBranchItem item = getMagicItemData(uid);
		if (!item)
			return new MagicEffect(null, false);
		return item.getMagicData();
	}
	public static BuildingUnit getUnit(StorageBranch stBranch) {
		// Resolves through the branch item's unique id, so it only finds entries whose id matches
		// a table key.
		return getUnit(stBranch.branchItem.getUniqueId());
	}
	public static TurretInfo getTower(StorageBranch stBranch) {
		return getTower(stBranch.branchItem.getUniqueId());
	}
	public static MagicEffect getMagic(StorageBranch stBranch) {
		return getMagic(stBranch.branchItem.getUniqueId());
	}


	/// <summary>
	/// Gets the item.
	/// </summary>
	/// <returns>The item.</returns>
	public static UnitDataBranchItem getItemData(int branch, int level, UnitDataBranchType type) {
		string uid = convertToUID(branch, level);
		// Any other type gives null.
		if (type == UnitDataBranchType.Unit) return getUnitItemData(uid);
		if (type == UnitDataBranchType.Tower) return getTowerItemData(uid);
		if (type == UnitDataBranchType.Magic) return getMagicItemData(uid);
		return null;
	}

	public static UnitDataBranchItem getUnitItemData(string uid) {
		// A missing key reads as null from the Hashtable, so these lookups return null instead of
		// throwing.
		return unitsList[uid] as UnitDataBranchItem;
	}
	public static UnitDataBranchItem getTowerItemData(string uid) {
		return towersList[uid] as UnitDataBranchItem;
	}
	public static UnitDataBranchItem getMagicItemData(string uid)
	{
		return magicList[uid] as UnitDataBranchItem;
	}

	public static UnitDataBranchItem getUnitItemData(int branch, int level) {
		return unitsList[convertToUID(branch, level)] as UnitDataBranchItem;
	}
	public static UnitDataBranchItem getTowerItemData(int branch, int level) {
		return towersList[convertToUID(branch, level)] as UnitDataBranchItem;
	}
	public static UnitDataBranchItem getMagicItemData(int branch, int level)
	{
		return magicList[convertToUID(branch, level)] as UnitDataBranchItem;
	}

	/// <summary>
	/// Gets the unit icon.
	/// </summary>
	/// <returns>The unit icon.</returns>
	/// <param name="unit">Юнит.</param>
	public static string getUnitIcon(StorageUnit unit) {
		UnitDataBranchItem item = null;
		// The unit's type picks the table, and the icon index is then read for that same type.
		if (unit.type == UnitDataBranchType.Unit) item = getUnitItemData (unit.branch, unit.level);
		if (unit.type == UnitDataBranchType.Tower) item = getTowerItemData (unit.branch, unit.level);
		if (unit.type == UnitDataBranchType.Magic) item = getMagicItemData(unit.branch, unit.level);
		return item.getIconIndex (unit.type);
	}
}
