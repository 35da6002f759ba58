// What the game knows of the device's player account (GameCenter login).
public static class SysInfo
{
	public static void UpdateAccountID(string id)
	{
		PlayerPrefsExt.SetString("SysInfo.accountID", id, PlayerPrefsExt.SetType.GLOBAL);
	}
}
