using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static GameHost;

// Play in level 2 of the example (map2 + mapPreloader; level 1 plays its tutorial), from the menu's start
// of the level, through the player's input: the castle bar's buttons, the road switcher, tower places and windows,
// the tower icon. Fights and chopping run on the units' attack clip events (reload, hit).
[Collection("Engine")]
public class LevelPlayTests : IDisposable
{
	const string Bar = "/UI Root/Camera/HUD/Buildings/Units/";
	readonly GameHost host = new GameHost();

	public void Dispose()
	{
		host.Dispose();
	}

	// level 2 started from the menu; a tap ends the preview fly-over (the game is paused while it flies)
	void Play(params string[] bought)
	{
		Assert.True(host.Boot().done);
		// Bought before the level starts, so the level's castle bar reads them.
		foreach (string uid in bought) GlobalUnitList.getUnitItemData(uid).buyUpgrade(UnitDataBranchType.Unit);  // the upgrades menu
		Assert.True(host.StartLevel(2, 0));
		SkipPreview();
		// A time scale of 1 shows that the tap ended the paused fly-over.
		Assert.Equal(1f, Time.timeScale);
	}

	// steps until done; the wood the player had in the frame before
	static int WoodBefore(PlayerMain player, Func<bool> done)
	{
		int wood = player.resources.wood;
		for (int frame = 0; frame < 30 * 10 && !done(); frame++)
		{
			// The wood is read before each step, so the value returned is the wood just before the
			// step in which done became true. A cost is then that value less the wood after, even
			// with income coming in.
			wood = player.resources.wood;
			Engine.Step();
		}
		Assert.True(done());
		return wood;
	}

	static List<UnitMain> Units(int playerId)
	{
		List<UnitMain> units = new List<UnitMain>();
		foreach (UnitCommon unit in App.unitsList)
		{
			UnitMain unitMain = unit as UnitMain;
			if (unitMain != null && unitMain.playerId == playerId && !unitMain.worker) units.Add(unitMain);
		}
		return units;
	}

