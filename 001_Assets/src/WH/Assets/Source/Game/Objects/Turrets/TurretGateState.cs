/// <summary>
/// Tower gate states with fixed numbers 0 to 3, unchanged if reordered.
/// </summary>
[System.Serializable]
public enum TurretGateState
{
	Closed = 0,
	Opening = 1,
	Opened = 2,
	Closing = 3
}
