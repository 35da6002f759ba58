/// <summary>
/// Component holding a button name and a callable event on a GameObject.
/// </summary>
[UnityEngine.AddComponentMenu("Storage/Button")]
[System.Serializable]
public class StorageButton : UnityEngine.MonoBehaviour
{
    public string buttonName;
    public Boo.Lang.ICallable @event;
    public StorageButton()
    {
    }
    public virtual void Main()
    {
    }
}
