// Settings, built in code as the first scene and the window prefab hold them: SetQuality on the
// first scene's MainLoader object, as InGameState (App.inGame): both hear OnLoad / OnLoadMenu, and
// OnLoadMenu comes after the loader has cleared a level's objects (LoadMenu); and the Settings window prefab
// (OpenSource.OpenSettings in the menu, InGameMenu.showSettings in a level): the resolution slider (SetQualitySave and
// UISliderValueFromPrefs "Application.prefs.quality" both get its "save"), the quality slider ("saveQuality" to
// SetQualitySave), the "recommended" label, the checkbox of prefs "Application.prefs.resolution", a language
// button per language (LocalizationChange, langWin the window; Russian with its variant "_ru") and close.
using UnityEngine;
using static SceneBuild;

public static class SettingsScene
{
	public const string russianVariant = "_ru";

	public static void MainScene(GameObject main)
	{
		main.AddComponent<SetQuality>();
		main.AddComponent<InGameState>();
		// SettingsWindow is passed as a method, not called here. It is the builder kept under this
		// prefab path.
		Engine.RegisterPrefab(Windows.path + Windows.Type.Settings, SettingsWindow);
	}

	static GameObject SettingsWindow()
	{
		GameObject root = new GameObject("Settings");
		Window window = root.AddComponent<Window>();
		window.background = Button(root, "Background", root, "OnBackgroundClick");
		GameObject content = Content(window);
		window.header = Label(content, "Header");
		window.cancelButton = Button(content, "close", root, "OnButtonClick").transform;

		// the slider's scripts before the slider: it opens at the saved value, then at the screen's (SetQualitySave)
		GameObject resolution = Child(content, "Resolution");
		UISliderValueFromPrefs prefs = resolution.AddComponent<UISliderValueFromPrefs>();
		prefs.key = "Application.prefs.quality";
		SetQualitySave save = resolution.AddComponent<SetQualitySave>();
		UISlider slider = Slider(resolution, resolution, "save");
		prefs.slider = slider;
		save.slider = slider;
		// The quality slider sits under Quality but reports to the resolution object, where
		// SetQualitySave takes saveQuality.
		save.sliderQuality = Slider(Child(content, "Quality"), resolution, "saveQuality");
		save.recommended = Label(content, "Recommended");
		save.recommendedColorOK = Color.green;
		save.recommendedColorDown = Color.red;
		// Amber: full red, 0.9 green, no blue, opaque.
		save.recommendedColorUp = new Color(1f, 0.9f, 0f, 1f);

		GameObject auto = Child(content, "AutoResolution");
		// NGUI sends clicks only to objects with a collider, so the checkbox needs this one.
		auto.AddComponent<BoxCollider>();
		auto.AddComponent<UICheckbox>().checkSprite = Child(auto, "Check").AddComponent<UISprite>();
		auto.AddComponent<UICheckboxValueFromPrefs>().key = "Application.prefs.resolution";

		// English takes the empty variant and Russian takes russianVariant. Each call adds one
		// more button to content.
		Language(content, window, "English", string.Empty);
		Language(content, window, "Russian", russianVariant);
		return root;
	}

	static UISlider Slider(GameObject go, GameObject receiver, string functionName)
	{
		go.AddComponent<BoxCollider>();
		UISlider slider = go.AddComponent<UISlider>();
		slider.foreground = Child(go, "Foreground").transform;
		slider.foreground.gameObject.AddComponent<UISprite>();
		slider.eventReceiver = receiver;
		slider.functionName = functionName;
		return slider;
	}

	// a language button (also the first-run Language window's): LocalizationChange takes the click
	public static void Language(GameObject content, Window window, string language, string variant)
	{
		GameObject button = Button(content, language, null, "ChooseLanguage");
		GameObject sprite = Child(button, "Background");
		sprite.AddComponent<UISprite>();
		// UIButton tints the background sprite, not the button object itself.
		button.AddComponent<UIButton>().tweenTarget = sprite;
		Label(button, "Label", language);
		LocalizationChange change = button.AddComponent<LocalizationChange>();
		change.language = language;
		change.languagePostfix = variant;
		change.langWin = window;
	}
}
