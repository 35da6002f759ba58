using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Уровень ветки (юнит, башня или магия) в "/UnitsList": дочерний объект UnitDataBranch.
/// id - номер уровня в ветке, title/text - ключи локализации (LocalizationSystem).
/// Покупка в меню улучшений хранится в prefs и свойствах пользователя по ключу getPath() ("Unit_0-1").
/// </summary>
[System.Serializable]
public class UnitDataBranchItem : LocalizationSystem {

	/// <summary>
	/// Следующие узлы ветки, в которые можно улучшиться в уровне
	/// </summary>
	[System.Serializable]
	public class Upgrade {
		public UnitDataBranchItem[] nodes = new UnitDataBranchItem[0];
		public bool[] can = new bool[0];
		public PlayerResources[] cost = new PlayerResources[0];
	}

	public int id;
	public UnitDataBranchType type;
	public int maxUnitCount;
	// цена покупки в меню улучшений (gold) и нужный уровень игрока (level)
	public PlayerResources unlockCost;

	public BuildingUnit unitData;
	public TurretInfo towerData;
	public MagicEffect magicData;

	[System.NonSerialized]
	public Upgrade upgrade = new Upgrade();

	private int uiIndex;
	private bool unitLocked;
	private Dictionary<int, int> unitCount = new Dictionary<int, int>();

	public virtual UnitDataBranch unitDataBranch {
		get {
			return transform.parent.GetComponent(typeof(UnitDataBranch)) as UnitDataBranch;
		}
	}

	public virtual UnitDataBranch unitDataBranchTop {
		get {
			UnitDataBranch top = unitDataBranch;
			UnitDataBranch parent = top.transform.parent.GetComponent(typeof(UnitDataBranch)) as UnitDataBranch;
			while (parent != null) {
				top = parent;
				parent = top.transform.parent.GetComponent(typeof(UnitDataBranch)) as UnitDataBranch;
			}
			return top;
		}
	}

	public virtual BuildingUnit getUnitData() {
		return unitData;
	}

	public virtual TurretInfo getTowerData() {
		return towerData;
	}

	public virtual MagicEffect getMagicData() {
		return magicData;
	}

	public virtual string getUniqueId() {
		return getUniqueId(type);
	}

	public virtual string getUniqueId(UnitDataBranchType type) {
		if (type == UnitDataBranchType.Tower) return towerData.getUniqueId();
		if (type == UnitDataBranchType.Magic) return magicData.getUniqueId();
		return unitData.getUniqueId();
	}

	public virtual int getBranch() {
		if (type == UnitDataBranchType.Tower) return towerData.branch;
		if (type == UnitDataBranchType.Magic) return magicData.branch;
		return unitData.branch;
	}

	public virtual int getLevel() {
		if (type == UnitDataBranchType.Tower) return towerData.level;
		if (type == UnitDataBranchType.Magic) return magicData.level;
		return unitData.level;
	}

	/// <summary>
	/// Ключ покупки: тип + "_" + юид, например "Unit_0-1"
	/// </summary>
	public virtual string getPath() {
		return getPath(type);
	}

	private string getPath(UnitDataBranchType type) {
		return type + "_" + getUniqueId(type);
	}

	/// <summary>
	/// Имя спрайта иконки
	/// </summary>
	public virtual string getIconIndex(UnitDataBranchType type) {
		if (type == UnitDataBranchType.Tower) return getTowerData().icon();
		if (type == UnitDataBranchType.Magic) return getMagicData().icon();
		return getUnitData().icon();
	}

	/// <summary>
	/// Цена постройки в уровне
	/// </summary>
	public virtual PlayerResources getCost(UnitDataBranchType type) {
		if (type == UnitDataBranchType.Tower) return towerData.cost;
		if (type == UnitDataBranchType.Magic) return magicData.cost;
		return unitData.cost;
	}

	/// <summary>
	/// Цена получения: в уровне (inGame, дерево: открытие или улучшение до этого уровня) или покупки в меню улучшений
	/// </summary>
	public virtual PlayerResources getUpgradeCost(UnitDataBranchType type, bool inGame) {
		if (!inGame) return new PlayerResources(unlockCost);
		if (type == UnitDataBranchType.Tower) return new PlayerResources(towerData.upgradeCost);
		if (type == UnitDataBranchType.Magic) return new PlayerResources(magicData.upgradeCost);
		return new PlayerResources(unitData.upgradeCost);
	}

	/// <summary>
	/// Куплен в меню улучшений (бесплатные куплены всегда)
	/// </summary>
	public virtual bool isBought() {
		return isBought(type);
	}

