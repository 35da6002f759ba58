// The example host: does Unity's part and no more. It registers the scenes the game loads by name (built in code,
// example/Scenes), loads the first scene and runs frames; it answers the first-run Language window as a player
// would (a click on a language button) and prints what the boot did. With --level N it then starts that level the
// way the menu does and plays --seconds S (default 60) with the computer bot against a player that does nothing.
//   dotnet run --project example [-- --level N [--seconds S]]
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class Program
{
	// What the boot did, as seen from outside (printed here, checked by the tests).
	public class BootResult
	{
		public bool done;                    // menu loaded, static loader hidden, MainLoader's loading over
		public bool languageWindowShown;
		public string languageChosen;
		public readonly List<float> sliderValues = new List<float>();  // the static loader's progress bar: first value, then each change seen after a frame
		public GameObject staticLoader;
	}

	public static int Main(string[] args)
	{
		int level = 0;
		float seconds = 60f;
		// A flag given as the last argument, with no value after it, is ignored. Invariant culture
		// makes "--seconds 1.5" parse the same in every locale. A value that isn't a number throws
		// here.
		for (int i = 0; i + 1 < args.Length; i++)
		{
			if (args[i] == "--level") level = int.Parse(args[i + 1], CultureInfo.InvariantCulture);
			if (args[i] == "--seconds") seconds = float.Parse(args[i + 1], CultureInfo.InvariantCulture);
		}

		RegisterScenes();
		// "English" must be one of BootScenes.languages, or the Language window is never answered.
		BootResult boot = Boot("English");
		Console.WriteLine("== boot " + (boot.done ? "done" : "NOT done") + " at " + Time.realtimeSinceStartup.ToString("0.0", CultureInfo.InvariantCulture) + " s");
		Console.WriteLine("scenes loaded: " + string.Join(", ", Engine.loadedScenes));
		Console.WriteLine("language window shown: " + (boot.languageWindowShown ? "yes, answered " + boot.languageChosen : "no"));
		Console.WriteLine("static loader progress (per frame): " + string.Join(" -> ", boot.sliderValues.ConvertAll(v => v.ToString("0.00", CultureInfo.InvariantCulture))) + (boot.staticLoader.activeSelf ? " (shown)" : " (hidden)"));
		Console.WriteLine("unit config: " + (GlobalUnitList.unitDataConfig != null ? "/" + GlobalUnitList.unitDataConfig.name : "none"));
		Console.WriteLine("prefs: LoadCounterGlobal=" + PlayerPrefs.GetInt("LoadCounterGlobal", 0)
			+ " LoadCounter=" + PlayerPrefsExt.GetInt("LoadCounter", 0)
			+ " NewGame=" + PlayerPrefsExt.GetInt("NewGame", -1)
			+ " SaveLoad.currentSlot=" + PlayerPrefsExt.GetInt("SaveLoad.currentSlot", -1, PlayerPrefsExt.SlotType.Player)
			+ " SlotsCount=" + PlayerPrefs.GetInt("SlotsCount", 0)
			+ " LastLanguage=" + PlayerPrefs.GetString("LastLanguage", string.Empty)
			+ " CurrentGameTimer=" + PlayerPrefsExt.GetInt("CurrentGameTimer", -1)
			+ " ResourcesGold=" + PlayerPrefsExt.GetInt("ResourcesGold", 0)
			+ " ResourcesGems=" + PlayerPrefsExt.GetInt("ResourcesGems", 0));
		Console.WriteLine("language: " + Localization.instance.currentLanguage);
		Console.WriteLine("script exceptions: " + Engine.exceptions.Count);
		// A failed boot exits with 1. A level of 0 or less means boot only.
		if (!boot.done || level <= 0) return Quit(boot.done ? 0 : 1);

		// Difficulty 0 is what this run passes to StartLevel as the level's difficulty.
		bool started = StartLevel(level, 0);
		Console.WriteLine("== level " + level + (started ? " started" : " NOT started") + "; scenes: " + string.Join(", ", Engine.loadedScenes));
		if (!started) return Quit(1);
		Engine.RunSeconds(seconds);
		Console.WriteLine("== after " + seconds.ToString(CultureInfo.InvariantCulture) + " s of play");
		for (int playerId = 1; playerId <= 2; playerId++)
		{
			PlayerMain player = Players.getMain(playerId);
			if (player == null) { Console.WriteLine("player " + playerId + ": none"); continue; }
			// Counts only UnitMain entries of App.unitsList that belong to this player.
			int units = App.unitsList.FindAll(u => u is UnitMain && ((UnitMain)u).playerId == playerId).Count;
			Console.WriteLine("player " + playerId + (player.bot ? " (computer bot)" : " (idle player)")
				+ ": wood " + player.resources.wood + ", mana " + player.resources.mana + ", gold " + player.resources.gold
				+ ", units alive " + units + ", places left in his castle (top bar) "
				+ player.linkerCastleIcon.uiLabel.text);
		}
		Console.WriteLine("result: " + LevelResult());
		Console.WriteLine("script exceptions: " + Engine.exceptions.Count);
		return Quit(0);
	}

	// the player closes the game: scripts get OnApplicationQuit and the prefs are saved
	static int Quit(int code)
	{
		Application.Quit();
		return code;
	}

	// Registers every scene and prefab the game loads by name.
	public static void RegisterScenes()
	{
		BootScenes.Register();
		MapScenes.Register();
	}

	// The boot: loads the first scene and runs frames until the menu is loaded, the static loader hidden and
	// MainLoader's loading over (its last call, the Tapjoy connect, answered and its last 3 s waited).
	// A player answers the first-run Language window by clicking the button of this language.
	public static BootResult Boot(string language, float maxSeconds = 120f)
	{
		BootResult result = new BootResult();
		bool tapjoyConnected = false;
		// Subscribed before the first scene loads, so MainLoader's connect answer can't come
		// before anyone listens.
		Action connected = delegate { tapjoyConnected = true; };
		TapjoyPlugin.connectCallSucceeded += connected;
		Engine.LoadScene("main");
		result.staticLoader = GameObject.Find("/StaticLoader");
		UISlider slider = result.staticLoader.GetComponentInChildren(typeof(UISlider)) as UISlider;
		float lastValue = slider.sliderValue;
		result.sliderValues.Add(lastValue);
		// t counts game time in steps of Engine.frameTime, so maxSeconds is frames' worth of play,
		// not wall time. The loop ends early once done.
		for (float t = 0f; t < maxSeconds && !result.done; t += Engine.frameTime)
		{
			Engine.Step();
			if (slider.sliderValue != lastValue)
			{
				lastValue = slider.sliderValue;
				result.sliderValues.Add(lastValue);
			}
			// Any LocalizationChange on screen means the window is up. A button is clicked only
			// once in total, and only while its collider is enabled, as for a player's touch.
			foreach (LocalizationChange button in UnityEngine.Object.FindObjectsOfType(typeof(LocalizationChange)))
			{
				result.languageWindowShown = true;
				BoxCollider collider = button.GetComponent(typeof(BoxCollider)) as BoxCollider;
				if (result.languageChosen == null && button.language == language && collider.enabled)
				{
					result.languageChosen = language;
					button.gameObject.SendMessage("OnClick");
				}
			}
			// All three must hold in the same frame. The menu alone can be loaded before the
			// static loader is hidden or Tapjoy has answered.
			result.done = Engine.loadedScenes.Contains("menu") && !result.staticLoader.activeSelf && tapjoyConnected;
		}
		// Unsubscribed so a later Boot doesn't keep setting this run's flag.
		TapjoyPlugin.connectCallSucceeded -= connected;
		// the end of MainLoader's loading: 3 s after its Tapjoy connect it saves the prefs and hides the loader once more
		if (result.done) Engine.RunSeconds(3.5f);
		return result;
	}

	// What the menu does to start a single-player level (ButtonLevelWindow.showWindow, MenuPoints.showWindow,
	// the difficulty chooser's key, MenuPoints.onEvent "startSingle" and loadLevelSingle), then runs frames until
	// the loader has started the level (Players inited, /Loader gone). False if it did not within maxSeconds.
	public static bool StartLevel(int level, int difficulty, float maxSeconds = 60f)
	{
		PlayerPrefsExt.SetInt("LevelMulti", 0);
		PlayerPrefsExt.SetInt("Level", level);
		PlayerPrefsExt.SetInt("SelectedLevel", level, PlayerPrefsExt.SetType.Local);
		PlayerPrefsExt.SetInt("LevelDifficulty", difficulty);
		PlayerPrefsExt.SetInt("PlayerAsBot", 0);
		NetworkSolutionView.skirmishMode = false;
		NetworkSolutionView.onlineMode = false;
		Transition.play(TransitionStyle.Fade, 2f, true);
		// Half of the 2 s fade runs before the loader scene is asked for.
		Engine.RunSeconds(1f);
		PlayerPrefsExt.SetInt("LevelMulti", 0);
		Application.LoadLevel("loader");
		for (float t = 0f; t < maxSeconds; t += Engine.frameTime)
		{
			Engine.Step();
			// Both conditions are needed: Players inited alone can still show the /Loader screen.
			if (Players._players != null && Players._players.inited && GameObject.Find("/Loader") == null) return true;
		}
		return false;
	}

	// "win" or "defeat" when the level's end window is up, else "none yet"
	public static string LevelResult()
	{
		// Windows are matched by their object name, which is the Windows.Type name.
		foreach (Window window in UnityEngine.Object.FindObjectsOfType(typeof(Window)))
		{
			if (window.name == Windows.Type.Win.ToString()) return "win";
			if (window.name == Windows.Type.Defeat.ToString()) return "defeat";
		}
		return App.isGameEnds() ? "ended" : "none yet";
	}
}
