/// <summary>
/// Забрать достижения.
/// </summary>
using UnityEngine;
using Boo.Lang.Runtime;
using System;

[System.Serializable]
public class Achievements : MonoBehaviourExt
{
	/// <summary>
	/// Тип достижения.
	/// </summary>
	[System.Serializable]
	public enum Type
	{
		/// <summary>
		/// Глобальный счетчик, не сбрасываемый между уровнями.
		/// </summary>		
		Global,
		/// <summary>
		/// Локальный счетчик, который сбрасывается в начале и в конце уровня.
		/// </summary>		
		Local,
	}
	
	/// <summary>
	/// Режим повтора достижения.
	/// </summary>
	[System.Serializable]
	public enum RepeatType
	{
		/// <summary>
		/// Один раз.
		/// </summary>		
		Once,
		/// <summary>
		/// Многократно.
		/// </summary>		
		Repeat,
	}
	
	/// <summary>
	/// Тип счетчика достижения.
	/// </summary>
	[System.Serializable]
	public enum CounterType
	{
		/// <summary>
		/// Обычный счетчик.
		/// </summary>
		Normal,
		
		/// <summary>
		/// Достижение по временному таймеру.
		/// </summary>		
		Timer,
	}
	
	[System.NonSerialized]
	public static int playerId = 0;
	/// <summary>
	/// Keys added by register and registerGroup during this run. They are held in memory only, so
	/// the list starts empty each run and is what RestoreToGameCenter and clear walk over.
	/// </summary>
	[System.NonSerialized]
	static string[] keys = new string[0];
	/// <summary>
	/// Group ids from registerGroup, in call order and with duplicates kept. It is one shared list,
	/// and clear tries each id against every key.
	/// </summary>
	[System.NonSerialized]
	static int[] groups = new int[0];
	
	[System.NonSerialized]
	public static int currentLevelId = 0;
	/// <summary>
	/// Time.time at the latest OnLevelStart. Timer achievements measure elapsed seconds from here,
	/// or from game start if no level has started yet.
	/// </summary>
	[System.NonSerialized]
	static float startTimer = 0;
	
	[System.NonSerialized]
	static int keyIndex = 0;
	[System.NonSerialized]
	static int groupIndex = 0;

	/// <summary>
	/// The keys come from the config hierarchy, not from the keys array filled by register.
	/// </summary>
	static public string[] getKeys (bool all)
	{
		return AchievementsConfig.getKeys(all);
	}

	/// <summary>
	/// Reports each registered key that is already completed as 100 percent. Keys not registered in
	/// this run are skipped even if stored as completed, and a key listed twice is reported twice.
	/// </summary>
	static public void RestoreToGameCenter ()
	{
		for(var i=0;i<keys.Length;i++) {
			if(isCompleted(1,keys[i])) {
				GameCenter.reportAchievement(keys[i],100);
			}
		}
	}
	
	/// <summary>
	/// Stores the target count and the three enum names as strings under Achievement.&lt;key&gt;.*;
	/// for Timer counters the count is the time limit in seconds. Registering again overwrites
	/// these settings, but progress and completion values, kept under other options, remain.
	/// </summary>
	static public void register (Type type, RepeatType repeatType, CounterType counterType, string key, int count)
	{
		setInt(key,"count",count);
		
		setString(key,"type",type.ToString());
		setString(key,"repeatType",repeatType.ToString());
		setString(key,"counterType",counterType.ToString());
		
		insertKey(key);
	}
	
	static public void registerGroup (Type type, RepeatType repeatType, string key, int group, int groupCount)
	{
		// A group id of 0 or less is ignored: nothing is stored or listed.
		if (group>0) {
	
			setInt(key,"group."+group+".count",groupCount);

			setString(key,"group."+group+".repeatType",repeatType.ToString());
			setString(key,"group."+group+".type",type.ToString());

			// Each call appends the key again, so a key with several groups appears once per call
			// in keys.
			insertKey(key);

			groupIndex++;

			var _groups = new int[groups.Length+1];
			
			var _i=0;
			for(_i=0;_i<groups.Length;_i++) {
				_groups[_i] = groups[_i];
			}
			_groups[_i] = group;
			
			groups = _groups;
		}
	}
	
