// Which axes (x, y, z) a setting applies to.
[System.Serializable]
public struct Vector3Boolean
{
	/// <summary>
	/// All three flags default to false, so a fresh value applies to no axis.
	/// </summary>
	public bool x;
	public bool y;
	public bool z;
}
