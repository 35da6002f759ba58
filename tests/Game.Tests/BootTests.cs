/*
 * Boots the game through a GameHost and checks what the boot leaves: preferences, the loaded
 * scenes in order, the unit config and the loader left inactive. A second test cuts the service's
 * internet and asks for a new game. It expects a message box, and the slot count and both stored
 * player levels must keep their values.
 */
using System;
using UnityEngine;
using Xunit;

// The boot through the example's scenes: from MainLoader.Start in the first scene to the menu.
[Collection("Engine")]
public class BootTests : IDisposable
{
	/// <summary>
	/// xUnit creates a new instance for each test and calls Dispose after it, so every test boots
	/// with a host of its own.
	/// </summary>
	readonly GameHost host = new GameHost();

	public void Dispose()
	{
		host.Dispose();
	}

	[Fact]
	public void FirstBootAsksTheLanguageAndReachesTheMenu()
	{
		Program.BootResult boot = host.Boot("English");

		Assert.True(boot.done);
		Assert.Equal(1, PlayerPrefs.GetInt("LoadCounterGlobal", 0));
		Assert.Equal(1, PlayerPrefsExt.GetInt("NewGame", 0));
		// The default of -1 differs from the expected 0, so this check fails when no current slot
		// was stored for the player.
		Assert.Equal(0, PlayerPrefsExt.GetInt("SaveLoad.currentSlot", -1, PlayerPrefsExt.SlotType.Player));
		Assert.Equal(1, PlayerPrefs.GetInt("SlotsCount", 0));
		Assert.True(GlobalUnitList.unitDataConfig != null);
		Assert.Equal("UnitsList", GlobalUnitList.unitDataConfig.name);
		Assert.True(boot.languageWindowShown);
		Assert.Equal("English", PlayerPrefs.GetString("LastLanguage", string.Empty));
		Assert.Equal(0f, boot.sliderValues[0]);
		Assert.Equal(1f, boot.sliderValues[boot.sliderValues.Count - 1]);
		// GetRange throws when fewer than four scenes were loaded, so the test also fails in that
		// case.
		Assert.Equal(new[] { "main", "config", "empty", "fww" }, Engine.loadedScenes.GetRange(0, 4));
		Assert.Equal("menu", Engine.loadedScenes[Engine.loadedScenes.Count - 1]);
		Assert.Single(Engine.loadedScenes.FindAll(s => s == "menu"));
		Assert.False(boot.staticLoader.activeSelf);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void ANewGameThatTheServiceRefusesKeepsTheSavedSlotsLevel()
	{
		Assert.True(host.Boot().done);
		PlayerPrefsExt.SetIntSecure("PlayerLevel", 3);
		MEService.Service.user.properties.setValue(MEService.Misc.GetSlotKey(0, "PlayerLevel"), 3);
		MEService.Service.instance.internetState = MEService.InternetState.NotReachable;

		GameHost.Click("/Menu/More/SavedGames");
		GameHost.Shown(Windows.Type.SavedGames).transform.Find("Content/StartNewGame").gameObject.SendMessage("OnClick");
		bool refused = GameHost.RunUntil(() => GameHost.Shown(Windows.Type.MessageBox) != null, 10f);   // "need internet"
		// This is set back before the asserts, so the state is restored even when one of them
		// throws.
		MEService.Service.instance.internetState = MEService.InternetState.Connected;

		Assert.True(refused);
		Assert.Equal(1, MEService.Service.user.slots.count);
		Assert.Equal(3, PlayerPrefsExt.GetIntSecure("PlayerLevel", 0));
		Assert.Equal(3, Convert.ToInt32(MEService.Service.user.properties.getValue(MEService.Misc.GetSlotKey(0, "PlayerLevel"))));
		Assert.Empty(Engine.exceptions);
	}
}
