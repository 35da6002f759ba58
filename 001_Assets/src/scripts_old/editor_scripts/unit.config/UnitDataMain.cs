using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Конфиг юнитов, башен и магии: объект "/UnitsList" сцены "config".
/// Дочерние объекты групп (юниты, башни, магия) держат ветки UnitDataBranch, а их дочерние UnitDataBranchItem - уровни ветки.
/// </summary>
[System.Serializable]
public class UnitDataMain : MonoBehaviourExt {

	public Transform unitsObjectBranches;
	public Transform towersObjectBranches;
	public Transform magicObjectBranches;

	public override void Start() {
		DontDestroyOnLoad(this);
	}

	/// <summary>
	/// Начало уровня: списки GlobalUnitList, сбрасываем счётчики юнитов и открытия юнитов в уровне
	/// </summary>
	public virtual void OnLoad() {
		GlobalUnitList.generateList(UnitDataBranchType.Unit);
		GlobalUnitList.generateList(UnitDataBranchType.Tower);
		GlobalUnitList.generateList(UnitDataBranchType.Magic);
		foreach (UnitDataBranchItem item in getAllItems()) {
			item.resetLevel();
		}
	}

	public virtual UnitDataBranchItem[] generateList(UnitDataBranchType type) {
		Transform tr = null;
		if (type == UnitDataBranchType.Unit) tr = unitsObjectBranches;
		if (type == UnitDataBranchType.Tower) tr = towersObjectBranches;
		if (type == UnitDataBranchType.Magic) tr = magicObjectBranches;

		Component[] list = tr.GetComponentsInChildren(typeof(UnitDataBranchItem), true);
		UnitDataBranchItem[] items = new UnitDataBranchItem[list.Length];
		for (int i = 0; i < list.Length; i++) {
			items[i] = list[i] as UnitDataBranchItem;
		}
		return items;
	}

	/// <summary>
	/// Ключи (prefs и свойства пользователя) покупки всех юнитов, башен и магии
	/// </summary>
	public virtual string[] getAllKeys() {
		List<string> keys = new List<string>();
		foreach (UnitDataBranchItem item in getAllItems()) {
			keys.Add(item.getPath());
		}
		return keys.ToArray();
	}

	/// <summary>
	/// Ключи купленных юнитов, башен и магии
	/// </summary>
	public virtual string[] getAllUnlockedKeys() {
		List<string> keys = new List<string>();
		foreach (UnitDataBranchItem item in getAllItems()) {
			if (item.isBought()) keys.Add(item.getPath());
		}
		return keys.ToArray();
	}

	private List<UnitDataBranchItem> getAllItems() {
		List<UnitDataBranchItem> items = new List<UnitDataBranchItem>();
		items.AddRange(generateList(UnitDataBranchType.Unit));
		items.AddRange(generateList(UnitDataBranchType.Tower));
		items.AddRange(generateList(UnitDataBranchType.Magic));
		return items;
	}
}
