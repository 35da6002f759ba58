// The menu's progression panels, built in code as the menu scene holds them: the skills
// screen (SkillsContainer with a SkillItem row per skill, SkillWindow), the sales master over it (HeroWindow),
// the daily free-resources pop-up (HeroWindows), the upgrades 3D menu (UpgradesMain with its units and towers
// columns and cameras) and the sales master in its panel; the prefabs these load from Resources; and, in the
// config scene, the units' special items (SpecialConfig). Only what the scripts find, with their inspector fields set.
using System;
using UnityEngine;
using static SceneBuild;

public static class MenuProgression
{
	// the skills the skills screen shows (a subset of Skills.skillsKeys) and the % each reaches at step 10
	public static readonly string[] skills = { "units.cost", "units.health.lifes", "towers.cost", "trebuchet.reload.time" };
	/// <summary>
	/// All the skills share this one value.
	/// </summary>
	public const float skillValue = 30f;
	public const string skillsTag = "SkillsContainer";
	public const string upgradesTag = "UpgradesContainer";

	public static void Register()
	{
		// Both effect paths use the same factory, so they produce the same object.
		Engine.RegisterPrefab("Prefabs/UI/SkillsUpgradeView", SkillEffect);
		Engine.RegisterPrefab("Prefabs/UI/SkillsUpgradeCompleted", SkillEffect);
		Engine.RegisterPrefab("Prefabs/UI/Upgrades/MenuBranch", MenuBranch);
		// Each delegate passes a fixed type, so the two platform paths build a unit platform and a
		// tower platform.
		Engine.RegisterPrefab("Prefabs/UI/Upgrades/UpgradesPlatformUnit", delegate { return Platform(UnitDataBranchType.Unit); });
		Engine.RegisterPrefab("Prefabs/UI/Upgrades/UpgradesPlatformTower", delegate { return Platform(UnitDataBranchType.Tower); });
		Engine.RegisterPrefab("Prefabs/UI/Upgrades/Button", PlatformButton);
		Engine.RegisterPrefab("Prefabs/UI/Upgrades/BuyEffect", delegate { GameObject go = new GameObject("BuyEffect"); go.AddComponent<ParticleSystem>(); return go; });
		Engine.RegisterPrefab("Prefabs/UI/Upgrades/SpecialItem", delegate { return SpecialItem(false); });
		Engine.RegisterPrefab("Prefabs/UI/Upgrades/SpecialItemShop", delegate { return SpecialItem(true); });
		Engine.RegisterPrefab(Windows.path + Windows.Type.UpgradesUnit, UpgradesUnitWindow);
		Engine.RegisterPrefab(Windows.path + Windows.Type.UpgradesSpecialItems, SpecialItemsWindow);
	}

	// config scene: the special items units can buy (SpecialConfig, kept by its DontDestroyOnLoad), offered on the
	// units of branch 0 (their unitData.special.canBuyList)
	public static void Config()
	{
		GameObject root = new GameObject("SpecialConfig");
		SpecialConfig config = root.AddComponent<SpecialConfig>();
		// The items get indices 1 and 2 and cost 40 and 60 gold by default.
		config.items = new SpecialItemConfig[]
		{
			Special(root, 1, "specialCrit", BuildingUnitSpecial.Type.Hit, 40),
			Special(root, 2, "specialHeal", BuildingUnitSpecial.Type.Healing, 60),
		};
		// The absolute path has to exist by the time Config runs, or Find returns null and this
		// line throws. The true flag also reaches inactive items.
		foreach (UnitDataBranchItem item in GameObject.Find("/UnitsList/Units/Branch0").GetComponentsInChildren(typeof(UnitDataBranchItem), true))
		{
			// Every unit of the branch gets the same config.items array, not a copy, and starts
			// with no items bought.
			item.unitData.special.list = new SpecialItemConfig[0];
			item.unitData.special.canBuyList = config.items;
		}
	}

	static SpecialItemConfig Special(GameObject parent, int index, string icon, BuildingUnitSpecial.Type type, int gold)
	{
		SpecialItemConfig item = Child(parent, icon).AddComponent<SpecialItemConfig>();
		item.index = index;
		item.icon = icon;
		item.type = type;
		// For example, the keys become "Special.specialCrit.title" and "Special.specialCrit.text".
		item.title = "Special." + icon + ".title";
		item.text = "Special." + icon + ".text";
		item.cost = new PlayerResources();
		item.cost.defaultGold = gold;
		item.notForUnits = new StorageUnit[0];
		item.linkedItems = new SpecialItemConfig[0];
		item.units = new StorageUnit[0];
		item.actionResources = new PlayerResources();
		// Both items use the same chance and value, and only their type and cost set them apart.
		item.specialChance = 10f;
		item.specialValue = 50f;
		return item;
	}

