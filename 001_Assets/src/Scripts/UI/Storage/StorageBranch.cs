/// <summary>
/// Component holding one UnitDataBranchItem on a GameObject; setValue replaces the stored item.
/// </summary>
[UnityEngine.AddComponentMenu("Storage/Branch")]
[System.Serializable]
public class StorageBranch : UnityEngine.MonoBehaviour
{
    public UnitDataBranchItem branchItem;
    public StorageBranch()
    {
    }
    public virtual void setValue(UnitDataBranchItem stBranch)
    {
        this.branchItem = stBranch;
    }
    public virtual void Main()
    {
    }
}
