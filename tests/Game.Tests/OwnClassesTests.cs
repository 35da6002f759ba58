using System;
using UnityEngine;
using Xunit;

// The rules the game's own classes carry that the game's features rest on: save slots and secure prefs, a window's
// events reaching the caller's handlers, and a text whose localization key is missing.
// (Collection "Engine": the engine, prefs and environment are global, so such tests must not run in parallel.)
[Collection("Engine")]
public class OwnClassesTests : IDisposable
{
	readonly PlainEngine engine = new PlainEngine("own-classes");

	public void Dispose()
	{
		engine.Dispose();
	}

	[Fact]
	public void PrefsKeepEachSlotApartAndAgreeAcrossAccessors()
	{
		// The slot index is written with SetType.Player and SlotType.Sound, as every slot switch
		// in this test is.
		PlayerPrefsExt.SetInt("SaveLoad.currentSlot", 0, PlayerPrefsExt.SetType.Player, PlayerPrefsExt.SlotType.Sound);
		PlayerPrefsExt.SetIntSecure("PlayerLevel", 3);
		PlayerPrefsExt.SetInt("Multiplayer.cost", 50);
		PlayerPrefsExt.SetInt("Level2Completed", 1, PlayerPrefsExt.SetType.Sound);
		// A secure write reads back through the plain accessor and a plain write through the
		// secure one. A SetType.Sound write is seen by the default accessors too.
		Assert.Equal(3, PlayerPrefsExt.GetInt("PlayerLevel", 0));
		Assert.Equal(50, PlayerPrefsExt.GetIntSecure("Multiplayer.cost", 0));
		Assert.Equal(1, PlayerPrefsExt.GetIntSecure("Level2Completed", 0));

		// a new slot: its level written by hand as MainLoader.onSlotCreated does, the other slot's values unseen
		PlayerPrefsExt.SetInt("SaveLoad.currentSlot.1PlayerLevel", 0, PlayerPrefsExt.SetType.Player, PlayerPrefsExt.SlotType.Sound);
		PlayerPrefsExt.SetInt("SaveLoad.currentSlot", 1, PlayerPrefsExt.SetType.Player, PlayerPrefsExt.SlotType.Sound);
		Assert.Equal(1, PlayerPrefsExt.GetInt("SaveLoad.currentSlot", 0, PlayerPrefsExt.SlotType.Player));
		Assert.Equal(0, PlayerPrefsExt.GetIntSecure("PlayerLevel", -1));
		// Slot 0's Level2Completed is not seen from slot 1.
		Assert.Equal(0, PlayerPrefsExt.GetInt("Level2Completed", 0));

		PlayerPrefsExt.SetInt("SaveLoad.currentSlot", 0, PlayerPrefsExt.SetType.Player, PlayerPrefsExt.SlotType.Sound);
		Assert.Equal(3, PlayerPrefsExt.GetIntSecure("PlayerLevel", 0));

		// a value changed behind the game's back fails the secure read only
		PlayerPrefs.SetInt("SaveLoad.currentSlot.0PlayerLevel", 99);
		Assert.Equal(0, PlayerPrefsExt.GetIntSecure("PlayerLevel", 0));
		Assert.Equal(99, PlayerPrefsExt.GetInt("PlayerLevel", 0));

		// a device-wide key is read and written there by every accessor
		PlayerPrefsExt.SetString("Shop.price.bottle.100", string.Empty);
		// The key is first emptied and then written as GLOBAL. A plain GetString still finds the
		// GLOBAL value.
		PlayerPrefsExt.SetString("Shop.price.bottle.100", "1 $", PlayerPrefsExt.SetType.GLOBAL);
		Assert.Equal("1 $", PlayerPrefsExt.GetString("Shop.price.bottle.100", string.Empty));
		// A plain SetString of an empty string clears the device-wide key itself, as the raw
		// PlayerPrefs read shows.
		PlayerPrefsExt.SetString("Shop.price.bottle.100", string.Empty);
		Assert.Equal(string.Empty, PlayerPrefs.GetString("Shop.price.bottle.100", "x"));
	}

	/// <summary>
	/// Records the handler calls in the order they arrive.
	/// </summary>
	string events = string.Empty;

	void onEvent(Window window, string buttonName) { events += "event:" + buttonName + ";"; }
	void onShow() { events += "show;"; }
	void onHide() { events += "hide;"; }

	[Fact]
	public void WindowEventsReachTheCallersHandlers()
	{
		Window window = Windows.createWindow(Windows.Type.MessageBox, new Action<Window, string>(onEvent));
		Assert.False(window.transform.Find("Content").gameObject.activeSelf);
		window.OnShow = new OnShowWindowEventHendler(onShow);
		window.OnHide = onHide;
		// OnHided destroys the window. Unity destroys objects after the current frame, so the null
		// check needs one Engine.Step first.
		window.OnHided = new OnHideWindowEventHendler(window.destroy);
		window.setHeader("Header");
		window.show();
		Assert.True(window.transform.Find("Content").gameObject.activeSelf);

		window.transform.Find("Content/ok").gameObject.SendMessage("OnClick");
		// The button's event reaches the caller before the hide.
		Assert.Equal("show;event:ok;hide;", events);
		Engine.Step();
		Assert.True(window == null);
	}

	[Fact]
	public void TimedWindowHidesItselfInRealTime()
	{
		Window window = Windows.createWindow(Windows.Type.MessageBoxTimed);
		window.OnHide = new OnHideWindowEventHendler(onHide);
		// With timeScale 0, scaled time never advances, so the window must count real time. It has
		// not hidden at 0.5 s but has by 1.1 s.
		Time.timeScale = 0f;
		window.show(1f);
		Engine.RunSeconds(0.5f);
		Assert.Equal(string.Empty, events);
		Engine.RunSeconds(0.6f);
		Assert.Equal("hide;", events);
	}

	[Fact]
	public void TipWithoutLocalizedTextsShowsTheKey()
	{
		// a language with no Resources/Localization file: Localization gives every key back, so no tip is counted
		Localization.instance.currentLanguage = "NoSuchLanguage";
		TipItem tip = Tips.getTip();
		tip.publish();
		// With every key given back as text, publish leaves TipText empty rather than at the "x"
		// default.
		Assert.Equal(string.Empty, PlayerPrefsExt.GetString("TipText", "x"));
		Assert.Equal("askForReview.title", Localization.instance.Get("askForReview.title"));
	}
}
