/*
 * Static helpers for unit special abilities: effect prefab names, a percent roll, a unit filter
 * and lookups into a BuildingUnit's special list. Every typed getter goes through getSpecial,
 * which picks the first entry of the requested type, runs its calc for the unit and hands it back
 * only if its chance result holds. The Healing, Hit, Resources, Block and Rage getters then also
 * call calcSpecial with combat values when getResultChance reports true again.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class UnitSpecial
{
    /// <summary>
    /// Effect prefab names, one per special outcome, shared by all instances.
    /// </summary>
    [NonSerialized]
    public static string critPrefab = "Crit";

    [NonSerialized]
    public static string hitDamagePrefab = "HitDamage";

    [NonSerialized]
    public static string rageDamagePrefab = "RageDamage";

    [NonSerialized]
    public static string blockDamagePrefab = "BlockDamage";

    [NonSerialized]
    public static string healingPrefab = "Healing";

    [NonSerialized]
    public static string healingRadiusPrefab = "HealingRadius";

    [NonSerialized]
    public static string teleportPrefab = "Teleport";

    [NonSerialized]
    public static string castUnitPrefab = "CastUnit";

    [NonSerialized]
    public static string captureUnitPrefab = "CaptureUnit";

    [NonSerialized]
    public static string uncaptureUnitPrefab = "UncaptureUnit";

    [NonSerialized]
    public static string resourcesOnKillPrefab = "ResourcesOnKill";

    [NonSerialized]
    public static string freezePrefab = "Freeze";

    /// <summary>
    /// This is a percent roll. The draw is a float in [1, 100], so value 25 succeeds when the draw
    /// is at most 25, about 24 percent of the time. Any value below 1 never succeeds, zero or
    /// negative values are rejected outright, and 100 or more always succeeds.
    /// </summary>
    public static bool chance(float value)
    {
        return UnityEngine.Random.Range(1f, 100f) <= value && value > 0f;
    }

    /// <summary>
    /// None accepts every unit without reading include. Branch needs an include entry with the same
    /// branch, and BranchAndLevel also needs the same level. Under both, the entry's type must
    /// match unless the unit's type is Any, and an empty include list rejects.
    /// </summary>
    public static bool filterUnit(StorageUnit unit, StorageUnit[] include, BuildingUnitSpecial.UnitFilter filter)
    {
        if (filter == BuildingUnitSpecial.UnitFilter.None)
            return true;

        int i = 0;
        int count = include.Length;
        while (i < count)
        {
            if (filter == BuildingUnitSpecial.UnitFilter.Branch && include[i].branch == unit.branch && (unit.type == UnitDataBranchType.Any || unit.type == include[i].type))
                return true;

            if (filter == BuildingUnitSpecial.UnitFilter.BranchAndLevel && include[i].branch == unit.branch && include[i].level == unit.level && (unit.type == UnitDataBranchType.Any || unit.type == include[i].type))
                return true;

            i++;
        }

        return false;
    }

    public static void showSpecial(string name, Transform tr)
    {
    }

    /// <summary>
    /// Returns null when the unit, its special or the special's list is null.
    /// </summary>
    public static SpecialItemConfig getSpecial(BuildingUnit currentUnit, BuildingUnitSpecial.Type type)
    {
        if (RuntimeServices.EqualityOperator(currentUnit, null))
            return null;
        else
        {
            var currentSpecial = currentUnit.special;

            if (RuntimeServices.EqualityOperator(currentSpecial, null))
                return null;
            else if (RuntimeServices.op_Equality(currentSpecial.list, null))
                return null;
            else
            {
                for (int i = 0; i < currentSpecial.list.Length; i++)
                {
                    // Only the first non-null entry of the matching type is considered. If its
                    // chance fails, the search stops with null instead of trying later entries of
                    // the same type.
                    if (currentSpecial.list[i] != null && currentSpecial.list[i].type == type)
                    {
                        // calc is invoked for this unit before getResultChance is read, even when
                        // the entry is then rejected.
                        currentSpecial.list[i].calc(currentUnit);

                        if (!currentSpecial.list[i].getResultChance())
                            return null;

                        return currentSpecial.list[i];
                    }
                }

                return null;
            }
        }
    }

    /// <summary>
    /// The aura, freeze, teleport, friend-healing, cast, capture and block-capture getters return
    /// getSpecial's result with no further calculation.
    /// </summary>
    public static SpecialItemConfig getAuraSpeed(BuildingUnit currentUnit)
    {
        return getSpecial(currentUnit, BuildingUnitSpecial.Type.AuraSpeed);
    }

    public static SpecialItemConfig getAuraDamage(BuildingUnit currentUnit)
    {
        return getSpecial(currentUnit, BuildingUnitSpecial.Type.AuraDamage);
    }

    public static SpecialItemConfig getAuraShield(BuildingUnit currentUnit)
    {
        return getSpecial(currentUnit, BuildingUnitSpecial.Type.AuraShield);
    }

    public static SpecialItemConfig getFreeze(BuildingUnit currentUnit)
    {
        return getSpecial(currentUnit, BuildingUnitSpecial.Type.Freeze);
    }

    public static SpecialItemConfig getTeleport(BuildingUnit currentUnit)
    {
        return getSpecial(currentUnit, BuildingUnitSpecial.Type.Teleport);
    }

    public static SpecialItemConfig getHealing(BuildingUnit currentUnit, float damage, float enemyLifes)
    {
        SpecialItemConfig item = getSpecial(currentUnit, BuildingUnitSpecial.Type.Healing);

        if (item == null)
        {
            return null;
        }
        else
        {
            // getSpecial has already required getResultChance to be true. Here calcSpecial
            // receives the damage and enemyLifes values.
            if (item.getResultChance())
            {
                item.calcSpecial(currentUnit, damage, enemyLifes);
            }

            return item;
        }
    }

    public static SpecialItemConfig getHitDamage(BuildingUnit currentUnit, StorageUnit enemyUnit)
    {
        SpecialItemConfig item = getSpecial(currentUnit, BuildingUnitSpecial.Type.Hit);

        if (item == null)
        {
            return null;
        }
        else
        {
            if (item.getResultChance())
            {
                // Hit is calculated against the enemy's StorageUnit instead of numeric combat
                // values.
                item.calcSpecial(currentUnit, enemyUnit);
            }

            return item;
        }
    }

    public static SpecialItemConfig getResourcesOnKill(BuildingUnit currentUnit, float damage, float enemyLifes)
    {
        SpecialItemConfig item = getSpecial(currentUnit, BuildingUnitSpecial.Type.Resources);

        if (item == null)
        {
            return null;
        }
        else
        {
            if (item.getResultChance())
            {
                // Resources takes the same damage and enemyLifes inputs as Healing.
                item.calcSpecial(currentUnit, damage, enemyLifes);
            }

            return item;
        }
    }

    public static SpecialItemConfig getBlockDamage(BuildingUnit currentUnit, StorageUnit enemyUnit)
    {
        SpecialItemConfig item = getSpecial(currentUnit, BuildingUnitSpecial.Type.Block);

        if (item == null)
        {
            return null;
        }
        else
        {
            if (item.getResultChance())
            {
                // As with Hit, Block works from the enemy StorageUnit. The entry is returned even
                // if calcSpecial is skipped.
                item.calcSpecial(currentUnit, enemyUnit);
            }

            return item;
        }
    }

    public static SpecialItemConfig getRageDamage(BuildingUnit currentUnit, float lifesMax)
    {
        SpecialItemConfig item = getSpecial(currentUnit, BuildingUnitSpecial.Type.Rage);

        if (item == null)
        {
            return null;
        }
        else
        {
            if (item.getResultChance())
            {
                // Rage is calculated from lifesMax alone.
                item.calcSpecial(currentUnit, lifesMax);
            }

            return item;
        }
    }

    public static SpecialItemConfig getHealingFriends(BuildingUnit currentUnit)
    {
        return getSpecial(currentUnit, BuildingUnitSpecial.Type.HealingFriends);
    }

    public static SpecialItemConfig getCastUnit(BuildingUnit currentUnit)
    {
        return getSpecial(currentUnit, BuildingUnitSpecial.Type.CreateUnit);
    }

    public static SpecialItemConfig getCaptureUnit(BuildingUnit currentUnit)
    {
        return getSpecial(currentUnit, BuildingUnitSpecial.Type.Capture);
    }

    public static SpecialItemConfig getUncaptureUnit(BuildingUnit currentUnit)
    {
        return getSpecial(currentUnit, BuildingUnitSpecial.Type.BlockCapture);
    }
}