	/// <summary>
	/// Grows keys by one by copying into a new array; there is no duplicate check.
	/// </summary>
	static void insertKey (string key)
	{
		keyIndex++;

		var _keys = new string[keys.Length+1];
		
		var _i=0;
		for(_i=0;_i<keys.Length;_i++) {
			_keys[_i] = keys[_i];
		}
		_keys[_i] = key;
		
		keys = _keys;		
	}
	
	/// <summary>
	/// Сработать достижение.
	/// </summary>
	/// <param name='playerId'>
	/// Player identifier.
	/// </param>
	/// <param name='key'>
	/// Key.
	/// </param>
	static public void make (int playerId, string key)
	{
		if (NetworkSolutionView.onlineMode) {
			return;
		}

		if (Players.isBot(playerId)) {
			return;
		}

		// The passed id is replaced by 1 after the bot check, so progress for every non-bot player
		// shares one slot; the other methods below do the same.
		playerId = 1;

		// Counts completions, e.g. 0 becomes 1 on the first make and 2 on the second; isCompleted
		// only tests for at least 1.
		setInt(key,playerId+".completed",getInt(key,playerId+".completed")+1);

		// The config item reports to GameCenter when the player is authenticated; the event is
		// raised either way.
		AchievementsConfig.make(playerId,key);
		
		GlobalEvents.OnAchievementMake(key);
	}

	/// <summary>
	/// Проверяет выполнено ли достижение
	/// </summary>
	static public bool isCompleted (int playerId, string key)
	{
		playerId = 1;
		return getInt(key,playerId+".completed")>=1;
	}

	static public bool isRecommended (int playerId, string key)
	{
		playerId = 1;
		// Recommended only when the player level is strictly higher, e.g. a level of 5 against a
		// configured 5 gives false and 6 gives true; a key with no config item counts as level 0.
		var level = PlayerInfo.resources.level;
		var aLevel = AchievementsConfig.getLevel(key);
		return level>aLevel;
	}

	static public bool isLevelMap (int playerId, int levelId, string key)
	{
		playerId = 1;
		// A key with no config item yields 0, so it matches only levelId 0.
		var levelMapId = AchievementsConfig.getLevelMapId(key);
		return levelMapId==levelId;
	}

	/// <summary>
	/// Увеличивает счетчик группы достижения для игрока, если он не бот.
	/// </summary>
	static public void waitGroup (int playerId, string key, int groupId)
	{
		if (Players.isBot(playerId)) {
			return;
		}
	
		playerId = 1;
		// This only increments; checkGroup decides when the target is reached. Unlike make and
		// checkGroup, it is not blocked in online mode.
		var current = getInt(key,"group."+groupId+".count."+playerId+".current")+1;
		setInt(key,"group."+groupId+".count."+playerId+".current",current);
	}

	/// <summary>
	/// Проверяет достижения групп.
	/// </summary>
	static public bool checkGroup (int playerId, string key, int groupId)
	{
		if (NetworkSolutionView.onlineMode) {
			return false;
		}

		if (Players.isBot(playerId)) {
			return false;
		}

		playerId = 1;
		// Once-groups stop after the key itself was completed by make; there is no separate
		// completion flag per group.
		if (getInt(key,playerId+".completed")>0 && 
			getString(key,"group."+groupId+".repeatType")==Achievements.RepeatType.Once.ToString()
		) {
			return false;	
		} 

		// Example with a group count of 3: after three waitGroup calls current is 3, so this
		// returns true and bumps current to 4, which never equals 3 again for Once, while Repeat
		// resets it to 0 to fire after three more.
		if (
			getInt(key,"group."+groupId+".count."+playerId+".current")==
			getInt(key,"group."+groupId+".count")
		) {

			var current = getInt(key,"group."+groupId+".count."+playerId+".current")+1;
			setInt(key,"group."+groupId+".count."+playerId+".current",current);

			if (getString(key,"group."+groupId+".repeatType")==RepeatType.Repeat.ToString()) {
				setInt(key,"group."+groupId+".count."+playerId+".current",0);
			}

			return true;
		} 

		return false;
	}

