using System;
using UnityEngine;
using Xunit;
using static GameHost;

// The computer bot (player 2) plays level 1 of the example's map scene.
[Collection("Engine")]
public class BotTests : IDisposable
{
	readonly GameHost host = new GameHost();

	public void Dispose()
	{
		host.Dispose();
	}

	// level 1 started from the menu by a player who has completed levels 1 and 3 and the first level's tutorial
	// (as the game records them: the bot's trebuchet is on after level 1, its magic after level 3)
	void Play()
	{
		Assert.True(host.Boot().done);
		MenuPoints.setLevelCompleted(1);
		MenuPoints.setLevelCompleted(3);
		PlayerPrefsExt.SetInt("TutorialCompleted", 1);
		// A fixed seed makes the bot's random choices the same on every run.
		UnityEngine.Random.seed = 1;
		Assert.True(host.StartLevel(1, 0));
	}

	// Given wood, the bot's decisions (ComputerBotDecision.@event) reach their handlers: it builds, upgrades and
	// unlocks units, catches and upgrades the village, builds and upgrades a tower on its place there, fires its
	// trebuchet and casts a magic. The player builds a unit, which has the bot look at the armies (ComputerBotEvents),
	// and opens his third unit type: the bot opens its own to keep up (it upgrades while the player's are stronger).
	[Fact]
	public void BotGivenWoodMakesAndCarriesOutItsDecisions()
	{
		Play();
		PlayerMain bot = Players.getMain(2);
		BuildingMain castle = Players.getBuildingMain(2);
		VillageMain village = Get<VillageMain>("/LevelPath/Villages/Village1");
		BuildingPlace place = Get<BuildingPlace>("/LevelPath/Towers/Place2");
		int built = 0, shots = 0;
		GlobalEventsExt.OnUnitBuildEventHandler onBuild = delegate(int playerId, UnitCommon unit) { if (playerId == 2) built++; };
		GlobalEventsExt.OnUnitBuild += onBuild;

		bool reloaded = false;
		for (float t = 0f; t < 140f; t += Engine.frameTime)
		{
			// Wood is kept topped up, so no decision waits for money.
			if (bot.resources.wood < 500) bot.resources.wood = 1000;
			// This is true in one frame only, the one that crosses 20 s, so the player clicks
			// exactly once.
			if (t < 20f && t + Engine.frameTime >= 20f)
			{
				Click("/UI Root/Camera/HUD/Buildings/Units/Button0/Normal/Button");
				Click("/UI Root/Camera/HUD/Buildings/Units/Button2/Open/Button");
			}
			Engine.Step();
			// A shot is counted when the trebuchet icon goes from reloaded to not reloaded.
			if (reloaded && !bot.trebuchetIconReloaded) shots++;
			reloaded = bot.trebuchetIconReloaded;
		}
		// The event is static and would outlive the test if left subscribed.
		GlobalEventsExt.OnUnitBuild -= onBuild;

		Assert.True(built > 5);
		Assert.Contains(castle.buildingUnits, item => item.getLevel() > 0);
		// The bot's upgrades touch only its own bar.
		Assert.All(Players.castle1.buildingUnits, item => Assert.Equal(0, item.getLevel()));   // the player's bar as it was
		Assert.DoesNotContain(castle.buildingUnits, item => item.isUnitLocked());
		Assert.Equal(2, village.playerId);
		Assert.True(village.level > 1);
		Assert.Equal(2, place.turretBuilding.turretInfo.playerId);
		Assert.True(place.turretBuilding.turretInfo.level > 0);
		Assert.True(shots > 0);
		Assert.True(castle.isSpecialMagicUsed(1));
		Assert.Empty(Engine.exceptions);
	}

