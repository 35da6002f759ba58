/// <summary>
/// Holds one editable bool, value, added from the Storage/Boolean component menu.
/// </summary>
[UnityEngine.AddComponentMenu("Storage/Boolean")]
[System.Serializable]
public class StorageBoolean : UnityEngine.MonoBehaviour
{
    public bool value;
    public StorageBoolean()
    {
    }
    public virtual void Main()
    {
    }
}
