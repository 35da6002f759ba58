using System;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class LevelEventsTests : IDisposable
{
	readonly GameHost host = new GameHost();

	public void Dispose()
	{
		host.Dispose();
	}

	static void Click(string path)
	{
		GameObject go = GameObject.Find(path);
		Assert.True(go != null, path);
		go.SendMessage("OnClick");
	}

	[Fact]
	public void Scratch()
	{
		Assert.True(host.Boot().done);
		Assert.True(host.StartLevel(1, 0));
		Engine.RunSeconds(22f);
		PlayerMain player = Players.getMain(1);
		BuildingMain castle1 = Players.castle1;
		Console.WriteLine("ready " + castle1.specialMagicReady[0] + castle1.specialMagicReady[1] + castle1.specialMagicReady[2] + " values " + castle1.specialMagicValues[2]);
		// an enemy unit next to the castle
		Players.castle2.unitCast(castle1.transform.position + new Vector3(5, 0, 12), new StorageUnit(0, 0, UnitDataBranchType.Unit));
		Engine.RunSeconds(1f);
		int enemies = App.unitsList.FindAll(u => u is UnitMain && ((UnitMain)u).playerId == 2 && Vector3.Distance(u.transform.position, castle1.transform.position) < 20).Count;
		Console.WriteLine("enemies near " + enemies + " units " + App.unitsList.Count);
		for (int i = 0; i < 3; i++) { castle1.specialMagicReady[i] = true; castle1.specialMagicUsed[i] = 0; }
		int wood = player.resources.wood;
		int units1 = App.unitsList.FindAll(u => u is UnitMain && ((UnitMain)u).playerId == 1).Count;
		Click("/UI Root/Camera/HUD/Buildings/Magic/Magic0");
		Click("/UI Root/Camera/HUD/Buildings/Magic/Magic1");
		Click("/UI Root/Camera/HUD/Buildings/Magic/Magic2");
		Engine.RunSeconds(8f);
		enemies = App.unitsList.FindAll(u => u is UnitMain && ((UnitMain)u).playerId == 2 && Vector3.Distance(u.transform.position, castle1.transform.position) < 20).Count;
		Console.WriteLine("enemies near " + enemies + " wood " + wood + " -> " + player.resources.wood + " units1 " + units1 + " -> " + App.unitsList.FindAll(u => u is UnitMain && ((UnitMain)u).playerId == 1).Count + " ready " + castle1.specialMagicReady[0] + " used " + castle1.specialMagicUsed[0]);
		foreach (Exception e in Engine.exceptions) Console.WriteLine(e);
	}
}
