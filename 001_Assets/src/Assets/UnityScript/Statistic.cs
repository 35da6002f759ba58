using System.Collections.Generic;

// Counters of the game. Values per player id (ValueType.resources: the player's resources, not a side) and key:
// the level's values kept in memory (init clears them) and the totals kept in prefs "Statistic.<id>.<key>".
public static class Statistic
{
	public enum ValueType
	{
		resources = -1,
	}

	private static Dictionary<string, float> local = new Dictionary<string, float>();

	public static void init()
	{
		local.Clear();
	}

	public static void addValue(Statistic.ValueType type, string key, int value)
	{
		addValue((int)type, key, value);
	}

	public static void addValue(int id, string key, int value)
	{
		setValueLocal(id, key, getValueFloat(id, key) + value);
		string prefsKey = "Statistic." + id + "." + key;
		PlayerPrefsExt.SetInt(prefsKey, PlayerPrefsExt.GetInt(prefsKey, 0) + value);
	}

	public static float getValueFloat(int id, string key)
	{
		float value;
		local.TryGetValue(id + "." + key, out value);
		return value;
	}

	public static void setValueLocal(int id, string key, float value)
	{
		local[id + "." + key] = value;
	}
}
