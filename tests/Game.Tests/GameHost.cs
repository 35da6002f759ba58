using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// The example host for tests: a fresh save folder (UNITY_PERSISTENT_DATA_PATH), a reset engine and the game's
// static state of a finished run put back, the scenes registered as the example Program registers them.
//   readonly GameHost host = new GameHost();       // in the test class constructor; host.Dispose() in Dispose
//   Program.BootResult boot = host.Boot();          // the boot up to the menu (the first-run Language window answered)
//   bool started = host.StartLevel(1);              // what the menu does to start level 1, until the level has started
//   Engine.RunSeconds(30f);                         // play on
// and what the tests do in the scenes it runs (Find, Click, RunUntil...: `using static GameHost;`).
// Test classes using it are in [Collection("Engine")]: the engine, the prefs and the game's statics are global.
public sealed class GameHost : IDisposable
{
	/// <summary>
	/// A field initializer runs before the constructor body, so the fresh save folder and the
	/// engine reset come before the statics are put back and the scenes registered.
	/// </summary>
	readonly PlainEngine engine = new PlainEngine("game-host");

	public GameHost()
	{
		ResetGameStatics();
		Program.RegisterScenes();
		UnityEngine.Random.seed = 1;   // the same game every run
	}

	// The boot from the first scene; the player answers the Language window with this language.
	public Program.BootResult Boot(string language = "English")
	{
		return Program.Boot(language);
	}

	// The menu's start of a single-player level (prefs Level, LevelMulti, SelectedLevel, LevelDifficulty,
	// PlayerAsBot, then the "loader" scene); true once the loader has started the level.
	public bool StartLevel(int level, int difficulty = 0)
	{
		return Program.StartLevel(level, difficulty);
	}

	public void Dispose()
	{
		// The engine is reset and its folder removed first; the statics are put back after, and
		// the next GameHost puts them back again in its constructor.
		engine.Dispose();
		ResetGameStatics();
	}

	// progress of a player who has played on this device before (level 1 won): the first boot uploads it to the
	// backend and starts from it
	public static void Progress(string key, int value)
	{
		// LoadCounter and Level1Completed are what make the device count as played on; the given
		// key is set last, so it can also override either of them.
		PlayerPrefs.SetInt("LoadCounter", 1);
		PlayerPrefs.SetInt("Level1Completed", 1);
		PlayerPrefs.SetInt(key, value);
	}

	// a started level's preview fly-over (the game is paused while it flies) ended by a tap
	public static void SkipPreview()
	{
		// Steps at most 300 frames and stops at the first paused frame; if the preview never
		// pauses the game, the tap is sent anyway.
		for (int frame = 0; frame < 30 * 10 && Time.timeScale > 0f; frame++) Engine.Step();  // the preview starts
		FingerGestures.RaiseFingerUp(0, Vector2.zero, 0.1f);
		Engine.Step();
	}

	public static GameObject Find(string path)
	{
		GameObject go = GameObject.Find(path);
		// The path is the assertion message, so a failing test names the object it could not find.
		Assert.True(go != null, path);
		return go;
	}

	public static T Get<T>(string path) where T : Component
	{
		return GameObject.Find(path).GetComponent(typeof(T)) as T;
	}

	public static void Click(string path)
	{
		Find(path).SendMessage("OnClick");
	}

	// steps frames until done or maxSeconds have passed; whether done
	public static bool RunUntil(Func<bool> done, float maxSeconds)
	{
		// done is checked before every step and once more at the end, so a condition met on the
		// last step still counts; at most about maxSeconds / Engine.frameTime steps.
		for (float t = 0f; t < maxSeconds && !done(); t += Engine.frameTime) Engine.Step();
		return done();
	}

	// the window of that type while it is shown (null: none)
	public static Window Shown(Windows.Type type)
	{
		foreach (Window window in UnityEngine.Object.FindObjectsOfType(typeof(Window)))
			if (window.name == type.ToString() && window.tweenObject.gameObject.activeSelf) return window;
		return null;
	}

	// The game's statics that outlive Engine.Reset and change what a following run in this process does
	// (a static that only points at a destroyed object reads as null and needs nothing; MainLoader.Start resets
	// MainLoader.started itself).
	static void ResetGameStatics()
	{
		LoadMenu.firstLoadMenu = true;                    // else the first-run language answer restarts the game
		App.inGame = false;                               // a level leaves it set: the boot then skips the menu's data
		SetPrivate(typeof(App), "gameEnds", false);       // a finished level leaves it set: no win / defeat after
		SetPrivate(typeof(Transition), "stateActive", false);  // a run stopped mid-transition: no transition plays after
		Transition.@event = null;
		NetworkSolutionView.onlineMode = false;           // a multiplayer level leaves them set
		NetworkSolutionView.skirmishMode = false;
		NetworkSolutionMatching.activityFindInProgress = false;  // a run stopped before the activity answer: no ask after
		EtceteraExt.indicatorShown = false;               // a run stopped mid-boot: Boot() would end too soon
		foreach (string list in new[] { "unitsList", "towersList", "magicList" })  // the unit config of an earlier boot
			((System.Collections.Hashtable)typeof(GlobalUnitList).GetField(list, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Clear();
		SetPrivate(typeof(GlobalUnitList), "allUnits", null);
	}

	static void SetPrivate(Type type, string name, object value)
	{
		type.GetField(name, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, value);
	}
}

// The engine alone, for tests that build their own objects as a scene: a fresh save folder
// (UNITY_PERSISTENT_DATA_PATH), a reset engine and empty prefs; Dispose resets the engine and removes the folder.
//   readonly PlainEngine engine = new PlainEngine("widgets");   // a field of the test class; engine.Dispose() in Dispose
public sealed class PlainEngine : IDisposable
{
	readonly string folder;

	public PlainEngine(string name)
	{
		// "N" gives the Guid as 32 hex digits without hyphens: every engine gets a folder of its
		// own, never one left by an earlier run.
		folder = Path.Combine(Path.GetTempPath(), name + "-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(folder);
		// The environment variable is process-wide, which is one reason these tests share the
		// "Engine" collection and never run in parallel.
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", folder);
		Engine.Reset();
		PlayerPrefs.DeleteAll();
	}

	public void Dispose()
	{
		Engine.Reset();
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", null);
		// Recursive, so the files the game saved in the folder go with it.
		Directory.Delete(folder, true);
	}
}
