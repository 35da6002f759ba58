/// <summary>
/// Three serializable values, each naming one axis: XOnly, YOnly, ZOnly.
/// </summary>
[System.Serializable]
public enum MiscColliderSize
{
	XOnly,
	YOnly,
	ZOnly
}
