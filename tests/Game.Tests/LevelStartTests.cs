using System;
using UnityEngine;
using Xunit;

// The level's start through the example's scenes (map2 + mapPreloader; map1 starts with the tutorial): the menu's prefs, the "loader" scene, Loader,
// GlobalEvents.OnLevelStart (OnFirstLoad / OnLoad / OnLateLoad); then a played minute of the computer bot.
[Collection("Engine")]
public class LevelStartTests : IDisposable
{
	/// <summary>
	/// xUnit builds a new instance for every test, so each test boots its own host and Dispose
	/// tears it down afterwards.
	/// </summary>
	readonly GameHost host = new GameHost();

	public void Dispose()
	{
		host.Dispose();
	}

	[Fact]
	public void LevelStartsFromItsConditionsAndTheBotSendsUnitsDownItsRoad()
	{
		Assert.True(host.Boot().done);
		Assert.True(host.StartLevel(2, 0));

		Assert.True(App.inGame);
		Assert.Equal(2, PlayerPrefsExt.GetInt("LastLevel", 0));
		Assert.Equal(0, PlayerPrefsExt.GetInt("Level", -1));
		Assert.Contains("map2", Engine.loadedScenes);
		Assert.Equal("mapPreloader", Engine.loadedScenes[Engine.loadedScenes.Count - 1]);
		PlayerMain player = Players.getMain(1);
		PlayerMain bot = Players.getMain(2);
		Assert.False(player.bot);
		Assert.True(bot.bot);
		Assert.Same(player, App.playerMain);
		Assert.Equal(LevelStartConditions.getPlayerResources(0).defaultWood, player.resources.wood);
		Assert.Equal(LevelStartConditions.getBotResources(0).defaultWood, bot.resources.wood);
		// The start conditions for difficulty 0 are also pinned as numbers, so a change to them
		// fails here even though the lines above would still agree with the changed values.
		Assert.Equal(400, player.resources.wood);
		Assert.Equal(200, bot.resources.wood);
		Assert.Equal(15, Players.castle1.castleUnitsMax);
		Assert.Equal(PathCamera.instance.getStartPoint(), App.mainCameraMovement.transform.position);

		Engine.RunSeconds(60f);

		// the bot's units (not its castle's workers) left its castle and walk the road towards the player's castle
		int walking = 0;
		foreach (UnitCommon unit in App.unitsList)
		{
			UnitMain unitMain = unit as UnitMain;
			if (unitMain == null || unitMain.playerId != 2 || unitMain.worker) continue;
			Assert.StartsWith("Unit", unitMain.name);
			Assert.NotNull(unitMain.unitMover.search.currentPoint);
			// A unit counts as walking only once it is more than 20 below the bot's spawn point on
			// z, so units still standing at the spawn are not counted.
			if (unitMain.transform.position.z < Players.castle2.spawnPoint.position.z - 20f) walking++;
		}
		Assert.True(walking > 0);
		Assert.Empty(Engine.exceptions);
	}
}
