/*
 * Tests the widget scripts that bind labels, sprites, objects, sliders and checkboxes to prefs
 * keys, using plain objects built in code instead of prefabs. LoadScene registers a build action
 * under a scene name and then loads it, and the action runs before the scripts' Awake. So each
 * test first fills the inspector fields, then sets prefs keys and steps the engine to watch the
 * widgets follow. A PlainEngine is created for each test and disposed afterwards; the loader test
 * boots a full GameHost instead.
 */
using System;
using UnityEngine;
using Xunit;

// Widgets bound to prefs keys. Their art-only prefabs are not in the repo, so each test builds the plain
// objects the scripts sit on as a scene (inspector fields set before Awake), and runs them in the engine loop.
[Collection("Engine")]
public class WidgetTests : IDisposable
{
	/// <summary>
	/// A fresh engine for each test instance, released in Dispose.
	/// </summary>
	readonly PlainEngine engine = new PlainEngine("widgets");

	public void Dispose()
	{
		engine.Dispose();
	}

	/// <summary>
	/// The builder must be registered before the load so the load can find it. Additive loading
	/// keeps the objects already in the scene.
	/// </summary>
	internal static void LoadScene(string name, Action build, bool additive = false)
	{
		Engine.RegisterScene(name, build);
		if (additive) Application.LoadLevelAdditive(name);
		else Engine.LoadScene(name);
	}

	internal static GameObject Child(string name, GameObject parent)
	{
		GameObject go = new GameObject(name);
		// A null parent leaves the object at the scene root.
		if (parent != null) go.transform.parent = parent.transform;
		return go;
	}

	// a label bound to a key, inside a table row as the game's panels hold them
	static UILabelFromPrefs PrefsLabel(GameObject table, string key, string text, UILabelFromPrefs.ValuesType type)
	{
		// The label ends up at Table/Row/key, two levels below the table.
		GameObject go = Child(key, Child("Row", table));
		go.AddComponent<UILabel>();
		UILabelFromPrefs prefs = go.AddComponent<UILabelFromPrefs>();
		prefs.key = key;
		prefs.text = text;
		prefs.valuesType = type;
		// An empty array means the label hides no other objects.
		prefs.hideObject = new GameObject[0];
		return prefs;
	}

	static string Text(Component c) { return c.GetComponent<UILabel>().text; }

	// the example's loader scene: Loader publishes a tip to prefs "TipText" and raises OnSetKey; its label shows it
	[Fact]
	public void LoaderTipLabelShowsThePublishedTip()
	{
		// The loader scene needs the booted game, so this test uses its own GameHost alongside the
		// class's engine.
		using (GameHost host = new GameHost())
		{
			host.Boot();
			// A stale tip is saved first. The label must end up with the newly published TipText,
			// not this old value and not an empty string.
			PlayerPrefsExt.SetString("TipText", "an old tip");
			PlayerPrefsExt.SetInt("Level", 1);
			Application.LoadLevel("loader");
			Engine.Run(2);
			UILabel tip = GameObject.Find("/Loader/TipPanel/Tip").GetComponent<UILabel>();
			Assert.NotEqual("an old tip", tip.text);
			Assert.NotEqual(string.Empty, tip.text);
			Assert.Equal(PlayerPrefsExt.GetString("TipText", string.Empty), tip.text);
			Assert.Empty(Engine.exceptions);
		}
	}

