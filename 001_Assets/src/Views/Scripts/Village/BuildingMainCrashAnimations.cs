// One crash animation of a building: played once when its lifes (in percent) fall to this value.
[System.Serializable]
public class BuildingMainCrashAnimations
{
	public string animation;
	public float lifes;
	public bool played;
}
