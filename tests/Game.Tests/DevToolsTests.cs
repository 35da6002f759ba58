using System;
using System.IO;
using UnityEngine;
using Xunit;

// The developer tools, put into the example's running map scene as a developer would drop them in.
[Collection("Engine")]
public class DevToolsTests : IDisposable
{
	readonly GameHost host = new GameHost();

	public void Dispose()
	{
		// The pressed button is static, so it is cleared here too in case a test fails while it is
		// set.
		GUILayout.pressedButton = null;
		host.Dispose();
	}

	static int Units(int playerId)
	{
		return App.unitsList.FindAll(u => u is UnitMain && ((UnitMain)u).playerId == playerId).Count;
	}

	static void Press(string button)
	{
		// The button is pressed for exactly one frame.
		GUILayout.pressedButton = button;
		Engine.Step();
		GUILayout.pressedButton = null;
		// Units join the game a frame later; two frames leave room for that.
		Engine.Run(2);
	}

	[Fact]
	public void ToolsSpawnAndTimeUnitsInTheMapOnTheirPlatform()
	{
		host.Boot();
		Assert.True(host.StartLevel(1));
		TestUnitRun run = null;
		TestUnitSpeed speed = null;
		TestNavMesh navMesh = null;
		GameObject spawn1 = null;
		WidgetTests.LoadScene("devtools", () =>
		{
			GameObject tools = new GameObject("TestTools");
			spawn1 = new GameObject("Spawn1");
			spawn1.transform.position = new Vector3(0f, 0f, 30f);
			GameObject spawn2 = new GameObject("Spawn2");
			spawn2.transform.position = new Vector3(0f, 0f, 210f);
			run = tools.AddComponent<TestUnitRun>();
			run.spawnPoint1 = new[] { spawn1.transform };
			run.spawnPoint2 = new[] { spawn2.transform };
			speed = tools.AddComponent<TestUnitSpeed>();
			speed.speedFrom = speed.speedTo = 10f;
			speed.lifes = 50f;
			navMesh = tools.AddComponent<TestNavMesh>();
			tools.AddComponent<CheatCastleIn>().cheatCastleIn(tools);
			tools.AddComponent<Dynamic>();
			tools.AddComponent<ObjectsLoader>();
			tools.AddComponent<PathAgent>();
		}, true);
		// TestNavMesh reports through the console; its output is captured and the console is
		// always restored.
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		try
		{
			Engine.Run(5);
			Assert.Contains("FOUND", log.ToString());   // on the map's ground
			navMesh.transform.position = new Vector3(0f, 500f, 0f);
			// Cleared, so the next check sees only output from the new height.
			log.GetStringBuilder().Clear();
			Engine.Run(5);
			Assert.DoesNotContain("FOUND", log.ToString());   // high above it
		}
		finally { Console.SetOut(console); }
		// speed 10, +20 % skill = 12; at half life the lifeless half is slowed by 50 %: 6 + (6 - 3)
		Assert.Equal(9f, speed.currentSpeed);

		// the spawn button works only in the web player it was made for; units join the game a frame later
		int player1 = Units(1), player2 = Units(2);
		Press("SPAWN");
		Assert.Equal(player1, Units(1));
		Application.platform = RuntimePlatform.WindowsWebPlayer;
		Press("SPAWN");
		// Each press adds 10 units for each chosen player.
		Assert.Equal(player1 + 10, Units(1));
		Assert.Equal(player2, Units(2));
		Assert.Equal(GlobalUnitList.getUnit(0, 0).uniqueId, run.selectedUnitInfo.uniqueId);
		Press("SPAWN"); // the player grid now reads "Both"
		Assert.Equal(player1 + 20, Units(1));
		Assert.Equal(player2 + 10, Units(2));
		Assert.Empty(Engine.exceptions);
	}
}
