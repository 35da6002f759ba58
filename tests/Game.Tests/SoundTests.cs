using System;
using UnityEngine;
using Xunit;

// Sound effects on their AudioSource and the music of the example's scenes.
[Collection("Engine")]
public class SoundTests : IDisposable
{
	readonly GameHost host = new GameHost();

	public void Dispose()
	{
		host.Dispose();
	}

	/// <summary>
	/// Needs at least one played clip; on an empty list the index is -1.
	/// </summary>
	static string Last(AudioSource source) { return source.played[source.played.Count - 1].name; }

	static SFXEvent Sound(GameObject go, SFXEventBehaviour.Events onEvent, SFXEventBehaviour.SoundList.SoundFiles file)
	{
		SFXEvent sfx = go.AddComponent<SFXEvent>();
		sfx.onEvent = onEvent;
		// One sound list holding one file, so the last clip played can only be that file.
		sfx.playSounds = new[] { new SFXEventBehaviour.SoundList { files = new[] { file } } };
		return sfx;
	}

	[Fact]
	public void SoundsPlayOnTheirEventsAndMusicFollowsTheScenes()
	{
		host.Boot();
		AudioSource music = SFXPlayer.instance.GetComponent<AudioSource>();
		Assert.True(music.isPlaying);
		Assert.Equal("Sounds/Music/Menu", music.clip.name);

		Assert.True(host.StartLevel(1));
		// A destroyed Unity object compares equal to null, so a source that went with the menu
		// scene passes too.
		Assert.False(music != null && music.isPlaying); // the menu's music went with the menu
		// Read again from the player, because the old reference no longer plays.
		music = SFXPlayer.instance.GetComponent<AudioSource>();
		Assert.True(music.isPlaying);
		Assert.Equal("Sounds/Music/Level", music.clip.name);
		App.pauseGame();
		// Pausing swaps the clip for onPause, and resuming must bring the level clip back.
		Assert.Equal(SFXPlayer.instance.onPause, music.clip);
		App.playGame();
		Assert.Equal("Sounds/Music/Level", music.clip.name);
		Assert.True(host.StartLevel(2));   // the level's own player beside the one kept across scenes, no more
		Assert.Equal(2, UnityEngine.Object.FindObjectsOfType(typeof(SFXPlayer)).Length);

		// a button, a panel that sounds when it opens in a level, a unit's animation event
		GameObject button = null, panel = null, unit = null;
		// Loaded additively so level 2 and its players stay loaded; the panel's sound is for one
		// opening in a level.
		WidgetTests.LoadScene("sounds", () =>
		{
			button = new GameObject("Button");
			Sound(button, SFXEventBehaviour.Events.OnClick, SFXEventBehaviour.SoundList.SoundFiles.ButtonClick_01);
			panel = new GameObject("Panel");
			// Starts inactive so its OnEnable sound fires only when it is activated later, not at
			// load.
			panel.SetActive(false);
			Sound(panel, SFXEventBehaviour.Events.OnEnable, SFXEventBehaviour.SoundList.SoundFiles.sfx_bonus_2);
			unit = new GameObject("Unit");
			// The unit's sound is set on OnClick, yet it is expected from the "hit" message
			// through UnitAnimationEvent.
			unit.AddComponent<UnitAnimationEvent>();
			Sound(unit, SFXEventBehaviour.Events.OnClick, SFXEventBehaviour.SoundList.SoundFiles.sfx_sword);
		}, true);
		// One frame lets the additive load finish before any event is sent.
		Engine.Step();

		button.SendMessage("OnClick");
		Assert.Equal("Sounds/ButtonClick_01", Last(button.GetComponent<AudioSource>()));
		panel.SetActive(true);
		Assert.Equal("Sounds/sfx_bonus_2", Last(panel.GetComponent<AudioSource>()));
		unit.SendMessage("hit");
		Assert.Equal("Sounds/sfx_sword", Last(unit.GetComponent<AudioSource>()));
		Assert.Empty(Engine.exceptions);
	}
}
