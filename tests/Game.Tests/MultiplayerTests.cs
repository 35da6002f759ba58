/*
 * Drives the menu's multiplayer flow through GameHost. Each test boots the host, marks levels won
 * and puts gold on the service account, then clicks the slider toggle and a group button. It waits
 * with RunUntil for the lobby's bot and sends OnReady to start the match level. Assertions read
 * the prefs the lobby writes (fee, award, group, chosen level), its labels, and gold before and
 * after a match. Other tests cover the voice toggles across a reshown lobby, the slider's lock and
 * close, and the group buttons offline. Each test ends by requiring Engine.exceptions to be empty,
 * so any exception logged during the run fails it.
 */
using System;
using UnityEngine;
using Xunit;
using static GameHost;

// Multiplayer from the menu: the multiplayer slider and a group's entry-fee button open the lobby, a bot of the
// local service comes, both are ready and the match level starts; the voice toggles; the entry fee and the prize.
[Collection("Engine")]
public class MultiplayerTests : IDisposable
{
	/// <summary>
	/// xUnit builds a new instance for each test, so every test gets its own GameHost, which
	/// Dispose tears down.
	/// </summary>
	readonly GameHost host = new GameHost();

	public void Dispose()
	{
		host.Dispose();
	}

	// booted, levels 1-5 won (the slider needs level 5), the gold on the user's service account
	void Boot(int gold)
	{
		// Levels and gold are set only after Boot reports done. updateUserResources then brings
		// the account's gold into the game's resources, which is why the fee test can wait for
		// ResourcesGold to leave 300.
		Assert.True(host.Boot().done);
		// Level 5 unlocks the slider; without it, the last test shows the fifth-level message
		// opening instead.
		for (int level = 1; level <= 5; level++) MenuPoints.setLevelCompleted(level);
		MEService.Service.user.properties.setValue("ResourcesGold", gold);
		MainLoader.updateUserResources();
	}

	// the slider opened and the group's button clicked: the lobby is shown; true once the bot has come
	static bool OpenLobby(int group)
	{
		// The group decides the fee: group 1 charges 0, and group 2 takes 100 in the fee test (300
		// becomes 200).
		Click("/Menu/Multiplayer/Toggle");
		Click("/Menu/Multiplayer/Panel/Group" + group);
		// The bot has come once otherName is filled. This returns false after 12 seconds without
		// one, and callers assert on it.
		return RunUntil(() => NetworkSolutionMatching.instance != null && NetworkSolutionMatching.instance.otherName.text != string.Empty, 12f);
	}

	// both ready: the loader loads the match level; true once the level has started
	static bool ReadyAndStart()
	{
		// The player's ready. The test never readies the bot, and the last test shows it gets
		// ready by itself.
		NetworkSolutionMatching.instance.gameObject.SendMessage("OnReady");
		// Loading is over when mapPreloader is loaded, Players is inited and the /Loader object is
		// gone. The wait allows up to 40 seconds.
		return RunUntil(() => Engine.loadedScenes.Contains("mapPreloader") && Players._players != null && Players._players.inited && GameObject.Find("/Loader") == null, 40f);
	}