	// menu scene: the panels (each a UIPanelController that MenuContents opens with SetActive)
	public static void Menu(GameObject menu)
	{
		SkillsPanel(menu);
		UpgradesPanel(menu);
		// The daily pop-up is given 10 gold.
		FreeResources(menu, Windows.Type.HeroFreeNuts, 10);
	}

	// ---- skills and the sales master over them ----

	static void SkillsPanel(GameObject menu)
	{
		GameObject panel = Child(menu, "Skills");
		GameObject scroll = Child(panel, "Scroll");
		UIDraggablePanel draggable = scroll.AddComponent<UIDraggablePanel>();
		GameObject container = Child(scroll, "Container");
		// This tag is how the sales master finds the container. Unity throws when it sets a tag
		// that is not defined in the project's tag list.
		container.tag = skillsTag;
		// The rows can drag the scroll panel because they sit inside this container.
		container.AddComponent<UIDragPanelContents>().draggablePanel = draggable;
		SkillsContainer skillsContainer = container.AddComponent<SkillsContainer>();

		SkillWindow skillWindow = Child(panel, "SkillWindow").AddComponent<SkillWindow>();
		GameObject window = Child(skillWindow.gameObject, "Window");
		skillWindow.window = window.transform;
		Child(window, "Back");
		Child(window, "Button");
		Label(window, "LabelHeader");
		Label(window, "LabelText");
		// The "## / $$" pattern is the level text the script fills in. The skill rows use the same
		// pattern for their progress label.
		Label(window, "LabelLevel", "## / $$");

		foreach (string key in skills)
		{
			GameObject row = Child(container, key);
			// The collider lets a click on the row reach the row's messages.
			row.AddComponent<BoxCollider>();
			SkillItem item = row.AddComponent<SkillItem>();
			item.key = key;
			item.value = skillValue;
			item.skillsContainer = skillsContainer;
			// Localization.instance has to exist before the menu is built, since the titles are
			// read here.
			item.headerLabel = Label(row, "Header", Localization.instance.Get("Skills." + key + ".title"));   // the label's localized text
			item.descrLabel = Label(row, "Description", Localization.instance.Get("Skills." + key + ".text"));
			item.progressLabel = Label(row, "Progress", "## / $$");
			item.costLabel = Label(row, "Cost", string.Empty);
			item.backAll = Child(row, "Back").AddComponent<UISprite>();
			item.progressSprite = Child(row, "ProgressBar").AddComponent<UISlicedSprite>();
			item.iconSprite = Child(row, "Icon").AddComponent<UIFilledSprite>();
			item.progressIcon = Child(row, "ProgressIcon");
			item.progressIconSlide = Child(row, "ProgressIconSlide");
			item.backIcon = Child(row, "BackIcon");
			// The button sends upgradeSkill to the row's SkillItem. A click on the row itself
			// opens the skill window through the Message below.
			item.buttonObject = Button(row, "Button", row, "upgradeSkill");
			item.button = Child(item.buttonObject, "Sprite").AddComponent<UISprite>();
			Message(row, skillWindow.gameObject, "showWindow");
		}

		// the sales master: offers to max a little-upgraded skill for gold
		SalesMaster(panel, "SalesMasterSkills", HeroWindow.Type.Skills, skillsTag);
	}

	// a sales master (HeroWindow of that type over the container with that tag): its offer text, yes / no buttons
	static void SalesMaster(GameObject parent, string name, HeroWindow.Type type, string containerTag)
	{
		GameObject hero = Child(parent, name);
		Window heroWindow = hero.AddComponent<Window>();
		GameObject content = Content(heroWindow);
		HeroWindow salesMaster = hero.AddComponent<HeroWindow>();
		salesMaster.type = type;
		// The key is the enum's name, for example "Skills" or "Upgrades".
		salesMaster.localizationKey = type.ToString();
		salesMaster.containerTag = containerTag;
		salesMaster.window = heroWindow;
		salesMaster.textLabel = Label(content, "Text", string.Empty);
		// The button names yes and no are what Window.OnButtonClick reports.
		salesMaster.okButton = WindowButton(content, heroWindow, "yes");
		salesMaster.cancelButton = WindowButton(content, heroWindow, "no");
	}

	static GameObject SkillEffect()
	{
		GameObject root = new GameObject("SkillsUpgradeEffect");
		Child(root, "Effect").AddComponent<ParticleSystem>();
		Child(root, "Progress").AddComponent<UIFilledSprite>();
		return root;
	}