	static public bool check (int playerId, string key)
	{
		if (NetworkSolutionView.onlineMode) {
			return false;
		}

		if (Players.isBot(playerId)) {
			return false;
		}

		playerId = 1;

		// An unregistered key reads "" here, matches neither counter type and ends at return
		// false.
		var counterType = getString(key,"counterType");
		var repeatType = getString(key,"repeatType");

		if (getInt(key,playerId+".completed")>0 && repeatType==RepeatType.Once.ToString()) {
			return false;	
		} 
		
		if (counterType==CounterType.Timer.ToString()) {

			// Example: count 60, level started at Time.time 100. At 130 the elapsed 30 is under
			// 60, so it returns true; at 170 it falls through and returns false, as it does when
			// the count is 0 or less.
			float timer = getInt(key,"count");
			
			if (
				!(Time.time - startTimer >= timer) &&
				!(timer<=0)
			) {
				return true;
			}
		}
		
		if (counterType==CounterType.Normal.ToString()) {

			// Each call adds one. With count 3 the third call returns true; Repeat then resets to
			// 0, while Once keeps counting past 3 and never matches again.
			var current = getInt(key,"count."+playerId+".current")+1;
			setInt(key,"count."+playerId+".current",current);
				
			if (current==getInt(key,"count")) {

				if (repeatType==RepeatType.Repeat.ToString()) {
					setInt(key,"count."+playerId+".current",0);
				}

				return true;
			}
		}
		
		return false;
	}

	/// <summary>
	/// Срабатывает при старте уровня.
	/// </summary>
	static public void OnLevelStart (int levelId)
	{
		currentLevelId = levelId;
		
		startTimer = Time.time;

		// Local progress is wiped both here and in OnLevelEnd, so Local counters only span one
		// level.
		clear(Achievements.Type.Local);
	}
	
	/// <summary>
	/// Срабатывает при завершении уровня.
	/// </summary>
	static public void OnLevelEnd (int levelId)
	{	
		clear(Achievements.Type.Local);
	}
	
	/// <summary>
	/// Срабатывает при выигрыше уровня.
	/// </summary>
	static public void OnLevelWin (int levelId)
	{	
		
	}
	
	/// <summary>
	/// Срабатывает при проигрыше уровня.
	/// </summary>
	static public void OnLevelDefeat (int levelId)
	{	
		
	}
	
	/// <summary>
	/// For every listed key whose stored type matches, deletes the progress of player slots 1 to 5,
	/// then does the same for each group id whose stored group type under that key matches. A key
	/// and group pair never registered has type "", so it matches neither enum name. Targets and
	/// completed counts are kept.
	/// </summary>
	static void clear (Type type)
	{
		for(var i=0;i<keys.Length;i++) {
			var key = keys[i];
			if (PlayerPrefsExt.GetString("Achievement."+key+".type","")==type.ToString()) {
				for(var j=1;j<=5;j++) {
					PlayerPrefsExt.DeleteKey("Achievement."+key+".count."+j+".current");
				}
			}
			for(var j=0;j<groups.Length;j++) {
				var groupId = groups[j];
				if (PlayerPrefsExt.GetString("Achievement."+key+".group."+groupId+".type","")==type.ToString()) {
					for(var k=1;k<=5;k++) {
						PlayerPrefsExt.DeleteKey("Achievement."+key+".group."+groupId+".count."+k+".current");
					}
				}
			}
		}
	}
	
	/// <summary>
	/// All storage goes through PlayerPrefsExt under Achievement.&lt;key&gt;.&lt;option&gt;;
	/// missing ints read 0 and missing strings read "".
	/// </summary>
	static int getInt (string key, string option)
	{
		return PlayerPrefsExt.GetInt("Achievement."+key+"."+option,0);
	}
	
	static void setInt (string key, string option, int value)
	{
		PlayerPrefsExt.SetInt("Achievement."+key+"."+option,value);
	}
	
	static string getString (string key, string option)
	{
		return PlayerPrefsExt.GetString("Achievement."+key+"."+option,"");
	}
	
	static void setString (string key, string option, string value)
	{
		PlayerPrefsExt.SetString("Achievement."+key+"."+option,value);
	}
}
