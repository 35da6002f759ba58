// The scenes of the boot, built in code as Unity's scene files would hold them: only the objects the
// game's scripts find or are given, with their inspector fields set. Also the window prefabs the boot shows.
using System;
using UnityEngine;
using static SceneBuild;

public static class BootScenes
{
	// the languages of the first-run Language window (Resources/Localization/<language>.txt)
	public static readonly string[] languages = { "English", "Russian" };

	public static void Register()
	{
		Engine.RegisterScene("main", MainScene);
		Engine.RegisterScene("config", Config);
		// These are loaded by name but hold nothing here. Registering them lets those loads
		// succeed empty.
		Engine.RegisterScene("empty", delegate { });
		Engine.RegisterScene("fww", delegate { });
		Engine.RegisterScene("menu", Menu);
		Engine.RegisterScene("loader", LoaderScene);
		// The key is the path Windows loads the Language prefab from.
		Engine.RegisterPrefab(Windows.path + Windows.Type.Language, LanguageWindow);
		MenuProgression.Register();
		MenuServices.Register();
		MenuMultiplayer.Register();
	}

	// The first scene: MainLoader with the scripts it gets by GetComponent and those whose statics it uses
	// (NetworkSolutionMain.instance, LoadMenu.instance, Transition, FPS.instance, PlayerInfo.resources,
	// ShopMain.instance), all kept by its DontDestroyOnLoad;
	// and the static loader with its progress bar.
	static void MainScene()
	{
		GameObject main = new GameObject("MainLoader");
		main.AddComponent<NetworkSolutionView>();
		main.AddComponent<NetworkSolutionMain>();
		MenuMultiplayer.MainScene(main);
		main.AddComponent<MainLoader>();
		// This Loader stays in the boot. Only the loader scene's Loader (onLevelLoad true) loads a
		// level.
		main.AddComponent<Loader>().onLevelLoad = false;
		main.AddComponent<Server>();
		// The server is started with the first scene, before the scene's scripts get to send their
		// requests. It returns at once when the backend reports no internet.
		GameServer.Start();
		main.AddComponent<LoadMenu>();
		main.AddComponent<Transition>();
		main.AddComponent<FPS>();
		main.AddComponent<PlayerInfo>();
		main.AddComponent<ShopMain>();
		SettingsScene.MainScene(main);
		Garbage garbage = main.AddComponent<Garbage>();
		// Empty arrays rather than unset fields, as a scene file's inspector arrays are never
		// null.
		garbage.clearReferences = new Texture[0];
		garbage.clearOnMenu = new Texture[0];
		garbage.clearOnGame = new Texture[0];

		// Loader keeps it in a static and shows it again over later scenes, so it lives through scene loads
		// like MainLoader (no script in the repository marks it; the scene's object did).
		GameObject staticLoader = new GameObject("StaticLoader");
		UnityEngine.Object.DontDestroyOnLoad(staticLoader);
		GameObject bar = Child(staticLoader, "Progress");
		UISlider slider = bar.AddComponent<UISlider>();
		slider.foreground = Child(bar, "Foreground").transform;
		slider.foreground.gameObject.AddComponent<UISprite>();
		// Starts at 0; Program records this as the first progress value.
		slider.sliderValue = 0f;
	}

	// /UnitsList: the units, towers and magic config (kept by UnitDataMain's DontDestroyOnLoad)
	static void Config()
	{
		UnitsListScene.Build();
		MenuProgression.Config();
		MenuServices.Config();
	}

	// The menu, loaded additively by LoadMenu: NGUIfixer runs LoadMenu's callback once the menu has started.
	// The menu's own content (level map, panels) is added here by the scene parts that use it.
	static void Menu()
	{
		GameObject menu = new GameObject("Menu");
		menu.AddComponent<NGUIfixer>();
		MenuProgression.Menu(menu);
		MenuServices.Menu(menu);
		MenuLevelMap.Build(menu);
		MenuHeroSales.Menu(menu);
		InterfaceScenes.Music("Sounds/Music/Menu");
		MenuMultiplayer.Menu(menu);
	}

	// The level loader: /Loader with Loader (loads the level in Prefs "Level") and the level picture
	static void LoaderScene()
	{
		GameObject root = new GameObject("Loader");
		Loader loader = root.AddComponent<Loader>();
		loader.onLevelLoad = true;
		// The loader's own root stands in as trMainLoader.
		loader.trMainLoader = root.transform;
		loader.levelSprite = Child(root, "LevelSprite").AddComponent<UITexture>();
		InterfaceScenes.LoaderTip(root);
	}

	// Windows.Type.Language: a Window with a LocalizationChange button per language; a click sends ChooseLanguage
	static GameObject LanguageWindow()
	{
		GameObject root = new GameObject("Language");
		Window window = root.AddComponent<Window>();
		window.background = Message(Child(root, "Background"), root, "OnBackgroundClick");
		GameObject content = Content(window);
		window.header = Label(content, "Header");
		window.text = Label(content, "Text");
		foreach (string language in languages)
			SettingsScene.Language(content, window, language, string.Empty);
		return root;
	}
}
