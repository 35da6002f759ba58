/// <summary>
/// Stores one string value on a GameObject, empty by default.
/// </summary>
[System.Serializable]
public class StorageString : UnityEngine.MonoBehaviour
{
    public string value;
    public StorageString()
    {
        this.value = string.Empty;
    }
    public virtual void Main()
    {
    }
}