	// ComputerBotFinance upgrades the highest-level village the bot owns, and only with the wood it has.
	[Fact]
	public void BotUpgradesItsHighestVillageOnlyWithWoodItHas()
	{
		Play();
		// With the bot's loop stopped, only the direct calls below decide.
		ComputerBotMain.instance.Stop();
		PlayerMain bot = Players.getMain(2);
		ComputerBotFinance finance = bot.GetComponent(typeof(ComputerBotFinance)) as ComputerBotFinance;
		VillageMain village = Get<VillageMain>("/LevelPath/Villages/Village1");
		// The bot catches the village and raises it to level 2, above its castle's level 1, so
		// finance must pick the village.
		village.setCatchedRPC(2);
		village.upgradeVillageRPC();
		VillageMain castle = Players.castle2.GetComponent(typeof(VillageMain)) as VillageMain;
		castle.canUpgrade = true;
		bot.resources.wood = 350;

		Assert.True(finance.GetDecisionPrior() >= 70);
		Assert.Same(village, finance.currentVillage);
		// 350 wood is too little: nothing is spent and the level stays.
		Assert.False(finance.DoDecision());
		Assert.Equal(350, bot.resources.wood);
		Assert.Equal(2, village.level);

		bot.resources.wood = 600;
		Assert.True(finance.DoDecision());
		// 600 - 500 leaves 100, so the upgrade to level 3 costs 500.
		Assert.Equal(100, bot.resources.wood);
		Assert.Equal(3, village.level);
		Assert.Equal(1, castle.level);
		Assert.Empty(Engine.exceptions);
	}

	// ComputerBotSwitcher rates each road of the bot's fork on its own (PathSwitcher.recalcSwitcherK): the left way
	// passes the village it has yet to catch, the right way has nothing; so the bot's units favour the left way.
	[Fact]
	public void BotRatesEachRoadOfItsForkOnItsOwn()
	{
		Play();
		PathSwitcher switcher = Get<PathSwitcher>("/LevelPath/Switchers/Switcher2");

		// The rates are checked in every frame for 5 s, not only at the end.
		for (float t = 0f; t < 5f; t += Engine.frameTime)
		{
			Engine.Step();
			Assert.True(switcher.switcherPathsBotK[0] > 0f);
			// The right way has nothing on it, so its rate stays exactly 0.
			Assert.Equal(0f, switcher.switcherPathsBotK[1]);
			Assert.True(switcher.switcherPathsPrior[0] > switcher.switcherPathsPrior[1]);
		}
		Assert.Empty(Engine.exceptions);
	}

	// A level whose bot may build the first unit only (its army in MapsConfig): once it weighs the armies (the player
	// builds a unit), its decisions go on building that unit past the five picks in a row that have it look for
	// another type first (one decision in seven waits).
	[Fact]
	public void BotWithOneUnitTypeKeepsBuildingIt()
	{
		Assert.True(host.Boot().done);
		ComputerBotStart start = Find("/MapsConfig/Map1").GetComponent<MapItemConfig>().info.bot.easy;
		// Only unit 0 of the first branch may be built: one unit type.
		start.armyDefaultCanBuild = false;
		start.army = new[] { new StorageUnit(0, 0, UnitDataBranchType.Unit) };
		PlayerPrefsExt.SetInt("TutorialCompleted", 1);
		Assert.True(host.StartLevel(1, 0));
		SkipPreview();
		PlayerMain bot = Players.getMain(2);
		ComputerBotArmy army = bot.GetComponent(typeof(ComputerBotArmy)) as ComputerBotArmy;
		Click("/UI Root/Camera/HUD/Buildings/Units/Button0/Normal/Button");
		Assert.True(RunUntil(() => army.myUnits.Count > 0, 10f));
		// The loop is stopped only once the bot has units, so its army has been weighed; from here
		// decisions are made by hand.
		ComputerBotMain.instance.Stop();

		int built = 0;
		for (int decision = 0; decision < 10; decision++)
		{
			// Wood reaching 0 therefore means exactly one unit was built.
			bot.resources.wood = 50;   // one unit's cost
			army.GetDecisionPrior();
			// A decision that waits leaves the wood at 50; allowing 2 misses in 10 covers that.
			if (RunUntil(() => { army.DoDecision(); return bot.resources.wood == 0; }, 2f)) built++;
		}
		Assert.True(built >= 8, "units built: " + built);
		Assert.Empty(Engine.exceptions);
	}
}
