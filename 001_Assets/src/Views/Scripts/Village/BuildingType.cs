/// <summary>
/// Players.Start finds each player's castle by the Castle value.
/// </summary>
[System.Serializable]
public enum BuildingType
{
	Castle,
	Turret
}
