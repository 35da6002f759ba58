/// <summary>
/// Component that stores a single integer value on a GameObject.
/// </summary>
[UnityEngine.AddComponentMenu("Storage/Int")]
[System.Serializable]
public class StorageInt : UnityEngine.MonoBehaviour
{
    public int value;
    public StorageInt()
    {
    }
    public virtual void Main()
    {
    }
}
