/*
 * Gathers the SkillItem components under this object on Awake and saves each one. Callers can then
 * refresh them all, which may also fire a menu tutorial trigger. On disable it asks MEService to
 * save user data.
 */
using UnityEngine;

[System.Serializable]
public class SkillsContainer : MonoBehaviourExt
{
	private SkillItem[] items;
	
	public MenuTutorialTrigger menuTutorialTrigger;

	public override void OnDisable()
	{
		MEService.Service.SaveUserData(Skills.onRegisterUser);
	}
	
	public override void Awake() 
	{
		// Passing true includes inactive children, so skills on hidden panels are also collected
		// and saved.
		var skills = GetComponentsInChildren(typeof(SkillItem), true);
		items = new SkillItem[skills.Length];
		
		int index = 0;
		foreach (SkillItem skillItem in skills)
		{
			items[index] = skillItem;
			index++;
		}
		
		skills = null;
		
		onRegisterUser();
	}
	
	/// <summary>
	/// Needs Awake to have filled items first. The trigger fires only when the MenuTutorial7
	/// preference is 1 and PlayerLevelPoints is 0.
	/// </summary>
	public virtual void updateValueExternal()
	{
		foreach (SkillItem skillItem in items)
		{
			skillItem.updateValue();
		}

		if (menuTutorialTrigger != null)
		{
			if (PlayerPrefsExt.GetInt("MenuTutorial7", 0) == 1 && PlayerPrefsExt.GetInt("PlayerLevelPoints", 0) == 0)
				menuTutorialTrigger.OnAction();
		}
	}
	
	private void onRegisterUser()
	{
		foreach (SkillItem skillItem in items)
		{
			skillItem.save();
		}
	}
}
