/*
 * A loading screen that reads the pending level number from the "Level" pref and loads that level,
 * or opens the menu if the number is not positive. For a level it clears "Level", saves it as
 * "LastLevel" and sets the online mode. It then loads the map scene, adds the "mapPreloader"
 * scene, waits for Players to initialize, reports ready, fades and starts the level. Static
 * methods drive a slider on a separate StaticLoader object: setProgressSteps resets the count and
 * addProgressValue advances it. hideStaticLoader works only after init has set _loader.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Loader : MonoBehaviourExt
{
	[System.NonSerialized]
	public static Loader _loader;
	public bool onLevelLoad = true;
	AsyncOperation async;
	int loadingLevel;
	[System.NonSerialized]
	static int steps;
	[System.NonSerialized]
	static float currentStep;
	[System.NonSerialized]
	static GameObject staticLoader;
	public Transform trMainLoader;
	public UITexture levelSprite;
	UISpriteAnimation uiSpriteAnimation;
	UISprite uiSpriteLoading;

	public static void updateValue()
	{
		if(staticLoader != null)
		{
			UISlider uiSlider = staticLoader.GetComponentInChildren(typeof(UISlider)) as UISlider;
			if(uiSlider)
			{
				// A zero step count becomes 1 so the division cannot fail; setProgressSteps(4)
				// followed by three addProgressValue calls gives a slider value of 0.75.
				if(steps == 0)
					steps = 1;
				
				uiSlider.sliderValue = currentStep / steps;
			}
		}
	}
	
	public static void addProgressValue()
	{
		currentStep++;
		updateValue();
	}
	
	public static void setProgressSteps(int steps)
	{
		Loader.steps = steps;
		currentStep = 0;
		updateValue();
	}
	
	public static void showStaticLoader()
	{
		if(staticLoader != null)
		{
			staticLoader.SetActive(true);
			SFXPlayer.StopMusic();
			Garbage.PreloadScene();
		}
	}

	public virtual IEnumerator hideStaticLoaderYield ()
	{
		yield return new WaitForSeconds(1f);
		Transition.play(TransitionStyle.Fade, 5, true);
		yield return new WaitForSeconds(2.5f);
		
		GameObject loaderObject = GameObject.Find("/StaticLoader");
		if(loaderObject != null)
			loaderObject.SetActive(false);
	}

	public static void hideStaticLoaderGO()
	{
		MainLoader.setLoadPrefs();
		
		GameObject loaderObject = GameObject.Find("/StaticLoader");
		if(loaderObject != null)
			loaderObject.SetActive(false);
	}
	
	public static void hideStaticLoader()
	{
		MainLoader.setLoadPrefs();
		
		// If init never ran, nothing is hidden and the static loader stays visible.
		if(_loader != null)
			_loader.StartCoroutine(_loader.hideStaticLoaderYield());
	}
	
	public static void hideLevelLoader()
	{
		Destroy(GameObject.Find("/Loader"));
	}
	
	public virtual void init ()
	{
		_loader = this;
	}
	
	public override void Start () 
	{
		// The field is static, so the lookup runs once and the static progress methods keep using
		// it in later scenes.
		if(staticLoader == null)
			staticLoader = GameObject.Find("/StaticLoader");
	
		if(!onLevelLoad)
			return;
		
		init();
		SFXPlayer.StopMusic();
		// Keeps the loader alive while LoadLevelAsync replaces the scene, so startLoad can run to
		// its end.
		DontDestroyOnLoad(this);
		loadLevel();
	}
	
	void loadLevel()
	{
		loadingLevel = PlayerPrefsExt.GetInt("Level", 0);

		TipItem tipItem = Tips.getTip();
		tipItem.publish();

		// An unset "Level" defaults to 0, which fails this check and sends the player to the menu.
		if(isLevelOpen(loadingLevel) == true)
		{
			PlayerPrefsExt.SetInt("Level", 0);
			PlayerPrefsExt.SetInt("LastLevel", loadingLevel);
			int multi = PlayerPrefsExt.GetInt("LevelMulti", 0);
			if(multi == 1)
			{
				Network.maxConnections = 2;
				NetworkSolutionView.onlineMode = true;
				// In multiplayer, loading starts here only for Photon or skirmish mode; otherwise
				// no coroutine is started.
				if(NetworkSolutionReference.multiplayerMode == MultiplayerMode.PHOTON || NetworkSolutionView.skirmishMode)
					StartCoroutine(startLoad(loadingLevel));
			} else
			{
				NetworkSolutionView.onlineMode = false;
				StartCoroutine(startLoad(loadingLevel));
			}
		} else
		{
			Debug.LogError("start menu");
			LoadMenu.startMenu();
			Destroy(gameObject);
		}
	}
	
	IEnumerator startLoad (int level)
	{
		levelSprite.material = null;
		levelSprite.material = new Material(Shader.Find("Unlit/Transparent Colored"));
		// The image is picked by level number; for example, level 3 loads
		// "Data/Interface/MapsImages/3".
		levelSprite.material.mainTexture = Resources.Load("Data/Interface/MapsImages/" + level) as Texture;
		levelSprite.color = Color.white;
		
		NetworkSolutionMain.Reset();
		NetworkSolutionMain.ResetBuffer();
		
		// Wait for one frame to show the main and level sprites
		yield return null;

		Garbage.PreloadScene();
		yield return new WaitForSeconds(1f);
		Garbage.Collect();
		
		yield return null;
		
		AsyncOperation async = null;
		
		Application.backgroundLoadingPriority = ThreadPriority.Low;
		// Replaces the current scene with "map" plus the level number and polls every 0.3 seconds
		// until it is done.
		async = Application.LoadLevelAsync("map"+level);		
		while (!async.isDone) yield return new WaitForSeconds(0.3f);
		
		yield return null;

		Application.backgroundLoadingPriority = ThreadPriority.Low;
		async = Application.LoadLevelAdditiveAsync("mapPreloader");
		while (!async.isDone) yield return new WaitForSeconds(0.3f);

		// Waits frame by frame until Players._players exists and reports inited before sending the
		// ready status.
		while(Players._players == null)
			yield return null;

		while(Players._players.inited == false)
			yield return null;

		yield return new WaitForSeconds(1f);
		
		MainLoader.sendStatus(App.playerId, SendStatus.Ready);

		Transition.play(TransitionStyle.Fade, 4, true);
		
		yield return new WaitForSeconds(2f);

		// Restores normal time before App.onLoadBegin takes over.
		Time.timeScale = 1f;
		App.onLoadBegin(level, 2);

		if(trMainLoader != null)
			Destroy(trMainLoader.gameObject);
	}
	
	bool isLevelOpen(int level)
	{
		return level > 0;
	}
}