	[Fact]
	public void LobbyMeetsABotAndStartsTheMatchLevel()
	{
		// Group 1's fee is 0, so no gold is needed.
		Boot(0);
		Assert.True(OpenLobby(1));
		NetworkSolutionMatching lobby = NetworkSolutionMatching.instance;
		// players online in the group: the local service's bots of levels 1-4, the group of a player of level 0
		Assert.Equal("Players online: 4", Get<UILabel>("/Menu/Multiplayer/Panel/Players").text);
		Assert.False(NetworkSolutionMatching.activityFindInProgress);

		// A default of -1 tells a missing key apart from a written 0. The expected order is cost,
		// awardCost, awardExp, group and LevelMulti.
		Assert.Equal(new[] { 0, 50, 5, 1, 1 }, new[] { PlayerPrefsExt.GetInt("Multiplayer.cost", -1), PlayerPrefsExt.GetInt("Multiplayer.awardCost", -1),
			PlayerPrefsExt.GetInt("Multiplayer.awardExp", -1), PlayerPrefsExt.GetInt("Multiplayer.group", -1), PlayerPrefsExt.GetInt("LevelMulti", -1) });
		// The reward text is built from awardCost 50 and awardExp 5, the latter shown as gems.
		Assert.Equal("Reward: 50 gold, 5 gems", PlayerPrefsExt.GetString("CurrentLevel.reward.string", null));
		Assert.Equal(MEService.Service.user.username, lobby.myName.text);
		Assert.Equal("Entry fee: 0", lobby.myCost.text);
		Assert.Equal(MEService.InstanceExtension.bot.name, lobby.otherName.text);
		Assert.StartsWith("Defeats: ", lobby.otherTop.text);
		// One side gets the red wing and the other the blue, in either order.
		Assert.Contains(((UISprite)lobby.myWing).spriteName + ((UISprite)lobby.otherWing).spriteName, new[] { "RedWingBlueWing", "BlueWingRedWing" });
		int level = PlayerPrefsExt.GetInt("Level", 0);
		// The lobby picks the match level from 3 to 5 and stores its map title.
		Assert.InRange(level, 3, 5);
		Assert.Equal(Maps.getMapInfo(level).title, PlayerPrefsExt.GetString("Multiplayer.mapTitle", null));

		Assert.True(ReadyAndStart());
		// For example, level 4 loads "map4" and writes LastLevel 4, with LevelMulti still 1 and
		// skirmish mode on.
		Assert.Contains("map" + level, Engine.loadedScenes);
		Assert.Equal(level, PlayerPrefsExt.GetInt("LastLevel", 0));
		Assert.Equal(1, PlayerPrefsExt.GetInt("LevelMulti", 0));
		Assert.True(NetworkSolutionView.skirmishMode);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void VoiceChoiceSurvivesTheLobbyShownAgain()
	{
		Boot(0);
		// This test does not check whether the bot has come; only the lobby window and its voice
		// panel are used.
		OpenLobby(1);
		NetworkSolutionVoice voice = NetworkSolutionVoice.instance;
		voice.buttonMicrophone.gameObject.SendMessage("OnClick");
		voice.buttonVoiceChat.gameObject.SendMessage("OnClick");
		Assert.Equal(1, PlayerPrefs.GetInt("Multiplayer.microphone.enabled", 0));

		Window window = Get<Window>("/MultiplayerMatching");
		// Cancel hides the window's tween object. Group 1 shows the same Window object again, so
		// the reshown lobby is checked on that instance.
		window.cancelButton.gameObject.SendMessage("OnClick");
		Assert.False(window.tweenObject.gameObject.activeSelf);
		Click("/Menu/Multiplayer/Panel/Group1");
		Assert.True(window.tweenObject.gameObject.activeSelf);

		// Both prefs are still 1 and both buttons show enabledColor after the lobby is shown
		// again.
		Assert.Equal(new[] { 1, 1 }, new[] { PlayerPrefs.GetInt("Multiplayer.microphone.enabled", 0), PlayerPrefs.GetInt("Multiplayer.voice.enabled", 0) });
		Assert.Equal(NetworkSolutionMatching.enabledColor, voice.buttonMicrophone.color);
		Assert.Equal(NetworkSolutionMatching.enabledColor, voice.buttonVoiceChat.color);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void MatchTakesTheEntryFeeAndAWinPaysThePrize()
	{
		// 300 gold covers group 2's fee of 100.
		Boot(300);
		Assert.True(OpenLobby(2));
		Assert.True(ReadyAndStart());
		// The fee is taken once the level runs, not in the lobby, so the test waits up to 10
		// seconds for gold to change. Both the pref and the account then read 200.
		Assert.True(RunUntil(() => PlayerPrefsExt.GetInt("ResourcesGold", 0) != 300, 10f));
		Assert.Equal(200, PlayerPrefsExt.GetInt("ResourcesGold", 0));
		Assert.Equal(200, (int)MEService.Service.user.properties.getValue("ResourcesGold"));

		// the player's units fill the bot's castle
		Players.endGame(App.playerId);
		// The prize is 200 + 250 = 450 gold, plus 20 gems. The 250 is also kept as the secure
		// gained gold, and Multiplayer.win becomes 1.
		Engine.Run(3);
		Assert.Equal(new[] { 450, 20, 250, 1 }, new[] { PlayerPrefsExt.GetInt("ResourcesGold", 0), PlayerPrefsExt.GetInt("ResourcesGems", 0),
			PlayerPrefsExt.GetIntSecure("CurrentLevel.gained.gold", 0), PlayerPrefsExt.GetInt("Multiplayer.win", 0) });
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void NoLobbyWithoutLevelFiveOrWithoutTheEntryFee()
	{
		// Nothing is seeded here: no level is won and no gold is set.
		Assert.True(host.Boot().done);
		Click("/Menu/Multiplayer/Toggle");
		UIMultiplayerSlider slider = Get<UIMultiplayerSlider>("/Menu/Multiplayer");
		Assert.True(((Window)slider.fifthLevelMessage).tweenObject.gameObject.activeSelf);
		// No TweenPosition means the slider did not move.
		Assert.Null(slider.tweenObject.GetComponent(typeof(TweenPosition)));

		// Once level 5 is won and 300 gold is held, the toggle adds the TweenPosition.
		MenuPoints.setLevelCompleted(5);
		MEService.Service.user.properties.setValue("ResourcesGold", 300);
		MainLoader.updateUserResources();
		Click("/Menu/Multiplayer/Toggle");
		Assert.NotNull(slider.tweenObject.GetComponent(typeof(TweenPosition)));
		Click("/Menu/Multiplayer/Panel/Group3");
		Engine.Run(2);
		// 300 gold is below group 3's fee, so after two runs the lobby stays hidden.
		// Multiplayer.cost is never written, and the gold is untouched.
		Assert.False(Get<Window>("/MultiplayerMatching").tweenObject.gameObject.activeSelf);
		Assert.Equal(-1, PlayerPrefsExt.GetInt("Multiplayer.cost", -1));
		Assert.Equal(300, PlayerPrefsExt.GetInt("ResourcesGold", 0));
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void ANewOpponentMustBeReadyBeforeTheMatchLoads()
	{
		Boot(0);
		Assert.True(OpenLobby(1));
		NetworkSolutionMatching lobby = NetworkSolutionMatching.instance;
		// the first bot is ready, leaves as the player is not, and the next bot comes
		Assert.True(RunUntil(() => lobby.buttonReadyOther.color == NetworkSolutionMatching.enabledColor, 12f));
		Assert.True(RunUntil(() => NetworkSolutionMatching.otherPlayerId == string.Empty, 20f));
		Assert.True(RunUntil(() => NetworkSolutionMatching.otherPlayerId != string.Empty, 12f));

		bool otherReadyAtLoad = false;
		// The handler records whether the new bot is ready at the moment the load event fires, not
		// afterwards.
		GlobalEventsExt.OnNetworkSolutionLoadEventHandler onLoad = () => otherReadyAtLoad = lobby.buttonReadyOther.color == NetworkSolutionMatching.enabledColor;
		GlobalEventsExt.OnNetworkSolutionLoad += onLoad;
		try
		{
			lobby.gameObject.SendMessage("OnReady");
			Assert.True(RunUntil(() => Engine.loadedScenes.Contains("loader"), 15f));
			Assert.True(otherReadyAtLoad);
		}
		finally
		{
			// The event is static, so the handler is removed here to keep it out of later tests.
			GlobalEventsExt.OnNetworkSolutionLoad -= onLoad;
		}
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void OfflineTheGroupButtonsStayDisabled()
	{
		Boot(0);
		UIMultiplayerButton button = Get<UIMultiplayerButton>("/Menu/Multiplayer/Panel/Group1");
		try
		{
			// The button reads internetState at once and becomes disabled without waiting. The
			// finally block restores Connected, because the service instance outlives this test.
			MEService.Service.instance.internetState = MEService.InternetState.NotReachable;
			Assert.True(button.disabled);
			// past the button's state checks, every two seconds
			Assert.False(RunUntil(() => !button.disabled, 5f));
			MEService.Service.instance.internetState = MEService.InternetState.Connected;
			// Being connected again enables it immediately.
			Assert.False(button.disabled);
		}
		finally
		{
			MEService.Service.instance.internetState = MEService.InternetState.Connected;
		}
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void TheSliderClosesWhenItIsDisabled()
	{
		Boot(0);
		UIMultiplayerSlider slider = Get<UIMultiplayerSlider>("/Menu/Multiplayer");
		Click("/Menu/Multiplayer/Toggle");
		TweenPosition tween = slider.tweenObject.GetComponent(typeof(TweenPosition)) as TweenPosition;
		// An open slider tweens toward its to position.
		Assert.Equal(slider.to, tween.to);
		// Disabling the slider points the tween back to from, closing it. Re-enabling it and
		// toggling opens it again.
		slider.enabled = false;
		Assert.Equal(slider.from, tween.to);
		slider.enabled = true;
		Click("/Menu/Multiplayer/Toggle");
		Assert.Equal(slider.to, tween.to);
		Assert.Empty(Engine.exceptions);
	}
}
