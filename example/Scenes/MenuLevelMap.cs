// The menu's level map, built in code as the menu scene and the window prefab hold it: the main window
// with the map opener; the level map (MenuPoints) with one point per level (Button with ButtonLevelWindow, Active,
// Back sprites) and its back button (Actions: targetAll the map, targetMainWindow the main window); HeroMap's map
// suggestions (kept across scenes); the LevelsChooser window prefab MenuPoints creates: header, text, start
// buttons, the difficulty chooser (UISliderInner writing prefs LevelDifficulty) and the enemy army
// (LevelComputerUnits) with its icon prefabs.
using UnityEngine;
using static SceneBuild;

public static class MenuLevelMap
{
	public const string unitsIcons = "Prefabs/UI/UnitsIcons/";

	public static void Build(GameObject menu)
	{
		// Both registrations come first, so the prefabs exist before MenuPoints or
		// LevelComputerUnits load them.
		Engine.RegisterPrefab(Windows.path + Windows.Type.LevelsChooser, LevelsChooserWindow);
		// Each branch type gets its own path built by the same UnitIcon factory, for example
		// "Prefabs/UI/UnitsIcons/Tower".
		foreach (UnitDataBranchType type in new[] { UnitDataBranchType.Unit, UnitDataBranchType.Tower, UnitDataBranchType.Magic })
			Engine.RegisterPrefab(unitsIcons + type, UnitIcon);
		// the maps' titles and start conditions the level window reads (Maps.getMapInfo), kept across scenes
		if (Object.FindObjectOfType(typeof(MapsConfig)) == null) MapsConfigScene.Build();
		// Both guards keep a second visit to the menu from making another MapsConfig or HeroMap.
		// Suggestions only runs while no HeroMap exists, so the kept one keeps its data.
		if (Object.FindObjectOfType(typeof(HeroMap)) == null) Suggestions();

		GameObject mainWindow = Child(menu, "MainWindow");
		GameObject actions = Child(menu, "MapActions");

		GameObject scroll = Child(menu, "MapScroll");
		UIDraggablePanel drag = scroll.AddComponent<UIDraggablePanel>();
		GameObject map = Child(scroll, "LevelMap");
		MenuPoints points = map.AddComponent<MenuPoints>();
		points.dragPanel = drag;
		// These start as empty arrays, not null. The points are wired to the map through each
		// ButtonLevelWindow below instead.
		points.levels = new int[0];
		points.objects = new GameObject[0];
		// Levels run from 1 through LevelsCount inclusive, and a count of 0 builds no points.
		for (int level = 1; level <= MapsConfigScene.LevelsCount; level++)
		{
			GameObject point = Child(map, "Point" + level);
			// Points sit 100 apart along x, so level 3 is at x = 300.
			point.transform.localPosition = new Vector3(100f * level, 0f, 0f);
			Child(point, "Back").AddComponent<UISlicedSprite>();
			Child(point, "Active").AddComponent<UISlicedSprite>();
			// No target object is given. The ButtonLevelWindow on this same object carries the
			// level id and the map.
			GameObject button = Button(point, "Button", null, "showWindow");
			button.AddComponent<UISprite>();
			ButtonLevelWindow levelWindow = button.AddComponent<ButtonLevelWindow>();
			levelWindow.levelId = level;
			levelWindow.menuPoints = points;
		}

		// The map button on the main window sends show to the actions object, and the map's back
		// button sends hide.
		Actions mapActions = actions.AddComponent<Actions>();
		mapActions.targetAll = scroll;
		mapActions.targetMainWindow = mainWindow;
		Button(mainWindow, "Map", actions, "show");
		Button(scroll, "Back", actions, "hide");
	}

	// HeroMap: after map 1 on easy the map suggests map 2 on normal
	static void Suggestions()
	{
		// This object sits at the scene root under the name HeroMap, which is the one the
		// FindObjectOfType guards look for.
		HeroMap heroMap = new GameObject("HeroMap").AddComponent<HeroMap>();
		HeroMapDep dep = new HeroMapDep();
		dep.fromMap = new HeroMapItem();
		dep.fromMap.mapId = 1;
		dep.fromMap.difficulty = HeroMap.Difficulty.Easy;
		dep.toMap = new HeroMapItem();
		dep.toMap.mapId = 2;
		dep.toMap.difficulty = HeroMap.Difficulty.Normal;
		heroMap.dependences = new HeroMapDep[] { dep };
		// Units start empty, and MenuHeroSales.Menu fills them later.
		heroMap.units = new HeroMapUnit[0];
	}

	// Windows.Type.LevelsChooser: the level window MenuPoints shows for a map point
	static GameObject LevelsChooserWindow()
	{
		GameObject root = new GameObject("LevelsChooser");
		Window window = root.AddComponent<Window>();
		window.background = Button(root, "Background", root, "OnBackgroundClick");
		GameObject content = Content(window);
		window.header = Label(content, "Header");
		window.text = Label(content, "Text");
		window.mainButton = Button(content, "startSingle", root, "OnButtonClick").transform;
		window.cancelButton = Button(content, "close", root, "OnButtonClick").transform;
		// This button is in none of the window's fields. It only reaches OnButtonClick with its
		// own name, startSingleBot.
		Button(content, "startSingleBot", root, "OnButtonClick");

		// the enemy army of the chosen difficulty, refreshed by the difficulty chooser
		GameObject armyPanel = Child(content, "ArmyPanel");
		GameObject army = Child(armyPanel, "Army");
		LevelComputerUnits units = army.AddComponent<LevelComputerUnits>();
		units.table = army.AddComponent<UITable>();
		units.slider = armyPanel.transform;
		// When closed, the army panel sits 200 below its open place.
		units.closedVector = new Vector3(0f, -200f, 0f);
		units.openedVector = Vector3.zero;

		// the difficulty chooser: easy, normal, hard, nightmare; its arrows also raise the window's changeDifficulty
		GameObject difficulty = Child(content, "Difficulty");
		UISliderInner inner = difficulty.AddComponent<UISliderInner>();
		// There are four steps, one per difficulty. The chosen step is written to prefs under
		// LevelDifficulty, and the army object is told of each change.
		inner.steps = 4;
		inner.defaultStep = 1;
		inner.writeKey = "LevelDifficulty";
		inner.messageObject = army;
		inner.objectSlider = Child(difficulty, "Slider").transform;
		inner.objectSlider.gameObject.AddComponent<UISprite>();
		// The slider's travel runs from -150 to 150, 300 in all.
		inner.startValue = -150f;
		inner.maxValue = 150f;
		Arrow(Child(difficulty, "Prev"), difficulty, "prevStepManual", root);
		Arrow(Child(difficulty, "Next"), difficulty, "nextStepManual", root);
		return root;
	}

	static void Arrow(GameObject holder, GameObject inner, string step, GameObject window)
	{
		// Each arrow sends its step to the slider. A second message tells the window's
		// OnButtonClick that a button named changeDifficulty was pressed.
		Message(Button(holder, "changeDifficulty", inner, step), window, "OnButtonClick");
	}

	// Prefabs/UI/UnitsIcons/<type>: an army icon with its sprite
	static GameObject UnitIcon()
	{
		GameObject root = new GameObject("UnitIcon");
		Child(root, "Icon").AddComponent<UISprite>();
		return root;
	}
}
