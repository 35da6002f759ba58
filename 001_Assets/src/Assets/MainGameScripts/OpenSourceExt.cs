/*
 * Shows the store review prompt unless a stored answer rules it out; the static currentLevel holds
 * the level of the latest request, so a callback from an instance whose level differs is ignored.
 */
using UnityEngine;

[System.Serializable]
public class OpenSourceExt : MonoBehaviourExt
{	
	[System.NonSerialized]
	public static int currentLevel;
	public int level;
	private void askedForReview(int answer)
	{
		if(currentLevel != level)
			return;

		if(answer == 1)
		{
			// Answer 1 opens the store link and, like 3, ends all later prompts; answer 2 ends
			// prompts only for this level.
			PlayerPrefsExt.SetInt("askForReview.value", 1);
			Application.OpenURL(App.getAppStoreLink());
		}
		else
		{
			if(answer == 2)
				PlayerPrefsExt.SetInt("askForReview.value", 2);
			
			if(answer == 3)
				PlayerPrefsExt.SetInt("askForReview.value", 3);
			
			if(answer==2||answer==3)
				PlayerPrefsExt.SetInt("askForReview.asked" + (level), 1);

		}
	}

	virtual public void AskForReview(GameObject castObject)
	{
		currentLevel = level;
		
		int value = PlayerPrefsExt.GetInt("askForReview.value", 0);
		
		if(value==1||value==3)
			return;
		
		if (value == 2)
		{
			int  asked = PlayerPrefsExt.GetInt("askForReview.asked" + (level), 0);
			
			if(asked==1)
				return;			
		}
		
		EtceteraExt.askForReview(askedForReview);
	}
}
