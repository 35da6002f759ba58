/*
 * One purchasable special ability together with its evaluation state. calc rolls specialChance
 * and, for CreateUnit, moves unitIndex. The calcSpecial overloads check whether the trigger
 * condition for the type holds. Both calc and calcSpecial store their result in a private flag, so
 * the getters return the outcome of the latest call and must be read after it.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SpecialItemConfig : LocalizationSystem
{
	public int index;
	
	public string icon;
	public PlayerResources cost;
	public StorageUnit[] notForUnits;
	
	public SpecialItemConfig[] linkedItems;
	
	public BuildingUnitSpecial.Type type;
	
	public float specialChance;
	public BuildingUnitSpecial.ValueType specialValueType = BuildingUnitSpecial.ValueType.Percent;
	public float specialValue;
	public float specialRadius;
	public bool randomUnit = true;
	public BuildingUnitSpecial.UnitFilter unitFilter = BuildingUnitSpecial.UnitFilter.None;

	public StorageUnit[] units;
	public BuildingUnitSpecial.HitType actionType = BuildingUnitSpecial.HitType.OnKill;
	public PlayerResources actionResources;
	
	private bool calcSpecialResultChance = false;
	private int unitIndex = -1;

	private bool calcResultChance = false;
	
	public virtual PlayerResources getResources()
	{
		return actionResources;
	}
	
	public virtual StorageUnit getUnit()
	{
		// A negative index, as before any calc, selects the first unit.
		if (unitIndex < 0)
		{
			unitIndex = 0;
		}
		
		if (unitIndex >= units.Length)
		{
			unitIndex = units.Length;
		}
		
		return units[unitIndex];
	}
	
	public virtual float getValue()
	{
		return specialValue;
	}
	
	public virtual float getValue(float value)
	{
		// AsDefined returns specialValue unchanged. Other value types, Percent by default, pass
		// the given value and specialValue to Math.pc.
		return specialValueType == BuildingUnitSpecial.ValueType.AsDefined ? specialValue : Math.pc(value, specialValue);
	}
	
	public virtual float getRadius()
	{
		return specialRadius;
	}
	
	public virtual bool getResultChance()
	{
		return calcResultChance;
	}
	
	public virtual bool getSpecialResultChance()
	{
		return calcSpecialResultChance;
	}
	
	public virtual void calcSpecial(BuildingUnit currentUnit, float lifesMax)
	{
		bool isChance = false;

		switch (type)
		{
			case BuildingUnitSpecial.Type.Rage:
				// Rage triggers when Math.getPercent reports 50 or less for the current lifes
				// against lifesMax. Other types give false.
				float proc = Math.getPercent(lifesMax, currentUnit.health.lifes);

				if (proc <= 50)
				{
					isChance = true;
				}
				
				break;
		}

		calcSpecialResultChance = isChance;
	}
	
	public virtual void calcSpecial(BuildingUnit currentUnit, StorageUnit enemyUnit)
	{
		bool isChance = false;

		switch (type)
		{
		case BuildingUnitSpecial.Type.Block:
		case BuildingUnitSpecial.Type.Hit:
			if (UnitSpecial.filterUnit(enemyUnit, units, unitFilter))
			{
				isChance = true;
			}
			break;
		}
		
		calcSpecialResultChance = isChance;
	}
	
	public virtual void calcSpecial(BuildingUnit currentUnit, float damage, float enemyLifes)
	{
		bool isChance = false;

		switch (type)
		{
		case BuildingUnitSpecial.Type.Resources:
		case BuildingUnitSpecial.Type.Healing:
			// OnKill triggers when the damage is at least the enemy's lifes (lifes 30, damage 30).
			// OnHit triggers when the enemy survives the hit.
			if ((enemyLifes - damage) <= 0 && actionType == BuildingUnitSpecial.HitType.OnKill)
			{
				isChance = true;
			}
			if ((enemyLifes - damage) > 0 && actionType == BuildingUnitSpecial.HitType.OnHit)
			{
				isChance = true;
			}

			break;
		}
		
		calcSpecialResultChance = isChance;
	}
	
	public virtual void calc(BuildingUnit unit)
	{
		bool isChance = UnitSpecial.chance(specialChance);
		
		switch (type)
		{
		case BuildingUnitSpecial.Type.CreateUnit:
			if (isChance)
			{
				// Sequential picking starts from -1, so with three units the index goes 0, 1, 2
				// and then wraps to 0. A failed roll leaves the index unchanged.
				if (randomUnit)
				{
					unitIndex = Random.Range(0, units.Length);
				} else
				{
					unitIndex++;
					if (unitIndex >= units.Length)
					{
						unitIndex = 0;
					}
				}
			}
			break;
		}
		
		calcResultChance = isChance;
	}

	public virtual bool checkLinked(List<SpecialItemConfig> unitSpecial)
	{
		// Returns false if any owned special lists this item's index among its linkedItems. An
		// empty list always gives true.
		for (int i = 0; i < unitSpecial.Count; i++)
		{
			for (int j = 0; j < unitSpecial[i].linkedItems.Length; j++)
			{
				if (unitSpecial[i].linkedItems[j].index == index)
				{
					return false;
				}
			}
		}

		return true;
	}
}
