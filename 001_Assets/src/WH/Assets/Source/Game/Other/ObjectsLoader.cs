/// <summary>
/// Serializable component whose constructor and Awake do no work.
/// </summary>
[System.Serializable]
public class ObjectsLoader : MonoBehaviourExt
{
	public ObjectsLoader() : base()
	{
	}

	/// <summary>
	/// The new modifier hides any inherited Awake rather than overriding it.
	/// </summary>
	public virtual new void Awake()
	{
	}
}