	// ---- daily free resources: a HeroWindows pop-up shown with its panel ----

	static void FreeResources(GameObject menu, Windows.Type type, int gold)
	{
		GameObject panel = Child(menu, "FreeResources");
		UIPanelController controller = panel.AddComponent<UIPanelController>();
		controller.mainObject = Child(panel, "Main");
		HeroWindows pop = panel.AddComponent<HeroWindows>();
		pop.windowType = type;
		// With the EveryDay event, the pop-up gives its resources at most once a day.
		pop.@event = HeroWindows.Event.EveryDay;
		pop.giveResources = new PlayerResources();
		pop.giveResources.defaultGold = gold;
	}

	// ---- upgrades 3D menu with the units' special items ----

	static void UpgradesPanel(GameObject menu)
	{
		GameObject panel = Child(menu, "Upgrades");
		UIPanelController controller = panel.AddComponent<UIPanelController>();
		controller.mainObject = Child(panel, "Main");
		controller.mainObject.SetActive(false);   // saved closed: the sales master in it starts when the panel opens
		// the sales master of the upgrades: offers a unit or tower the player's level doesn't allow yet, for gold
		SalesMaster(controller.mainObject, "SalesMasterUpgrades", HeroWindow.Type.Upgrades, upgradesTag);

		GameObject root = Child(menu, "Upgrades3D");
		// The tag matches the containerTag passed to the upgrades sales master above.
		root.tag = upgradesTag;
		UpgradesMain main = root.AddComponent<UpgradesMain>();
		controller.upgradesMain = main;
		main.main3d = Child(root, "Main3D").transform;
		GameObject cameraRig = Child(root, "Camera");
		main.cam = cameraRig.transform;
		// The cam and camObj fields both point at the same rig transform.
		main.camObj = cameraRig.transform;
		main.camMainObj = Child(cameraRig, "Main").AddComponent<Camera>();
		main.camUIObj = Child(cameraRig, "UI").AddComponent<Camera>();
		main.camFXObj = Child(cameraRig, "FX").AddComponent<Camera>();
		// Each column also fills the main object's table and back fields through the out
		// parameters.
		main.unitsItem = Column(root, "Units", UpgradesItem.Type.Units, main, out main.unitsTable, out main.unitsBack);
		main.towersItem = Column(root, "Towers", UpgradesItem.Type.Towers, main, out main.towersTable, out main.towersBack);
	}

	// a branch column: the branch tabs (generated into its table) shown when open, a title when rolled up
	static UpgradesItem Column(GameObject root, string name, UpgradesItem.Type type, UpgradesMain main, out UITable table, out Transform back)
	{
		GameObject column = Child(root, name);
		UpgradesItem item = column.AddComponent<UpgradesItem>();
		item.type = type;
		item.main = main;
		item.back = Child(column, "Back").transform;
		back = item.back;
		GameObject show = Child(column, "Show");
		item.showItem = show.transform;
		table = show.AddComponent<UITable>();
		GameObject hide = Child(column, "Hide");
		item.hideItem = hide.transform;
		Label(hide, "Title", name);
		// The collider makes the rolled-up title clickable, and a click sends ShowEvent to the
		// column's UpgradesItem.
		Message(hide, column, "ShowEvent").AddComponent<BoxCollider>();
		return item;
	}

	// a branch tab: StorageInt (its index) on the root, the label and the button background with the branch id
	static GameObject MenuBranch()
	{
		GameObject root = new GameObject("MenuBranch");
		// StorageInt sits on the root, the label and the background, so each can hold its own
		// number.
		root.AddComponent<StorageInt>();
		Label(root, "Label", string.Empty).gameObject.AddComponent<StorageInt>();
		GameObject background = Child(root, "Background");
		background.AddComponent<UISprite>();
		background.AddComponent<StorageInt>();
		background.AddComponent<BoxCollider>();
		background.AddComponent<UIButtonMessage>();
		return root;
	}

	// a branch's platform: a place per level of the branch, each with its spawn point and the "Work" animation
	static GameObject Platform(UnitDataBranchType type)
	{
		GameObject root = new GameObject("UpgradesPlatform" + type);
		UpgradesPlatform platform = root.AddComponent<UpgradesPlatform>();
		// There are three places, at x 0, 60 and 120.
		platform.platforms = new UpgradesPlatformUnit[3];
		for (int i = 0; i < platform.platforms.Length; i++)
		{
			GameObject place = Child(root, "Place" + i);
			place.transform.localPosition = new Vector3(60f * i, 0f, 0f);
			Animation animation = place.AddComponent<Animation>();
			AnimationClip work = MapPrefabs.Clip(animation, "Work", 0.5f);
			UpgradesPlatformUnit unit = place.AddComponent<UpgradesPlatformUnit>();
			unit.type = type;
			unit.clip = work;
			unit.spawnPoint = Child(place, "SpawnPoint").transform;
			platform.platforms[i] = unit;
		}
		return root;
	}

