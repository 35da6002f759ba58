/*
 * Holds the achievement catalogue as child AchievementConfigItem objects and exposes it through
 * static methods that look items up by key. Awake, in play mode only, stores the instance in
 * _achievements and keeps it across scene loads. Every static method except make reads that field
 * without a null check, so they need an awakened instance. Lookups fall back to null, 0 or false
 * when no child has the key.
 */
using UnityEngine;

[System.Serializable]
public class AchievementsConfig : MonoBehaviourExt {

	// ----
	// Статические методы
	// ----

	[System.NonSerialized]
	public static AchievementsConfig _achievements;

	public override void OnEnable ()
	{

	}

	static public string getIcon (string key)
	{
		AchievementConfigItem item = _achievements.getItem(key);
		return item!=null?item.getIcon():null;
	}

	static public string getDescription (string key)
	{
		AchievementConfigItem item = _achievements.getItem(key);
		return item!=null?item.getDescription():null;
	}

	static public string getTitle (string key)
	{
		AchievementConfigItem item = _achievements.getItem(key);
		return item!=null?item.getTitle():null;
	}

	static public int getLevelMapId (string key)
	{
		AchievementConfigItem item = _achievements.getItem(key);
		return item!=null?item.getLevelMapId():0;
	}

	static public int getLevel (string key)
	{
		AchievementConfigItem item = _achievements.getItem(key);
		return item!=null?item.getLevel():0;
	}

	static public bool isSeparator (string key)
	{
		AchievementConfigItem item = _achievements.getItem(key);
		return item!=null?item.separator:false;
	}

	static public bool isHeader (string key)
	{
		AchievementConfigItem item = _achievements.getItem(key);
		return item!=null?item.headerOnly:false;
	}

	static public void make (int playerId, string key)
	{
		if (_achievements==null) return;
		AchievementConfigItem item = _achievements.getItem(key);
		if (item==null) return;
		item.make(playerId);
	}

	static public string[] getKeys (bool getAll)
	{
		return _achievements.getItemsKeys(getAll);
	}

	// ----
	// Описательная часть
	// ----

	public int index = 0;

	/// <summary>
	/// Counts the matching children first to size the array, then fills it in the same order;
	/// getAll false drops separators and headers. Both passes call GetComponentsInChildren, which
	/// by default skips inactive objects.
	/// </summary>
	string[] getItemsKeys (bool getAll)
	{
		AchievementConfigItem achievement = null;
		var i=0;
		foreach(AchievementConfigItem item in transform.GetComponentsInChildren(typeof(AchievementConfigItem))) {
			achievement = item;
			if ((getAll==false && achievement.separator==false && achievement.headerOnly==false) || getAll) {
				i++;
			}
		}

		string[] _keys = new string[i];

		i = 0;

		foreach(AchievementConfigItem item in transform.GetComponentsInChildren(typeof(AchievementConfigItem))) {
			achievement = item;
			if ((getAll==false && achievement.separator==false && achievement.headerOnly==false) || getAll) {
				_keys[i++] = achievement.key; 
			}
		}
		return _keys;
	}

	public virtual AchievementConfigItem getItem (string key)
	{
		// A linear search that returns the first child with an equal key, so later duplicates are
		// never found. The children list is fetched again on each step.
		for(int i = 0, len = GetComponentsInChildren<AchievementConfigItem>().Length; i < len; i++) {
			if(GetComponentsInChildren<AchievementConfigItem>()[i].key == key) {
				return GetComponentsInChildren<AchievementConfigItem>()[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Runs in play mode only; an instance that awakes later replaces the stored one.
	/// </summary>
	override public void Awake ()
	{
		if (!Application.isPlaying) {
			return;
		}
		DontDestroyOnLoad(this);
		_achievements = this;
	}

}
