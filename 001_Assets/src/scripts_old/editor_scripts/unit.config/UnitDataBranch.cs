using UnityEngine;

/// <summary>
/// Ветка юнитов (башен, магии) в "/UnitsList". Дочерние UnitDataBranchItem - уровни ветки, по порядку.
/// title - ключ локализации (LocalizationSystem).
/// </summary>
[System.Serializable]
public class UnitDataBranch : LocalizationSystem {

	public int id;
	public UnitDataBranchType type;
	public bool visible = true;

	// максимумы характеристик ветки для шкал окна улучшений
	public int maxBranchDamage;
	public int maxBranchLifes;
	public int maxBranchRange;
	public int maxBranchSpeed;
}
