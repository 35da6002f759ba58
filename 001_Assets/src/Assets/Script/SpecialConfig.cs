/*
 * Scene-persistent singleton that holds the list of special item configurations. Start stores the
 * instance and keeps it across scene loads, so the static lookups work only after Start has run.
 * getItem does a linear search on each item's index field and returns null when no item matches.
 * getItems returns, for unit-type entries, the purchasable specials that are not blocked by links
 * from specials the unit already owns. For other entry types it returns an empty array.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SpecialConfig : MonoBehaviourExt
{
	[System.NonSerialized]
	private static SpecialConfig instance;
	
	public SpecialItemConfig[] items;

	public bool collected;

	public static SpecialItemConfig getItem(int index)
	{
		var i = 0;
		for (; i < instance.items.Length; i++)
		{
			if (instance.items[i].index == index)
			{
				return instance.items[i];
			}
		}
		
		return null;
	}
	
	public static SpecialItemConfig[] getItems(UnitDataBranchItem unit, List<SpecialItemConfig> unitSpecial)
	{
		List<SpecialItemConfig> items = new List<SpecialItemConfig>();
		
		if (unit.type == UnitDataBranchType.Unit)
		{
			BuildingUnit buildingUnit = unit.getUnitData();
			
			int length = buildingUnit.special.canBuyList.Length;
			for (int i = 0; i < length; i++)
			{
				if (buildingUnit.special.canBuyList[i].checkLinked(unitSpecial))
				{
					items.Add(buildingUnit.special.canBuyList[i]);
				}
			}
		}
		
		return items.ToArray();
	}

	public override void OnEnable()
	{
	}

	public override void Start()
	{
		DontDestroyOnLoad(this);
		instance = this;
	}
}
