// The menu's shop and service parts, built in code as the game's scenes hold them: the
// shop window with its trebuchet-bullet offers (StorageBullet), the achievements registry of the config scene
// (AchievementsConfig with an AchievementConfigItem per achievement), and the menu's "more" buttons (OpenSource:
// Game Center, pages, support mail), the rate-the-app button (OpenSourceExt) and the user-name field (SaveUsername).
using UnityEngine;
using static SceneBuild;

public static class MenuServices
{
	// the achievements the game registers (AchievementsConfigRegister) that the registry describes
	public static readonly string[] achievements =
	{
		"Build100Units", "Build10Towers", "UpgradeTowerTo5Level", "Win500wood", "WinForSeconds", "Lose5times",
		"WinFirst3Levels", "Attack10Crit", "Kill50melee", "Build50melee", "Trebuchet5Shoot", "Buy20nuts",
		"5skillsUpTo10", "Get10nuts", "Get50nuts", "Get100nuts", "LevelUp5", "LevelUp10",
	};

	public static void Register()
	{
		Engine.RegisterPrefab(Windows.path + Windows.Type.Shop, ShopWindow);
	}

	// config scene: the achievements registry (kept by its DontDestroyOnLoad)
	public static void Config()
	{
		GameObject root = new GameObject("AchievementsConfig");
		root.AddComponent<AchievementsConfig>();
		foreach (string key in achievements)
		{
			AchievementConfigItem item = Child(root, key).AddComponent<AchievementConfigItem>();
			item.key = key;
			// For example, "Build10Towers" gets the icon "achievementBuild10Towers".
			item.icon = "achievement" + key;
			item.title = "Achievement." + key + ".title";
			item.text = "Achievement." + key + ".text";
			// Each item gets an empty onEvent.
			item.onEvent = new AchievementConfigItemOnEvent();
		}
	}

	// menu scene: the "more" panel's buttons, the rate button and the user name field
	public static void Menu(GameObject menu)
	{
		GameObject more = Child(menu, "More");
		OpenSource links = more.AddComponent<OpenSource>();
		links.obj = more;
		links.closeButton = Button(more, "CloseWeb", more, "CloseWeb");
		// The close button for the web view starts hidden.
		links.closeButton.SetActive(false);
		links.gamecenter = Button(more, "GameCenter", more, "ShowAchievementsGameCenter");
		Child(links.gamecenter, "Icon").AddComponent<UISprite>();
		Button(more, "Settings", more, "OpenSettings");
		Button(more, "SavedGames", more, "OpenSavedGames");
		Button(more, "Facebook", more, "OpenFacebook");
		Button(more, "VK", more, "OpenVK");
		Button(more, "Mail", more, "OpenMail");

		GameObject rate = Child(menu, "Rate");
		rate.AddComponent<OpenSourceExt>().level = 3;
		Button(rate, "Button", rate, "AskForReview");

		GameObject name = Child(menu, "UserName");
		UIInput input = Child(name, "Input").AddComponent<UIInput>();
		input.label = Label(input.gameObject, "Label");
		SaveUsername save = name.AddComponent<SaveUsername>();
		// The label field holds the input itself, not its Label.
		save.label = input;
		Button(name, "Save", name, "OnSave");
	}

	// Windows.Type.Shop: the trebuchet shells for gold (slots 2 and 3, price from Prefs Cost.bullets.<slot>); the
	// gold packs are the store's (ShopMain.BuyItem)
	static GameObject ShopWindow()
	{
		Window window = NewWindow("Shop", out GameObject content);
		GameObject root = window.gameObject;
		window.header = Label(content, "Header");
		window.text = Label(content, "Text");
		// The shop's close button is not put in cancelButton.
		Button(content, "close", root, "OnButtonClick");
		// Each slot holds 3 shells.
		Bullet(content, 2, 3);
		Bullet(content, 3, 3);
		return root;
	}

	static void Bullet(GameObject parent, int index, int count)
	{
		GameObject go = Child(parent, "Bullet" + index);
		StorageBullet bullet = go.AddComponent<StorageBullet>();
		bullet.index = index;
		bullet.count = count;
		// For example, slot 2 reads "Cost.bullets.2". The cost set below starts empty.
		bullet.goldCostKey = "Cost.bullets." + index;
		bullet.goldLabelLangKey = "Shop.bullet.price";
		bullet.goldLabel = Label(go, "Price");
		bullet.cost = new PlayerResources();
	}
}
