/// <summary>
/// Holds a PlayerResources value on a GameObject and calls its start method when the component
/// starts.
/// </summary>
[UnityEngine.AddComponentMenu("Storage/Resources")]
[System.Serializable]
public class StorageResources : UnityEngine.MonoBehaviour
{
    public PlayerResources value;
    public StorageResources()
    {
    }
    public virtual void Start()
    {
        this.value.start();
    }
    public virtual void Main()
    {
    }
}