	[Fact]
	public void CastleBarBuildsAUnitThatWalksItsRoadPointToPointAndTakesTheSwitchedWay()
	{
		Play();
		PlayerMain player = Players.getMain(1);
		int wood = player.resources.wood;
		Assert.Empty(Units(1));
		// Nothing is bought, so the button has no upgrade to show.
		Assert.False(GameObject.Find(Bar + "Button1").transform.Find("Upgrade0").gameObject.activeSelf);   // no upgrade bought, none to click

		Click(Bar + "Button0/Normal/Button");
		Assert.Equal(wood - 50, player.resources.wood);
		// The switcher is set before the unit reaches the fork, so the unit takes way 1 there.
		Click("/LevelPath/Switchers/Switcher1/Way1");

		// the unit comes out of the castle and walks from road point to road point, right at the fork
		List<string> points = new List<string>();
		for (int frame = 0; frame < 30 * 40 && !points.Contains("R2"); frame++)
		{
			Engine.Step();
			if (Units(1).Count == 0 || Units(1)[0].unitMover.search.currentPoint == null) continue;
			string point = Units(1)[0].unitMover.search.currentPoint.name;
			// Each point is recorded once, when the unit's current point changes.
			if (points.Count == 0 || points[points.Count - 1] != point) points.Add(point);
		}
		Assert.Equal("Unit1Player1", Assert.Single(Units(1)).name);   // App.unitsList holds it
		// R1 after P1 shows that the switched way was taken.
		Assert.Equal(new[] { "P0", "P1", "R1", "R2" }, points);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void ATowerIsBuiltOnItsPlaceAfterItsBuildTime()
	{
		Play();
		PlayerMain player = Players.getMain(1);
		BuildingPlace place = Get<BuildingPlace>("/LevelPath/Towers/PlaceCastle1");
		Assert.True(place.placeButton.gameObject.activeSelf);

		Click("/LevelPath/Towers/PlaceCastle1/PlaceButton");
		Engine.RunSeconds(1f);
		int wood = player.resources.wood;
		Click("/UI Root/Camera/HUD/PanelTurrets/Button0/Item/Button");
		Assert.Equal(wood - 100, player.resources.wood);
		TurretBuilding tower = Get<TurretBuilding>("/TowersPanel/TurretPlayer1");
		// 4 s after the order the tower is still building; 1.5 s later it stands on its place.
		Engine.RunSeconds(4f);
		Assert.True(tower.working);
		Assert.Null(place.turretBuilding);

		Engine.RunSeconds(1.5f);
		Assert.False(tower.working);
		Assert.Same(tower, place.turretBuilding);
		Assert.True(place.builded);
		Assert.False(place.placeButton.gameObject.activeSelf);
		Assert.Equal(1, place.buildCount);
		Assert.Equal(1, (tower.GetComponent(typeof(BuildingMain)) as BuildingMain).playerId);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void ATowerIsUpgradedThenSoldAndItsPlaceReopens()
	{
		Play();
		PlayerMain player = Players.getMain(1);
		BuildingPlace place = Get<BuildingPlace>("/LevelPath/Towers/PlaceCastle1");
		Click("/LevelPath/Towers/PlaceCastle1/PlaceButton");
		Engine.RunSeconds(1f);
		Click("/UI Root/Camera/HUD/PanelTurrets/Button0/Item/Button");
		Engine.RunSeconds(6f);

		// the level 0 tower, hit (82 % of its lives): its window shows its next level (bought, affordable) at 80
		// and the repair, and Sell; the upgrade costs what its button shows
		BuildingMain hit = place.turretBuilding.GetComponent(typeof(BuildingMain)) as BuildingMain;
		// 18 % of its lives lost gives the repair part of the button's cost.
		hit.lifes = hit.lifesMax * 0.82f;
		Click("/BarsPanel3D/TurretIcon(Clone)/Click");
		Engine.RunSeconds(1f);
		int wood = player.resources.wood;
		int shown = Get<GateButton>("/UI Root/Camera/HUD/PanelUpgradesTurrets/Button0").getCost();
		Assert.Equal(80 + 18, shown);
		Click("/UI Root/Camera/HUD/PanelUpgradesTurrets/Button0/Item/Button");
		Assert.Equal(wood - shown, player.resources.wood);
		Engine.RunSeconds(2f);
		BuildingMain tower = place.turretBuilding.GetComponent(typeof(BuildingMain)) as BuildingMain;
		Assert.Equal(1, tower.towerLevel);

		Click("/BarsPanel3D/TurretIcon(Clone)/Click");
		Engine.RunSeconds(1f);
		wood = player.resources.wood;
		Click("/UI Root/Camera/HUD/PanelUpgradesTurrets/Sell/Item/Button");
		Assert.Equal(wood + 180, player.resources.wood);   // its full cost: built 100 + upgraded 80, nothing to repair
		// The sold tower is gone after 4 s, but its place only reopens about 10 s later.
		Engine.RunSeconds(4f);
		Assert.True(tower == null);
		Assert.True(place.builded);
		Engine.RunSeconds(10f);
		Assert.False(place.builded);
		Assert.True(place.placeButton.gameObject.activeSelf);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void AUnitTypeIsUnlockedAndUpgradedWhileTheWoodLasts()
	{
		Play("0-1", "1-1");
		PlayerMain player = Players.getMain(1);
		BuildingMain castle = Players.castle1;
		Click("/UI Root/Camera/HUD/Buildings/UpgradesPanel/Upgrades");
		Engine.Step();

		Click(Bar + "Button2/Open/Button");
		// Unlocking button 2 costs 250.
		Assert.Equal(WoodBefore(player, () => castle.spriteButtons[2].isOpened()) - 250, player.resources.wood);
		Engine.RunSeconds(0.5f);
		Assert.True(GameObject.Find(Bar + "Button2/Normal/Button").activeInHierarchy);

		Click(Bar + "Button0/Upgrade0/Button");
		// Upgrade 0-1 costs 120 and raises the type's lives to 150.
		Assert.Equal(WoodBefore(player, () => castle.buildingUnits[0].getLevel() == 1) - 120, player.resources.wood);
		Assert.Equal(150f, castle.buildingUnits[0].getUnitData().health.lifes);

		// 1-1 costs 140: more than is left
		Engine.RunSeconds(1f);
		int wood = player.resources.wood;
		Assert.True(wood < 140);
		Transform upgrade = GameObject.Find(Bar + "Button1").transform.Find("Upgrade0");
		Assert.False(upgrade.Find("Button").gameObject.activeInHierarchy);
		Assert.True(upgrade.Find("Disabled").gameObject.activeInHierarchy);
		// A click on the hidden button, sent directly, must change nothing.
		upgrade.Find("Button").gameObject.SendMessage("OnClick");
		Engine.RunSeconds(1f);
		Assert.Equal(0, castle.buildingUnits[1].getLevel());
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void UnitsHitInRangeOnTheirAttackClipAndADeadUnitPaysItsBountyToItsKiller()
	{
		Play();
		PlayerMain player = Players.getMain(1);
		List<int> killers = new List<int>();
		int bountyBase = -1;
		GlobalEventsExt.OnUnitDieEventHandler died = (owner, killer, unit) =>
		{
			killers.Add(killer);
			if (killer == 1 && bountyBase < 0) bountyBase = player.resources.wood;
		};
		GlobalEventsExt.OnUnitDie += died;
		try
		{
			for (int i = 0; i < 4; i++)   // four units: a match for the bot's first ones
			{
				Click(Bar + "Button0/Normal/Button");
				Engine.RunSeconds(1f);
			}
			// the attack clip plays at the unit's attack speed: one hit a second
			UnitMain hit = null;
			int bounty = -1;
			// Runs until the bounty is known and one of the player's units has died to the bot, or
			// for 5400 frames.
			for (int frame = 0; frame < 30 * 180 && (bounty < 0 || !killers.Contains(2)); frame++)
			{
				Engine.Step();
				foreach (UnitMain unit in Units(2))
					if (hit == null && unit.unit.health.lifes < unit.lifesMax)
					{
						hit = unit;
						// of the player's units that target it, the nearest hit it
						UnitMain attacker = Units(1).FindAll(u => u.unitMover.targets.attackTarget == unit.transform)
							.OrderBy(u => Vector3.Distance(u.transform.position, unit.transform.position)).FirstOrDefault();
						Assert.NotNull(attacker);
						// A margin of 2 m over the attack range.
						Assert.True(Vector3.Distance(attacker.transform.position, unit.transform.position) <= attacker.getAttackRange() + 2f);
						Assert.Equal(1f, attacker.animationObject[0]["attack"].speed);
						// A full bar is 20 wide: a unit at 50 % of its lives has a bar scale of
						// 10.
						Assert.Equal(unit.getLifesProc() * 20f / 100f, unit.bar.barScale.scale.x, 3);
					}
				if (bountyBase >= 0 && bounty < 0) bounty = player.resources.wood - bountyBase;
			}
			Assert.NotNull(hit);
			Assert.Equal(10, bounty);
			Assert.Contains(2, killers);
		}
		finally { GlobalEventsExt.OnUnitDie -= died; }
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void CastleIncomeAndWorkersChoppingTreesRaiseTheWood()
	{
		Play();
		PlayerMain player = Players.getMain(1);
		int wood = player.resources.wood;
		WorkerTree[] trees = new WorkerTree[3];
		for (int i = 0; i < 3; i++) trees[i] = Get<WorkerTree>("/LevelPath/Towers/TreeCastle1-" + i);
		Engine.RunSeconds(30f);
		// income: 10 every 10 s; the rest is what the castle's workers chopped and brought back
		Assert.True(player.resources.wood - wood > 4 * 10 + 50);
		Assert.Contains(trees, t => t.lifes < t.lifesMax);
		Assert.Equal(player.resources.wood.ToString(), Get<UILabel>("/UI Root/Camera/HUD/ResourcesPanelContainer/ResourcesPanel/Wood").text);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void UnitsStayingInAVillagesRadiusCatchIt()
	{
		Play();
		VillageMain village = Get<VillageMain>("/LevelPath/Villages/Village1");
		Assert.Equal(0, village.playerId);
		// the computer bot's first units reach the village first
		float progress = 0f;
		for (int frame = 0; frame < 30 * 60 && village.playerId == 0; frame++)
		{
			Engine.Step();
			// Keeps the first value above zero, one step of the bar.
			if (progress == 0f) progress = village.linker.values[1];   // the catch bar's first step
		}
		Assert.Equal(2, village.playerId);
		Assert.InRange(progress, 0.001f, 0.1f);
		Assert.Equal(1f, village.linker.values[1]);
		Assert.Equal(2, Get<BuildingPlace>("/LevelPath/Towers/Place1").playerId);
		Assert.Equal(2, Get<BuildingPlace>("/LevelPath/Towers/Place2").playerId);
		Engine.RunSeconds(1f);
		Assert.Contains(App.unitsList, u => u is UnitMain && ((UnitMain)u).worker && ((UnitMain)u).workerVillage == village && ((UnitMain)u).playerId == 2);
		Assert.Empty(Engine.exceptions);
	}

	// a tower's selector (MapPrefabs.BuildingSelector) hidden while its bars panel was off still shows and hides after
	[Fact]
	public void ATowersSelectorShowsAndHidesAfterAHideWhileItWasOff()
	{
		GameObject go = new GameObject("BuildingSelector");
		BuildingSelector selector = go.AddComponent<BuildingSelector>();
		selector.selector = new GameObject("Selector");
		selector.selector.transform.parent = go.transform;
		selector.panel = selector.selector.AddComponent<UIPanel>();
		selector.init();
		go.SetActive(false);
		// Hidden while inactive: a later show and hide must still work.
		selector.hide();
		go.SetActive(true);

		selector.show();
		Assert.True(RunUntil(() => selector.panel.alpha == 0.5f, 1f));
		selector.hide();
		Assert.True(RunUntil(() => !selector.selector.activeSelf, 1f));
		Assert.Equal(0f, selector.panel.alpha);
		Assert.Empty(Engine.exceptions);
	}

	// with the upgrades panel open, a castle bar button reports a change of its active upgrades only once
	[Fact]
	public void AUnitButtonReportsAChangeOfItsActiveUpgradesOnce()
	{
		Play("0-1");
		Click("/UI Root/Camera/HUD/Buildings/UpgradesPanel/Upgrades");
		Assert.True(RunUntil(() => GameObject.Find(Bar + "Button0/Upgrade0/Button") != null, 1f));   // 0-1 shown, affordable
		Assert.False(Players.castle1.spriteButtons[0].showUpgrades());
		Assert.Empty(Engine.exceptions);
	}

	// The look two road points ahead (PathPoints.getNextPoint2, a unit's next path on the way) on level 2's road:
	// each of the two points picks among its own ways: a road id past them takes the first, and a neutral units'
	// switch at the second point counts the second point's ways.
	[Fact]
	public void TwoPointsAheadEachPointPicksAmongItsOwnWays()
	{
		Play();
		Func<string, Transform> point = name => Find("/LevelPath/Points/" + name).transform;
		// A road id of 2 takes R2 and 3 takes L2, from P1 and from P2 alike.
		Assert.Equal(new[] { "R2", "L2", "R2", "L2" }, new[] { PathPoints.getNextPoint2(point("P1"), false, 2, 1).name,
			PathPoints.getNextPoint2(point("P1"), false, 3, 1).name, PathPoints.getNextPoint2(point("P2"), true, 2, 1).name,
			PathPoints.getNextPoint2(point("P2"), true, 3, 1).name });

		foreach (string fork in new[] { "P1", "P2" })
		{
			PathPoint pathPoint = point(fork).GetComponent<PathPoint>();
			pathPoint.switchNPC = true;
			pathPoint.npcSwitcher = new GameObject("NpcSwitch" + fork).transform;
			// A value of 1 picks each fork's second way.
			pathPoint.npcSwitcher.gameObject.AddComponent<NeutralBotSwitcher>().value = 1;   // the second way
		}
		Assert.Equal("R1", PathPoints.getNextPoint2(point("P0"), false, 0, 1).name);
		Assert.Equal("R3", PathPoints.getNextPoint2(point("P3"), true, 0, 1).name);
		Assert.Empty(Engine.exceptions);
	}

	// a hero skill on the units' speed (+50 %) counts once: unit type 0-0 (speed 4 to 5, fixed at its slowest when it
	// is made) walks at 6
	[Fact]
	public void TheUnitsSpeedSkillCountsOnce()
	{
		Play();
		// Set after the level has started but before the unit is made, so the unit reads it when
		// it is created.
		PlayerPrefsExt.SetIntSecure("Skills.units.movement.speed.value", 50);
		Click(Bar + "Button0/Normal/Button");
		Assert.True(RunUntil(() => Units(1).Count == 1 && Units(1)[0].unitMover.props.speed > 0f, 5f));
		// 4 × 1.5 = 6; a skill counted twice would give 4 × 1.5 × 1.5 = 9.
		Assert.Equal(6f, Units(1)[0].unitMover.props.speed, 3);
		Assert.Empty(Engine.exceptions);
	}
}
