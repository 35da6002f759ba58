using UnityEngine;

// A step of the menu tutorial: OnAction sets the prefs keys[i] to values[i] and tells the interface.
public class MenuTutorialTrigger : MonoBehaviour
{
	public string[] keys = new string[0];
	public int[] values = new int[0];

	public void OnAction()
	{
		for (int i = 0; i < keys.Length && i < values.Length; i++)
		{
			PlayerPrefsExt.SetInt(keys[i], values[i]);
		}
		GlobalEvents.OnSetKey();
	}
}
