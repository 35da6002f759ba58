using UnityEngine;

// An achievement in a menu panel: OnPanelUpdate shows completed when the player has made it.
public class AchievementPanel : MonoBehaviour
{
	public string key = string.Empty;
	public GameObject completed;

	public void OnPanelUpdate()
	{
		if (completed != null) completed.SetActive(Achievements.isCompleted(1, key));
	}
}
