[System.Serializable]
public class StorageUnit
{
    public int branch;
    public int level;
    public UnitDataBranchType type;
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
        this.branch = ((int)vec.x);
        this.level = ((int)vec.y);
        this.type = this.convertType(UnityEngine.Mathf.RoundToInt(vec.z));
    }
    public virtual UnityEngine.Vector3 ToVector3()
    {
        return new UnityEngine.Vector3(((float)this.branch), ((float)this.level), ((float)this.convertType(this.type)));
    }
    private UnitDataBranchType convertType(int value)
    {
        UnitDataBranchType result = UnitDataBranchType.Any;
        int input = value;
        if (input == 0)
        {
            result = UnitDataBranchType.Any;
        }
        else if (input == 1)
        {
            result = UnitDataBranchType.Unit;
        }
        else if (input == 2)
        {
            result = UnitDataBranchType.Tower;
        }
        else if (input == 3)
        {
            result = UnitDataBranchType.Magic;
        }
        return result;
    }
    private int convertType(UnitDataBranchType value)
    {
        int result = 0;
        UnitDataBranchType input = value;
        if (input == UnitDataBranchType.Any)
        {
            result = 0;
        }
        else if (input == UnitDataBranchType.Unit)
        {
            result = 1;
        }
        else if (input == UnitDataBranchType.Tower)
        {
            result = 2;
        }
        else if (input == UnitDataBranchType.Magic)
        {
            result = 3;
        }
        return result;
    }
}
