/*
 * Describes one achievement entry as a scene object set up in the inspector, which
 * AchievementsConfig finds among its children by key. Every getter returns its value only when key
 * is non-empty, otherwise null, an empty string or 0, so keyless separator and header entries give
 * no data.
 */
using UnityEngine;

/// <summary>
/// Achievement config item on event.
/// </summary>
[System.Serializable]
public class AchievementConfigItemOnEvent
{
	public PlayerResources cost;
	public int skillPoints = 0;
}

[System.Serializable]
[ExecuteInEditMode]
public class AchievementConfigItem : LocalizationSystem
{
	public string icon = "";
	public string key = "";
	public int level = 0;
	public int levelMapId = 0;
	public AchievementConfigItemOnEvent onEvent;
	public bool separator;
	public bool headerOnly;

	virtual public string getIcon ()
	{
		return key!=""?icon:null;
	}
	
	virtual public string getDescription ()
	{
		return key!=""?text:"";
	}
	
	virtual public string getTitle ()
	{
		return key!=""?title:"";
	}

	virtual public int getLevelMapId ()
	{
		return key!=""?levelMapId:0;
	}

	virtual public int getLevel ()
	{
		return key!=""?level:0;
	}

	/// <summary>
	/// Reports the achievement as 100 percent complete. When the player is not authenticated
	/// nothing is sent or queued here; Achievements.RestoreToGameCenter can report completed keys
	/// later.
	/// </summary>
	virtual public void make (int playerId)
	{
		if (GameCenter.isPlayerAuthenticated()) {
			GameCenter.reportAchievement(key,100);
		}
	}

	/// <summary>
	/// Marks entries in the scene view in half-transparent black: a wide bar to the right for
	/// separators and a small cube to the left for the others.
	/// </summary>
	virtual public void OnDrawGizmos ()
	{
		Gizmos.color = Color.black;
		Color color = Gizmos.color;
		color.a = 0.5f;
		Gizmos.color = color;

		if (separator) {
			Gizmos.DrawCube(transform.position+new Vector3(5.5f,0,0),new Vector3(15,0.5f,0.5f));
		} else {
			Gizmos.DrawCube(transform.position+new Vector3(-2,0,0),new Vector3(0.5f,0.5f,0.5f));
		}
	}

	override public void Main ()
	{
		
	}
}
