using System;
using System.IO;
using System.Reflection;
using UnityEngine;

// The example host for tests: a fresh save folder (UNITY_PERSISTENT_DATA_PATH), a reset engine and the game's
// static state of a finished run put back, the scenes registered as the example Program registers them.
//   readonly GameHost host = new GameHost();       // in the test class constructor; host.Dispose() in Dispose
//   Program.BootResult boot = host.Boot();          // job A1 up to the menu (the first-run Language window answered)
//   bool started = host.StartLevel(1);              // what the menu does to start level 1, until the level has started
//   Engine.RunSeconds(30f);                         // play on
// Test classes using it are in [Collection("Engine")]: the engine, the prefs and the game's statics are global.
public sealed class GameHost : IDisposable
{
	public readonly string folder;

	public GameHost()
	{
		folder = Path.Combine(Path.GetTempPath(), "game-host-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(folder);
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", folder);
		Engine.Reset();
		ResetGameStatics();
		Program.RegisterScenes();
		UnityEngine.Random.seed = 1;   // the same game every run
	}

	// Job A1 from the first scene; the player answers the Language window with this language.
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
		Engine.Reset();
		ResetGameStatics();
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", null);
		Directory.Delete(folder, true);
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
