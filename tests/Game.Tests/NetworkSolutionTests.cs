using System;
using UnityEngine;
using Xunit;

// The network solution in a level played offline: an RPC a game object sends runs its method here, and a
// package (BinaryFormatter, as the game packs a call for the other machine) reads back as the same call.
[Collection("Engine")]
public class NetworkSolutionTests : IDisposable
{
	readonly GameHost host = new GameHost();

	public void Dispose()
	{
		host.Dispose();
	}

	/// <summary>
	/// Returns the switcher whose playerId is App.playerId, or null if the level has none; the test
	/// then fails on its first use.
	/// </summary>
	static PathSwitcher PlayerSwitcher()
	{
		foreach (PathSwitcher switcher in UnityEngine.Object.FindObjectsOfType(typeof(PathSwitcher)))
			if (switcher.playerId == App.playerId) return switcher;
		return null;
	}

	[Fact]
	public void OfflineRpcRunsHereAndAReceivedPackageRunsTheSameCall()
	{
		Assert.True(host.Boot().done);
		Assert.True(host.StartLevel(1));
		PathSwitcher switcher = PlayerSwitcher();
		// Picks the path the switcher is not on, so the click shows a change: a value of 1 gives
		// 0, any other value gives 1.
		int way = switcher.switcherValue == 1 ? 0 : 1;

		// the player's path switch: run here at once, and sent to the others (EveryButMe), which does not run it here
		switcher.transform.Find("Way" + way).gameObject.SendMessage("OnClick");
		Assert.Equal(way, switcher.switcherValue);
		// The RPC carries 1 - way, yet the value stays at way. EveryButMe sends the call to the
		// others without running it on this machine.
		switcher.NSView.RPC(switcher, typeof(PathSwitcher).GetMethod("switchElementRPC"), NSTargets.EveryButMe, new object[] { 1 - way });
		Assert.Equal(way, switcher.switcherValue);

		// the other machine's switch back, as the bytes of its package come in (GameCenter match data)
		NetworkPackage package = new NetworkPackage(switcher.NSView.getViewID(), NSTargets.Others, new NetworkSolutionPlayer(2), "switchElementRPC", new object[] { 1 - way });
		// The package names player 2 as the sender, so it reads as a call from the other machine
		// and not as this player's own call.
		NetworkSolutionMain.GameCenterBytesReceived(package.ToByteArray());
		// The value is checked only after three engine runs, not straight after
		// GameCenterBytesReceived.
		Engine.Run(3);
		Assert.Equal(1 - way, switcher.switcherValue);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void PackageKeepsEveryKindOfArgument()
	{
		NetworkSolutionViewID id = new NetworkSolutionViewID(12, new NetworkSolutionPlayer(3));
		object[] args = { new Vector3(1f, 2f, 3f), Quaternion.identity, new Color(1f, 0.5f, 0f, 1f), 5, "x", null,
			new NetworkSolutionViewID(7, new NetworkSolutionPlayer(1)), new NetworkSolutionPlayer(2), true };
		NetworkPackage sent = new NetworkPackage(id, NSTargets.AllBuffered, new NetworkSolutionPlayer(2), "buildUnitRPC", args);
		NetworkPackageStruct got = new NetworkPackage(sent.ToByteArray()).getData();

		Assert.Equal("buildUnitRPC", got.method);
		Assert.Equal(NSTargets.AllBuffered, got.target);
		// The view's owner (3) and the sender (2) differ, so the package must keep the two players
		// apart.
		Assert.Equal(new[] { 12, 3, 2 }, new[] { got.id.id, got.id.player.id, got.player.id });
		Assert.Equal(new object[] { new Vector3(1f, 2f, 3f), Quaternion.identity, new Color(1f, 0.5f, 0f, 1f), 5, "x", null, true },
			new[] { got.data[0], got.data[1], got.data[2], got.data[3], got.data[4], got.data[5], got.data[8] });
		// The view ID and the player at indexes 6 and 7 are compared by their ids, not by object
		// equality.
		NetworkSolutionViewID viewId = (NetworkSolutionViewID)got.data[6];
		Assert.Equal(new[] { 7, 1, 2 }, new[] { viewId.id, viewId.player.id, ((NetworkSolutionPlayer)got.data[7]).id });
	}

	[Fact]
	public void ReceivedPackageOfATypeNoCallCarriesIsRefused()
	{
		NetworkSolutionViewID id = new NetworkSolutionViewID(12, new NetworkSolutionPlayer(3));
		NetworkPackage sent = new NetworkPackage(id, NSTargets.All, new NetworkSolutionPlayer(2), "slowRPC", new object[] { new System.Collections.Generic.List<int> { 1 } });
		// Writing the List<int> succeeds. Only reading it back throws, so the type check sits on
		// the receiving side.
		Assert.Throws<System.Runtime.Serialization.SerializationException>(() => new NetworkPackage(sent.ToByteArray()));
	}
}
