/// <summary>
/// Serializable record of a unit slot: a branch, a level and a branch type. It can be packed into a
/// Vector3 and read back. Types map to the codes 0 Any, 1 Unit, 2 Tower and 3 Magic in both
/// directions.
/// </summary>
[System.Serializable]
public class StorageUnit
{
    public int branch;
    public int level;
    public UnitDataBranchType type;
    /// <summary>
    /// Built from a BuildingUnit, the type is always Unit regardless of the building.
    /// </summary>
    public StorageUnit(BuildingUnit unitInfo)
    {
        this.branch = unitInfo.branch;
        this.level = unitInfo.level;
        this.type = UnitDataBranchType.Unit;
    }
    public StorageUnit(int branch, int level, int type)
    {
        this.branch = branch;
        this.level = level;
        this.type = this.convertType(type);
    }
    public StorageUnit(int branch, int level, UnitDataBranchType type)
    {
        this.branch = branch;
        this.level = level;
        this.type = type;
    }
    public StorageUnit(UnityEngine.Vector3 vec)
    {
        // The casts truncate branch and level, while the type code is rounded. For example, (2.7,
        // 4.0, 1.6) gives branch 2, level 4 and Tower.
        this.branch = ((int)vec.x);
        this.level = ((int)vec.y);
        this.type = this.convertType(UnityEngine.Mathf.RoundToInt(vec.z));
    }
    /// <summary>
    /// Round trip: StorageUnit(3, 5, Tower) packs to (3, 5, 2), which the Vector3 constructor reads
    /// back unchanged.
    /// </summary>
    public virtual UnityEngine.Vector3 ToVector3()
    {
        return new UnityEngine.Vector3(((float)this.branch), ((float)this.level), ((float)this.convertType(this.type)));
    }
    private UnitDataBranchType convertType(int value)
    {
        // Any integer outside 0..3 falls back to Any.
        UnitDataBranchType result = UnitDataBranchType.Any;
        if (value == 0)
        {
            result = UnitDataBranchType.Any;
        }
        else if (value == 1)
        {
            result = UnitDataBranchType.Unit;
        }
        else if (value == 2)
        {
            result = UnitDataBranchType.Tower;
        }
        else if (value == 3)
        {
            result = UnitDataBranchType.Magic;
        }
        return result;
    }
    private int convertType(UnitDataBranchType value)
    {
        // Enum values other than the four listed map to 0.
        int result = 0;
        if (value == UnitDataBranchType.Any)
        {
            result = 0;
        }
        else if (value == UnitDataBranchType.Unit)
        {
            result = 1;
        }
        else if (value == UnitDataBranchType.Tower)
        {
            result = 2;
        }
        else if (value == UnitDataBranchType.Magic)
        {
            result = 3;
        }
        return result;
    }
}
