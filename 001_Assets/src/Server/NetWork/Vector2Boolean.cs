// Which axes (x, y) a setting applies to.
[System.Serializable]
public struct Vector2Boolean
{
	public bool x;
	public bool y;
}