	[Fact]
	public void WidgetsShowTheDefaultThenFollowTheirKeys()
	{
		UILabelFromPrefs gold = null, tip = null;
		UISprite mapSprite = null, newSprite = null;
		GameObject hidden = null, shown = null;
		UISlider slider = null;
		UICheckbox checkbox = null;
		ParticleSystem nuts = null;
		// UIObjectFromPrefs instantiates whatever prefab path its key names; this registers that
		// path so the instance appears as Preview(Clone).
		Engine.RegisterPrefab("Prefabs/Units/Preview", () => new GameObject("Preview"));
		LoadScene("widgets", () =>
		{
			GameObject table = new GameObject("Table");
			table.AddComponent<UITable>();
			gold = PrefsLabel(table, "ResourcesGold", "## gold", UILabelFromPrefs.ValuesType.Int);
			tip = PrefsLabel(table, "TipText", "Tip: ##", UILabelFromPrefs.ValuesType.String);

			GameObject effect = Child("NutsEffect", table);
			nuts = effect.AddComponent<ParticleSystem>();
			effect.AddComponent<NutsPlayAnimation>();
			// Changes to the gold label's text trigger the particle effect on NutsEffect.
			gold.gameObject.AddComponent<OnLabelChangeEvent>().target = effect;

			GameObject map = Child("Map", table);
			mapSprite = map.AddComponent<UISprite>();
			mapSprite.spriteName = "none";
			UISpriteNameFromPrefs spriteName = map.AddComponent<UISpriteNameFromPrefs>();
			spriteName.key = "SelectedLevel";
			// ## is replaced by the key's value, so SelectedLevel 4 gives "map4". While the key is
			// missing, the sprite keeps "none".
			spriteName.spriteName = "map##";

			GameObject badge = Child("NewBadge", table);
			newSprite = badge.AddComponent<UISprite>();
			badge.AddComponent<UISpriteShowHideFromPrefs>().key = "NewGame";

			hidden = Child("Hidden", table);
			UIHideObjectsByPrefs hide = table.AddComponent<UIHideObjectsByPrefs>();
			hide.key = "Level1Completed";
			hide.reqValue = 1;
			hide.hideObjects = new[] { hidden };

			shown = Child("Shown", table);
			shown.SetActive(false);
			UIShowObjectsByPrefs show = table.AddComponent<UIShowObjectsByPrefs>();
			show.key = "MenuTutorial1";
			show.reqValue = 1;
			show.showObjects = new[] { shown };

			Child("Preview", table).AddComponent<UIObjectFromPrefs>().key = "Upgrades.selected.prefab";

			GameObject volume = Child("Volume", table);
			volume.AddComponent<UISliderValueFromPrefs>().key = "Application.prefs.soundVolume";
			slider = volume.AddComponent<UISlider>();
			slider.eventReceiver = volume;
			slider.functionName = "save";

			GameObject check = Child("Hints", table);
			checkbox = check.AddComponent<UICheckbox>();
			check.AddComponent<UICheckboxValueFromPrefs>().key = "Application.prefs.hints";
		});
		// Three frames let Awake and Start apply the defaults.
		Engine.Run(3);

		// missing keys: the defaults
		Assert.Equal("0 gold", Text(gold));
		// A missing string key replaces ## with nothing, which leaves "Tip: ".
		Assert.Equal("Tip: ", Text(tip));
		Assert.Equal("none", mapSprite.spriteName);
		Assert.False(newSprite.enabled);
		Assert.True(hidden.activeSelf);
		Assert.False(shown.activeSelf);
		Assert.Equal(0f, slider.sliderValue);
		Assert.False(checkbox.isChecked);
		Assert.True(nuts.isPlaying); // the first text set on the label
		// The effect is stopped so the next isPlaying check shows that the change to 120 played it
		// again.
		nuts.Stop();

		PlayerPrefsExt.SetInt("ResourcesGold", 120);
		PlayerPrefsExt.SetInt("SelectedLevel", 4);
		PlayerPrefsExt.SetInt("NewGame", 1);
		PlayerPrefsExt.SetInt("Level1Completed", 1);
		PlayerPrefsExt.SetInt("MenuTutorial1", 1);
		PlayerPrefsExt.SetString("Upgrades.selected.prefab", "Prefabs/Units/Preview");
		new TipItem("Build towers").publish(); // sets TipText and raises OnSetKey
		Engine.Run(3);

		Assert.Equal("120 gold", Text(gold));
		Assert.Equal("Tip: Build towers", Text(tip));
		Assert.True(nuts.isPlaying);
		Assert.Equal("map4", mapSprite.spriteName);
		Assert.True(newSprite.enabled);
		Assert.False(hidden.activeSelf);
		Assert.True(shown.activeSelf);
		// The instance is created as a child of the Preview object.
		Assert.NotNull(GameObject.Find("Table/Preview/Preview(Clone)"));

		// the player's input goes back to the prefs
		slider.sliderValue = 0.75f;
		checkbox.gameObject.SendMessage("OnClick");
		Assert.Equal(0.75f, PlayerPrefsExt.GetFloat("Application.prefs.soundVolume", 0f));
		Assert.Equal(1, PlayerPrefsExt.GetInt("Application.prefs.hints", 0));
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void LabelHidesOnZeroShowsItsAppendAndBarAndWaitsForItsBridge()
	{
		UILabelFromPrefs skill = null, title = null;
		UISlicedSprite bar = null;
		LoadScene("labels", () =>
		{
			GameObject table = new GameObject("Table");
			// With hideOnZero set, the label stays disabled while the value is 0 or missing.
			skill = PrefsLabel(table, "Skills.speed.value", "Level ##", UILabelFromPrefs.ValuesType.Int);
			skill.appendKey = "Skills.speed.bonus";
			skill.appendText = " +##";
			skill.hideOnZero = true;
			skill.hideAppendOnZero = true;
			skill.maxValue = 10;
			// The bar's x scale is value / maxValue × progressMax: 4 / 10 × 200 = 80.
			skill.progressMax = 200;
			bar = Child("Bar", skill.transform.parent.gameObject).AddComponent<UISlicedSprite>();
			bar.transform.localScale = new Vector3(0f, 10f, 1f);
			skill.progressSprite = bar;

			title = PrefsLabel(table, "SelectedLevel", string.Empty, UILabelFromPrefs.ValuesType.Int);
			// With the bridge attached, the title stays empty until the bridge gives it a text.
			title.gameObject.AddComponent<UILabelFromPrefsBridge>();
		});
		Engine.Run(2);
		Assert.False(skill.GetComponent<UILabel>().enabled);
		Assert.Equal(string.Empty, Text(title));

		PlayerPrefsExt.SetInt("Skills.speed.value", 4);
		PlayerPrefsExt.SetInt("SelectedLevel", 3);
		// Raises the key-change event the widgets listen for after the two keys are set.
		GlobalEvents.OnSetKey();
		Engine.Run(25);
		Assert.True(skill.GetComponent<UILabel>().enabled);
		Assert.Equal("Level 4", Text(skill));
		Assert.Equal(80f, bar.transform.localScale.x, 3);
		Assert.Equal(string.Empty, Text(title));

		// A bonus of 2 shows the append text as " +2"; hideAppendOnZero had hidden it while the
		// bonus was 0.
		PlayerPrefsExt.SetInt("Skills.speed.bonus", 2);
		GlobalEvents.OnSetKey();
		// The bridge's text "Map ##" with SelectedLevel 3 produces "Map 3".
		title.GetComponent<UILabelFromPrefsBridge>().text = "Map ##";
		Engine.Run(2);
		Assert.Equal("Level 4 +2", Text(skill));
		Assert.Equal("Map 3", Text(title));
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void TextureNamedByPrefsWithMissingArtShowsBlank()
	{
		UITexture texture = null;
		LoadScene("texture", () =>
		{
			GameObject map = new GameObject("MapPicture");
			texture = map.AddComponent<UITexture>();
			texture.material = new Material(Shader.Find("Unlit/Transparent Colored"));
			UISpriteNameFromPrefs name = map.AddComponent<UISpriteNameFromPrefs>();
			name.key = "SelectedLevel";
			// The texture is named by the pattern, so SelectedLevel 2 gives "Maps/Map2".
			name.spriteName = "Maps/Map##";
		});
		Engine.Run(2);
		// With the key still missing, the texture is shown as black.
		Assert.Equal(Color.black, texture.color);

		PlayerPrefsExt.SetInt("SelectedLevel", 2);
		Engine.Run(2);
		// Once the key is set, the color turns white, but no art is found for the name, so
		// mainTexture stays null.
		Assert.Equal(Color.white, texture.color);
		Assert.Null(texture.material.mainTexture);
		Assert.Empty(Engine.exceptions);
	}
}
