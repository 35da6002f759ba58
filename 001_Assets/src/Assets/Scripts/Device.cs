// What the game assumes of the device: slow when the player turned visual effects off
// (Application.prefs.visualEffects, 1 by default).
public static class Device
{
	public static bool isSlow()
	{
		return PlayerPrefsExt.GetInt("Application.prefs.visualEffects", 1) == 0;
	}
}
