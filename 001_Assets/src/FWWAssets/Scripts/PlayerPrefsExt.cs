using UnityEngine;
using System.Security.Cryptography;
using System.Text;

// The game's layer over PlayerPrefs.
// A key lives in one place: device-wide under its bare name (keys written with SetType.Player / GLOBAL or with
// a SlotType, and keys written by plain PlayerPrefs), or else in the current save slot, stored as
// "SaveLoad.currentSlot." + slot + key (the form MainLoader.onSlotCreated writes by hand).
// Accessors without a slot type use the key's place: device-wide when the bare key exists, else the slot.
// Every int written here also gets a checksum (key + ".md5"), which GetIntSecure checks.
public static class PlayerPrefsExt
{
	// where a Set writes: Player and GLOBAL device-wide; the others in the key's place,
	// Max keeping the larger of the stored and the new value
	public enum SetType
	{
		Normal,
		Local,
		Slot,
		Sound,
		Max,
		Player,
		GLOBAL,
	}

	// device-wide space named on a Get or Set (save slot bookkeeping: SaveLoad.currentSlot, SlotsCount)
	public enum SlotType
	{
		Player,
		Sound,
	}

	private const string slotKey = "SaveLoad.currentSlot";
	private const string secureSuffix = ".md5";
	private const string secureSalt = "PlayerPrefsExt";

	/// <summary>
	/// A key already stored under its bare name wins. Otherwise the slot number goes in front of
	/// the key with no dot between them, so slot 2 and "Level" give "SaveLoad.currentSlot.2Level".
	/// </summary>
	private static string getKey(string key)
	{
		if (PlayerPrefs.HasKey(key)) return key;
		return slotKey + "." + PlayerPrefs.GetInt(slotKey, 0) + key;
	}

	private static string getKey(string key, SetType setType)
	{
		// Player and GLOBAL skip the lookup, so they write the bare name even for a key that was
		// never stored before.
		if (setType == SetType.Player || setType == SetType.GLOBAL) return key;
		return getKey(key);
	}

	private static void setIntAt(string prefsKey, int value)
	{
		PlayerPrefs.SetInt(prefsKey, value);
		// The checksum covers the resolved key as well as the value, so a value copied under
		// another key or slot fails GetIntSecure. For "Gold" set to 5, the hashed text is
		// "Gold5PlayerPrefsExt".
		PlayerPrefs.SetString(prefsKey + secureSuffix, Md5Sum(prefsKey + value + secureSalt));
	}

	public static int GetInt(string key)
	{
		return GetInt(key, 0);
	}

	public static int GetInt(string key, int defaultValue)
	{
		return PlayerPrefs.GetInt(getKey(key), defaultValue);
	}

	public static int GetInt(string key, int defaultValue, SlotType slotType)
	{
		// Always reads the bare key, never a slot key.
		return PlayerPrefs.GetInt(key, defaultValue);
	}

	public static void SetInt(string key, int value)
	{
		setIntAt(getKey(key), value);
	}

	public static void SetInt(string key, int value, SetType setType)
	{
		string prefsKey = getKey(key, setType);
		// Max writes when the key is missing, whatever the value. Otherwise it writes only when
		// the new value is strictly larger.
		if (setType == SetType.Max && PlayerPrefs.HasKey(prefsKey) && PlayerPrefs.GetInt(prefsKey, 0) >= value) return;
		setIntAt(prefsKey, value);
	}

	public static void SetInt(string key, int value, SetType setType, SlotType slotType)
	{
		setIntAt(key, value);
	}

	public static int GetIntSecure(string key, int defaultValue)
	{
		string prefsKey = getKey(key);
		if (!PlayerPrefs.HasKey(prefsKey)) return defaultValue;
		int value = PlayerPrefs.GetInt(prefsKey, defaultValue);
		// A missing key and a failed checksum both give defaultValue, so an int written through
		// plain PlayerPrefs reads as the default.
		if (PlayerPrefs.GetString(prefsKey + secureSuffix, string.Empty) != Md5Sum(prefsKey + value + secureSalt)) return defaultValue;
		return value;
	}

	public static void SetIntSecure(string key, int value)
	{
		setIntAt(getKey(key), value);
	}

	public static float GetFloat(string key, float defaultValue)
	{
		return PlayerPrefs.GetFloat(getKey(key), defaultValue);
	}

	public static void SetFloat(string key, float value)
	{
		// Floats and strings are stored without a checksum.
		PlayerPrefs.SetFloat(getKey(key), value);
	}

	public static string GetString(string key, string defaultValue)
	{
		return PlayerPrefs.GetString(getKey(key), defaultValue);
	}

	public static void SetString(string key, string value)
	{
		PlayerPrefs.SetString(getKey(key), value);
	}

	public static void SetString(string key, string value, SetType setType)
	{
		PlayerPrefs.SetString(getKey(key, setType), value);
	}

	public static void DeleteKey(string key)
	{
		string prefsKey = getKey(key);
		PlayerPrefs.DeleteKey(prefsKey);
		// The checksum is removed along with the value, so no stale ".md5" entry is left behind.
		PlayerPrefs.DeleteKey(prefsKey + secureSuffix);
	}

	public static string Md5Sum(string strToEncrypt)
	{
		byte[] bytes = new UTF8Encoding().GetBytes(strToEncrypt);
		byte[] hashBytes = MD5.Create().ComputeHash(bytes);
		string hashString = string.Empty;
		for (int i = 0; i < hashBytes.Length; i++)
		{
			// Each byte becomes two lowercase hex digits (0x0a gives "0a"), so MD5's 16 bytes give
			// 32 characters.
			hashString += System.Convert.ToString(hashBytes[i], 16).PadLeft(2, '0');
		}
		return hashString.PadLeft(32, '0');
	}
}
