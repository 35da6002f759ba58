/*
 * Drives the example's menu scenes through a GameHost, one per test: widgets are pressed by
 * sending them "OnClick", and the engine is stepped until a condition holds or a time limit in
 * seconds runs out. Every test boots the host first. Tests that need a level start it with
 * host.StartLevel, and most then wait for the camera's intro view to end before they touch the
 * in-game menu. Screen resolution and quality level are global engine state, so they are captured
 * when the test object is built and put back in Dispose. Every test ends by asserting that the
 * engine recorded no exceptions.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static GameHost;

// The menu from the example's scenes: language, settings, level map and window, level loading, pause menu.
[Collection("Engine")]
public class MenuTests : IDisposable
{
	readonly GameHost host = new GameHost();
	/// <summary>
	/// Captured before the test body runs; Dispose restores it in windowed mode (the false
	/// argument).
	/// </summary>
	readonly Resolution screen = Screen.currentResolution;
	readonly int quality = QualitySettings.GetQualityLevel();

	public void Dispose()
	{
		host.Dispose();
		Screen.SetResolution(screen.width, screen.height, false);
		QualitySettings.SetQualityLevel(quality);
	}

	/// <summary>
	/// Takes the object itself rather than a path, for widgets the test already holds.
	/// </summary>
	static void Click(GameObject go)
	{
		go.SendMessage("OnClick");
	}

	/// <summary>
	/// The settings window is found through its SetQualitySave component, whose root carries the
	/// Window; an active Content child means the window is open.
	/// </summary>
	static Window OpenSettings()
	{
		Click(Find("/Menu/More/Settings"));
		Window settings = (UnityEngine.Object.FindObjectOfType(typeof(SetQualitySave)) as SetQualitySave).transform.root.GetComponent<Window>();
		Assert.True(settings.transform.Find("Content").gameObject.activeSelf);
		return settings;
	}

	[Fact]
	public void LanguageButtonRestartsTheGameInThatLanguage()
	{
		// Kept because its staticLoader object is checked while the game restarts.
		Program.BootResult boot = host.Boot();
		Assert.True(boot.done);
		Window settings = OpenSettings();
		Click(settings.transform.Find("Content/Russian").gameObject);
		// The language change restarts the game, so the test waits up to 30 s for a second "menu"
		// load, and for both the static loader and the activity indicator to be gone.
		Assert.True(RunUntil(() => Engine.loadedScenes.FindAll(s => s == "menu").Count == 2 && !boot.staticLoader.activeSelf && !EtceteraExt.indicatorShown, 30f));
		Assert.Equal("Russian", PlayerPrefs.GetString("LastLanguage", ""));
		Assert.Equal(SettingsScene.russianVariant, PlayerPrefs.GetString("LastLanguagePrefix", ""));
		Assert.Equal("Russian", Localization.instance.currentLanguage);
		Assert.Equal(SettingsScene.russianVariant, Localization.instance.currentLanguagePostfix);
		// Opened again in the reloaded menu; one second later its label reads in Russian.
		settings = OpenSettings();
		Engine.RunSeconds(1f);
		Assert.Equal("Рекомендуемая настройка", settings.transform.Find("Content/Recommended").GetComponent<UILabel>().text);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void LanguageChosenInALevelChangesWithoutARestart()
	{
		Assert.True(host.Boot().done);
		Assert.True(host.StartLevel(2));
		// Waits for the intro fly-over to end, so that the pause button is live.
		Assert.True(RunUntil(() => App.mainCameraMovement.endedView, 30f));
		// The scene count is kept to show that the language change in a level loads no scene.
		int scenes = Engine.loadedScenes.Count;
		Click(Find("/InGameMenu/PauseButton"));
		Click(Find("/InGameMenu/MenuPanel/Settings"));
		Window settings = (UnityEngine.Object.FindObjectOfType(typeof(SetQualitySave)) as SetQualitySave).transform.root.GetComponent<Window>();
		Click(settings.transform.Find("Content/Russian").gameObject);
		Engine.RunSeconds(5f);
		Assert.Equal("Russian", Localization.instance.currentLanguage);
		Assert.Equal("Russian", PlayerPrefs.GetString("LastLanguage", ""));
		// Compared with == null, which in Unity is true for a destroyed object: the window closed
		// itself.
		Assert.True(settings == null);
		Assert.Equal(scenes, Engine.loadedScenes.Count);
		Assert.True(App.inGame);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void SettingsSaveAndApplyResolutionAndQuality()
	{
		Assert.True(host.Boot().done);
		Window settings = OpenSettings();
		// The two seconds let the window set up its sliders before they are read.
		Engine.RunSeconds(2f);
		// The best resolution is the top end of the resolution slider and the expected width after
		// leaving a level.
		ResolutionExt best = SetQuality.instance.bestQuality;
		Transform content = settings.transform.Find("Content");
		Assert.Equal("Recommended setting", content.Find("Recommended").GetComponent<UILabel>().text);
		// the menu's quality 5 is beyond the quality slider's 0..3: it opens clamped at its top, which sets 3
		Assert.Equal(1f, content.Find("Quality").GetComponent<UISlider>().sliderValue);
		Assert.Equal(3, QualitySettings.GetQualityLevel());

		// Halfway along the slider, between the minimum width and the best width.
		content.Find("Resolution").GetComponent<UISlider>().sliderValue = 0.5f;
		Engine.RunSeconds(2f);
		// One third along the 0..3 quality range, which gives level 1.
		content.Find("Quality").GetComponent<UISlider>().sliderValue = 1f / 3f;
		Click(content.Find("AutoResolution").gameObject);
		Engine.RunSeconds(2f);
		// Rounded linear blend: with a minimum of 800 and a best width of 1920 it is 1360.
		int width = Mathf.RoundToInt(Mathf.Lerp(ResolutionsExt.minWidth, best.width, 0.5f));
		Assert.Equal(width, Screen.width);
		// The saved quality pref (0.5) and the applied quality level (1) are separate values, and
		// both are checked.
		Assert.Equal(0.5f, PlayerPrefsExt.GetFloat("Application.prefs.quality", 0f));
		Assert.Equal(1, QualitySettings.GetQualityLevel());
		Assert.Equal(1, PlayerPrefsExt.GetInt("Application.prefs.resolution", 0));

		// back in the menu from a level: the best resolution and quality again, the choice kept; the next level applies it
		Click(content.Find("close").gameObject);
		Assert.True(host.StartLevel(2));
		Assert.True(RunUntil(() => App.mainCameraMovement.endedView, 30f));
		Click(Find("/InGameMenu/PauseButton"));
		// One step after pausing, before the menu panel's MainMenu button is pressed.
		Engine.Step();
		Click(Find("/InGameMenu/MenuPanel/MainMenu"));
		Assert.True(RunUntil(() => Engine.loadedScenes.Last() == "menu" && GameObject.Find("/Menu") != null, 30f));
		Assert.Equal(best.width, Screen.width);
		Assert.Equal(5, QualitySettings.GetQualityLevel());
		Assert.Equal(0.5f, PlayerPrefsExt.GetFloat("Application.prefs.quality", 0f), 2);
		// Starting the next level applies the saved choice again, bringing back the halfway width.
		Assert.True(host.StartLevel(3));
		Assert.Equal(width, Screen.width);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void LevelWindowStartsTheChosenLevel()
	{
		Assert.True(host.Boot().done);
		// On a fresh boot point 1 can be pressed and point 2 is locked.
		Transform map = Find("/Menu/MapScroll/LevelMap").transform;
		GameObject open = map.Find("Point1/Button").gameObject, locked = map.Find("Point2/Button").gameObject;
		Assert.True(open.activeSelf);
		Assert.False(locked.activeSelf);
		Assert.Equal("fire1player2", map.Find("Point1/Back").GetComponent<UISlicedSprite>().spriteName);

		// First throws if no window named LevelsChooser exists.
		Window window = UnityEngine.Object.FindObjectsOfType(typeof(Window)).Cast<Window>().First(w => w.name == "LevelsChooser");
		Click(open);
		Engine.RunSeconds(1f);
		Assert.True(window.transform.Find("Content").gameObject.activeSelf);
		// Pressing point 1 stores Level and SelectedLevel as 1; the difficulty starts at 0.
		Assert.Equal(1, PlayerPrefsExt.GetInt("Level", 0));
		Assert.Equal(1, PlayerPrefsExt.GetInt("SelectedLevel", 0));
		Assert.Equal(0, PlayerPrefsExt.GetInt("LevelDifficulty", -1));
		Click(window.transform.Find("Content/Difficulty/Next/changeDifficulty").gameObject);
		Engine.RunSeconds(1f);
		Assert.Equal(1, PlayerPrefsExt.GetInt("LevelDifficulty", -1));
		// The army panel holds one child for each unit in the global unit list.
		Assert.Equal(GlobalUnitList.getAllUnits().Length, window.transform.Find("Content/ArmyPanel/Army").childCount);
		Assert.StartsWith("Reward: ", PlayerPrefsExt.GetString("CurrentLevel.reward.string", ""));

		// startSingleBot saves PlayerAsBot 1 and LevelMulti 0, then loads through the "loader"
		// scene.
		Click(window.transform.Find("Content/startSingleBot").gameObject);
		Engine.RunSeconds(1.5f);
		Assert.Equal(1, PlayerPrefsExt.GetInt("PlayerAsBot", 0));
		Assert.Equal(0, PlayerPrefsExt.GetInt("LevelMulti", -1));
		Assert.Contains("loader", Engine.loadedScenes);

		// level 1 with the computer bot playing player 1: it builds his units
		Assert.True(RunUntil(() => Players._players != null && Players._players.inited && GameObject.Find("/Loader") == null, 60f));
		Assert.True(Players.isBot(1));
		// Ends the intro fly-over so that the bot starts playing.
		SkipPreview();
		Assert.True(RunUntil(() => App.unitsList.Any(unit => unit is UnitMain main && main.playerId == 1 && !main.worker), 60f));
		// and with wood, upgrades them: it weighs the other bot's army by that castle's unit locks, as it has no buttons
		Players.getMain(1).resources.wood = 1000;
		// The wood set above lets the bot afford a unit upgrade.
		Assert.True(RunUntil(() => Players.castle1.buildingUnits.Any(item => item.getLevel() > 0), 60f));
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void WonLevelOpensTheNextPointAndSuggestsAMap()
	{
		Assert.True(host.Boot().done);
		Assert.True(host.StartLevel(1));
		// Winning at once brings up the Win window; Single requires exactly one of it.
		App.win();
		Window win = UnityEngine.Object.FindObjectsOfType(typeof(Window)).Cast<Window>().Single(w => w.name == "Win");
		Click(win.transform.Find("Content/menu").gameObject);
		// Waits for the menu to load and for Point3 to exist on the map.
		Assert.True(RunUntil(() => Engine.loadedScenes.Last() == "menu" && GameObject.Find("/Menu/MapScroll/LevelMap/Point3") != null, 30f));
		Engine.Step();
		Transform map = Find("/Menu/MapScroll/LevelMap").transform;
		// After the win, point 1 shows player 1's fire and flag sprites, point 2 opens and point 3
		// stays locked.
		Assert.Equal("fire1player1", map.Find("Point1/Back").GetComponent<UISlicedSprite>().spriteName);
		Assert.Equal("flag1player1", map.Find("Point1/Active").GetComponent<UISlicedSprite>().spriteName);
		Assert.True(map.Find("Point2/Button").gameObject.activeSelf);
		Assert.False(map.Find("Point3/Button").gameObject.activeSelf);
		// The HeroMap window opens by itself and names map 2's title and the normal difficulty.
		Window heroMap = UnityEngine.Object.FindObjectsOfType(typeof(Window)).Cast<Window>().Single(w => w.name == "HeroMap");
		Assert.True(heroMap.transform.Find("Content").gameObject.activeSelf);
		Assert.Contains(Localization.instance.Get("Map2.title"), heroMap.text.text);
		Assert.Contains("normal", heroMap.text.text);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void MapBackButtonReturnsToTheMainWindow()
	{
		Assert.True(host.Boot().done);
		GameObject map = Find("/Menu/MapScroll");
		// Back hides the map scroll and shows the main window; the main window's Map button brings
		// the map back.
		Click(Find("/Menu/MapScroll/Back"));
		Assert.False(map.activeSelf);
		Assert.True(Find("/Menu/MainWindow").activeSelf);
		Click(Find("/Menu/MainWindow/Map"));
		Assert.True(map.activeSelf);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void LoaderLoadsTheLevelAndBeginsIt()
	{
		Assert.True(host.Boot().done);
		int begun = 0;
		// Counts OnLoadBegin events; the handler is removed in finally so it does not stay
		// attached for other tests.
		GlobalEventsExt.OnLoadBeginEventHandler onBegin = () => begun++;
		GlobalEventsExt.OnLoadBegin += onBegin;
		try
		{
			Assert.True(host.StartLevel(2));
			Assert.Equal(0, PlayerPrefsExt.GetInt("Level", -1));
			Assert.Equal(2, PlayerPrefsExt.GetInt("LastLevel", 0));
			// The scenes from the last "loader" on, in this order: loader, empty, map2,
			// mapPreloader.
			Assert.Equal(new[] { "loader", "empty", "map2", "mapPreloader" }, Engine.loadedScenes.Skip(Engine.loadedScenes.LastIndexOf("loader")));
			// The load-begin event fires exactly once, within 5 s.
			Assert.True(RunUntil(() => begun == 1, 5f));
		}
		finally
		{
			GlobalEventsExt.OnLoadBegin -= onBegin;
		}
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void LoaderWithoutALevelGoesBackToTheMenu()
	{
		Program.BootResult boot = host.Boot();
		Assert.True(boot.done);
		// The first UISlider under the static loader, with inactive children included because the
		// loader is hidden at this point.
		UISlider bar = boot.staticLoader.GetComponentsInChildren(typeof(UISlider), true)[0] as UISlider;
		// Loads the loader scene directly, with no level chosen through the menu.
		Application.LoadLevel("loader");
		Assert.True(RunUntil(() => boot.staticLoader.activeSelf, 5f));
		System.Collections.Generic.List<float> bars = new System.Collections.Generic.List<float>();
		// Records each new bar value until the loader hides itself.
		Assert.True(RunUntil(() => { if (bars.Count == 0 || bars.Last() != bar.sliderValue) bars.Add(bar.sliderValue); return !boot.staticLoader.activeSelf; }, 30f));
		// After its first recorded value the bar steps in sixths, 1/6, 2/6, then 5/6, before the
		// menu comes back.
		Assert.Equal(new[] { 1f / 6, 2f / 6, 5f / 6 }, bars.Skip(1));
		Assert.Equal("menu", Engine.loadedScenes.Last());
		Assert.Null(GameObject.Find("/Loader"));
		Assert.False(App.inGame);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void PauseSpeedRestartAndLeave()
	{
		Assert.True(host.Boot().done);
		Assert.True(host.StartLevel(2));
		Assert.True(RunUntil(() => App.mainCameraMovement.endedView, 30f));
		GameObject pause = Find("/InGameMenu/PauseButton");
		UISprite pauseSprite = pause.GetComponent<UISprite>(), speedSprite = Find("/InGameMenu/Speed").GetComponent<UISprite>();

		// Speed switches to x2; pausing sets the time scale to 0 with a "play" sprite, and
		// unpausing returns to the x2 speed, not to 1.
		Click(Find("/InGameMenu/Speed"));
		Assert.Equal(2f, Time.timeScale);
		Assert.Equal("x2", speedSprite.spriteName);
		Click(pause);
		Engine.Step();
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal("play", pauseSprite.spriteName);
		Click(pause);
		Engine.Step();
		Assert.Equal(2f, Time.timeScale);
		Assert.Equal("pause", pauseSprite.spriteName);
		// Releasing Escape pauses the game, seen after two steps.
		Input.ReleaseKey(KeyCode.Escape);
		Engine.Step();
		Engine.Step();
		Assert.Equal(0f, Time.timeScale);

		// Restart loads map2 a second time; the speed sprite goes back to x1.
		Click(Find("/InGameMenu/MenuPanel/Restart"));
		Assert.True(RunUntil(() => Engine.loadedScenes.FindAll(s => s == "map2").Count == 2 && Players._players != null && Players._players.inited && GameObject.Find("/Loader") == null, 60f));
		Assert.Equal(2, PlayerPrefsExt.GetInt("LastLevel", 0));
		Assert.Equal("x1", Find("/InGameMenu/Speed").GetComponent<UISprite>().spriteName);
		Assert.True(RunUntil(() => App.mainCameraMovement.endedView, 30f));

		Click(Find("/InGameMenu/PauseButton"));
		Engine.Step();
		Click(Find("/InGameMenu/MenuPanel/MainMenu"));
		Assert.True(RunUntil(() => Engine.loadedScenes.Last() == "menu" && GameObject.Find("/Menu") != null, 30f));
		// Leaving for the menu ends the game and resets the time scale to 1.
		Assert.False(App.inGame);
		Assert.Equal(1f, Time.timeScale);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void EscapeDuringTheIntroDoesNotLockThePauseMenu()
	{
		Assert.True(host.Boot().done);
		Assert.True(host.StartLevel(2));
		// Right after the start the intro is still playing.
		Assert.False(App.mainCameraMovement.endedView);
		// Escape during the intro must not pause the game: once the intro ends the time scale is
		// 1, and the pause button still works.
		Input.ReleaseKey(KeyCode.Escape);
		Engine.Step();
		Engine.Step();
		Assert.True(RunUntil(() => App.mainCameraMovement.endedView, 30f));
		Assert.Equal(1f, Time.timeScale);
		Click(Find("/InGameMenu/PauseButton"));
		Engine.Step();
		Assert.Equal(0f, Time.timeScale);
		Assert.Empty(Engine.exceptions);
	}
}