	public virtual bool isBought(UnitDataBranchType type) {
		return unlockCost.gold == 0 || PlayerPrefsExt.GetInt(getPath(type), 0) == 1;
	}

	/// <summary>
	/// Можно купить: предыдущий уровень ветки куплен
	/// </summary>
	public virtual bool isEnabledNode() {
		return isEnabledNode(type);
	}

	public virtual bool isEnabledNode(UnitDataBranchType type) {
		UnitDataBranchItem prev = getPrevNode();
		return prev == null || prev.isBought(type);
	}

	public virtual bool buyUpgrade(UnitDataBranchType type) {
		if (isBought(type)) return false;
		PlayerPrefsExt.SetInt(getPath(type), 1);
		MEService.Service.user.properties.setValue(getPath(type), 1);
		return true;
	}

	public virtual UnitDataBranchItem getNextBranchItem() {
		return getBranchItem(1);
	}

	public virtual UnitDataBranchItem getPrevNode() {
		return getBranchItem(-1);
	}

	public virtual UnitDataBranchItem getUpgradeItem() {
		return getNextBranchItem();
	}

	public virtual bool canDowngrade {
		get {
			return getPrevNode() != null;
		}
	}

	public virtual void updateNextNodes() {
		UnitDataBranchItem next = getNextBranchItem();
		upgrade.nodes = next != null ? new UnitDataBranchItem[] { next } : new UnitDataBranchItem[0];
	}

	/// <summary>
	/// Заполняет upgrade: узлы, куплены ли они, цена улучшения (со скиллами игрока, если он задан).
	/// Возвращает, есть ли купленный узел.
	/// </summary>
	public virtual bool canUpgrade(UnitDataBranchType type, int? playerId) {
		updateNextNodes();
		int length = upgrade.nodes.Length;
		upgrade.can = new bool[length];
		upgrade.cost = new PlayerResources[length];
		bool result = false;
		for (int i = 0; i < length; i++) {
			UnitDataBranchItem node = upgrade.nodes[i];
			upgrade.can[i] = node.isBought(type);
			upgrade.cost[i] = node.getUpgradeCost(type, true);
			if (playerId != null) upgrade.cost[i] = Skills.getValue((int)playerId, type == UnitDataBranchType.Tower ? "towers.upgrade.cost" : "units.upgrade.cost", upgrade.cost[i]);
			if (upgrade.can[i]) result = true;
		}
		return result;
	}

	/// <summary>
	/// Есть ли уровень (branch, level) среди этого и предыдущих уровней ветки
	/// </summary>
	public virtual bool checkDown(int branch, int level, UnitDataBranchType type) {
		UnitDataBranchItem item = this;
		while (item != null) {
			if (item.type == type && item.getBranch() == branch && item.getLevel() == level) return true;
			item = item.getPrevNode();
		}
		return false;
	}

	public virtual int getUiIndex() {
		return uiIndex;
	}

	public virtual void setUiIndex(int index) {
		uiIndex = index;
	}

	public virtual void addUnit(int playerId) {
		unitCount[playerId] = getUnitCount(playerId) + 1;
	}

	public virtual void deleteUnit(int playerId) {
		if (getUnitCount(playerId) > 0) unitCount[playerId] = getUnitCount(playerId) - 1;
	}

	public virtual int getUnitCount(int playerId) {
		int count = 0;
		unitCount.TryGetValue(playerId, out count);
		return count;
	}

	public virtual bool isMax(int playerId) {
		return getUnitCount(playerId) >= maxUnitCount;
	}

	/// <summary>
	/// Закрыт ли юнит в уровне (первый уровень ветки с ценой открытия); открывает бот
	/// </summary>
	public virtual bool isUnitLocked() {
		return unitLocked;
	}

	public virtual void unlockUnit() {
		unitLocked = false;
	}

	public virtual int getUnlockUnitCost(int playerId) {
		return Skills.getValue(playerId, "units.cost", unitData.upgradeCost.wood);
	}

	/// <summary>
	/// Начало уровня (UnitDataMain.OnLoad)
	/// </summary>
	public virtual void resetLevel() {
		unitCount.Clear();
		unitLocked = type == UnitDataBranchType.Unit && getPrevNode() == null && unitData.upgradeCost.wood > 0;
	}

	private UnitDataBranchItem getBranchItem(int offset) {
		List<UnitDataBranchItem> levels = new List<UnitDataBranchItem>();
		foreach (UnitDataBranchItem item in unitDataBranch.GetComponentsInChildren(typeof(UnitDataBranchItem), true)) {
			if (item.transform.parent == transform.parent) levels.Add(item);
		}
		int index = levels.IndexOf(this) + offset;
		return index >= 0 && index < levels.Count ? levels[index] : null;
	}
}
