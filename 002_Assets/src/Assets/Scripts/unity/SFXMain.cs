using UnityEngine;

// The sound settings of a scene: sounds tied to enabling/disabling objects play only in a level.
public class SFXMain : MonoBehaviour
{
	public static SFXMain instance;

	public void Awake()
	{
		instance = this;
	}

	public bool inGame()
	{
		return App.inGame;
	}
}