	// the billboard button over a unit: cost and level labels and its state markers
	static GameObject PlatformButton()
	{
		GameObject root = new GameObject("Button");
		root.AddComponent<CameraBillboard>();
		UpgradesPlatformButton button = root.AddComponent<UpgradesPlatformButton>();
		button.ui = new UpgradesPlatformButtonUI();
		button.ui.uiWood = Label(root, "Cost", string.Empty);
		button.ui.uiLevel = Label(root, "Level", string.Empty);
		button.ui.disabled = Child(root, "Disabled");
		button.ui.bought = Child(root, "Bought");
		button.ui.canBuy = Child(root, "CanBuy");
		button.ui.levelLock = Child(root, "LevelLock");
		button.ui.cost = Child(root, "CostBack");
		button.ui.icons = new UISprite[] { Child(root, "Icon").AddComponent<UISprite>() };
		return root;
	}

	// Windows.Type.UpgradesUnit: the unit's window (buy / close) with its special item slots (UpgradesSpecial)
	static GameObject UpgradesUnitWindow()
	{
		Window window = NewWindow("UpgradesUnit", out GameObject content);
		GameObject root = window.gameObject;
		window.header = Label(content, "Header", string.Empty);
		window.text = Label(content, "Text", string.Empty);
		window.icon = Child(content, "Icon").AddComponent<UISprite>();
		// No target is given for BuyUnit.
		window.mainButton = Button(content, "buy", null, "BuyUnit").transform;
		window.cancelButton = WindowButton(content, window, "close").transform;
		// The close button then sends two messages, OnButtonClick to the window and HideAll to the
		// root.
		Message(window.cancelButton.gameObject, root, "HideAll");   // back to the branch view (UpgradesSpecial)
		UpgradesSpecial special = root.AddComponent<UpgradesSpecial>();
		special.uiTable = Child(content, "Specials").AddComponent<UITable>();
		special.uiTableUnit = Child(content, "UnitInfo").AddComponent<UITable>();
		special.unlockButton = Child(content, "Unlock");
		special.lockBack = Child(root, "LockBack");
		// The back field is the LockBack collider, so a click beside the window reaches HideAll.
		special.back = special.lockBack.AddComponent<BoxCollider>();
		Message(special.lockBack, root, "HideAll");   // an owned unit's window has no close button: a click beside it
		return root;
	}

	// a special item slot of the unit window (a click is OnEvent) or an item of the shop list (its buy button
	// is buyItem): icon and labels
	static GameObject SpecialItem(bool shop)
	{
		GameObject root = new GameObject(shop ? "SpecialItemShop" : "SpecialItem");
		root.AddComponent<BoxCollider>();
		UpgradesSpecialItem item = root.AddComponent<UpgradesSpecialItem>();
		item.icon = Child(root, "Icon").AddComponent<UISprite>();
		item.label = Label(root, "Text", string.Empty);
		item.labelCost = Label(root, "Cost", string.Empty);
		item.header = Label(root, "Header", string.Empty);
		// A slot returns here, so only shop items get a Buy button.
		if (!shop) return Message(root, root, "OnEvent");
		Button(root, "Buy", root, "buyItem");
		return root;
	}

	// Windows.Type.UpgradesSpecialItems: the list of items a unit can buy (UpgradesSpecialShop fills it on show)
	static GameObject SpecialItemsWindow()
	{
		Window window = NewWindow("UpgradesSpecialItems", out GameObject content);
		GameObject root = window.gameObject;
		// This close button is not put in cancelButton and only raises OnButtonClick with the name
		// close.
		WindowButton(content, window, "close");
		UpgradesSpecialShop shop = Child(content, "List").AddComponent<UpgradesSpecialShop>();
		shop.window = window;
		// The shop and its table share the List object.
		shop.uiTable = shop.gameObject.AddComponent<UITable>();
		return root;
	}

	// ---- helpers ----

	// a window button: its name is the event Window.OnButtonClick raises
	static GameObject WindowButton(GameObject parent, Window window, string name)
	{
		return Button(parent, name, window.gameObject, "OnButtonClick");
	}
}
