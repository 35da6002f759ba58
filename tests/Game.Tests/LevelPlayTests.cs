using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

[Collection("Engine")]
public class LevelPlayTests : IDisposable
{
	const string Bar = "/UI Root/Camera/HUD/Buildings/Units/";
	readonly GameHost host = new GameHost();
	readonly ITestOutputHelper output;

	public LevelPlayTests(ITestOutputHelper output) { this.output = output; }

	public void Dispose()
	{
		host.Dispose();
	}

	// level 1 started from the menu; a tap ends the preview fly-over
	void Play()
	{
		Assert.True(host.Boot().done);
		Assert.True(host.StartLevel(1, 0));
		FingerGestures.RaiseFingerUp(0, Vector2.zero, 0.1f);
		Engine.Step();
	}

	static void Click(string path)
	{
		GameObject.Find(path).SendMessage("OnClick");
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
		int listed = App.unitsList.Count;

		Click(Bar + "Button0/Normal/Button");
		Assert.Equal(wood - 50, player.resources.wood);
		Click("/LevelPath/Switchers/Switcher1/Way1");

		// the unit comes out of the castle and walks from road point to road point, right at the fork
		List<string> points = new List<string>();
		for (int frame = 0; frame < 30 * 40 && !points.Contains("R2"); frame++)
		{
			Engine.Step();
			if (Units(1).Count == 0 || Units(1)[0].unitMover.search.currentPoint == null) continue;
			string point = Units(1)[0].unitMover.search.currentPoint.name;
			if (points.Count == 0 || points[points.Count - 1] != point) points.Add(point);
		}
		Assert.Equal(listed + 1, App.unitsList.Count);
		Assert.Equal("Unit1Player1", Assert.Single(Units(1)).name);
		Assert.Equal(new[] { "P0", "P1", "R1", "R2" }, points);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void Explore()
	{
		Play();
		BuildingMain castle = Players.castle1;
		for (int i = 0; i < castle.buildingUnits.Length; i++)
			output.WriteLine("bar " + i + " " + castle.buildingUnits[i].getUniqueId() + " opened=" + castle.spriteButtons[i].isOpened() + " active=" + castle.spriteButtons[i].gameObject.activeSelf);
		foreach (Transform t in GameObject.Find(Bar).GetComponentsInChildren(typeof(Transform), true))
			output.WriteLine(" " + t.name + " " + t.gameObject.activeInHierarchy + " parent=" + (t.parent ? t.parent.name : ""));
		foreach (Exception e in Engine.exceptions) output.WriteLine(e.ToString());
	}
}
