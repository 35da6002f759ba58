using UnityEngine;

// The hero of the menu, holding its skill effects (LaserSkillMain, BakingSkillMain).
public class HeroMain : MonoBehaviour
{
	public static HeroMain Instance;

	public void Awake()
	{
		Instance = this;
	}

	public void OnDestroy()
	{
		if (Instance == this) Instance = null;
	}
}
