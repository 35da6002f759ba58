// The hero's unit sale, as the menu scene and the window prefab hold it: HeroMap's recommended unit for a
// level never won (map 1 on easy: the crossbowman, unit 1-1) and the HeroSalesUnit window the level window's
// enemy army (LevelComputerUnits) shows for it: HeroSales on its root, the price, a buy and a close button.
using UnityEngine;
using static SceneBuild;

public static class MenuHeroSales
{
	public static readonly StorageUnit recommended = new StorageUnit(1, 1, UnitDataBranchType.Unit);

	// after MenuLevelMap.Build (HeroMap, kept across scenes, is made there)
	public static void Menu(GameObject menu)
	{
		// Registered before anything can ask Windows for a HeroSalesUnit window, because the
		// prefab is built by UnitSaleWindow rather than loaded.
		Engine.RegisterPrefab(Windows.path + Windows.Type.HeroSalesUnit, UnitSaleWindow);
		HeroMapUnit unit = new HeroMapUnit();
		unit.map = new HeroMapItem();
		unit.map.mapId = 1;
		unit.map.difficulty = HeroMap.Difficulty.Easy;
		// The entry holds the shared recommended instance itself. The next line replaces HeroMap's
		// whole units array, dropping the empty one Suggestions set. It needs a HeroMap in the
		// scene, or the cast gives null and the assignment throws.
		unit.unit = recommended;
		(Object.FindObjectOfType(typeof(HeroMap)) as HeroMap).units = new HeroMapUnit[] { unit };
	}

	// Windows.Type.HeroSalesUnit: the unit's old price (costOld), buy (HeroSales.buyItem) and close
	static GameObject UnitSaleWindow()
	{
		Window window = NewWindow("HeroSalesUnit", out GameObject content);
		GameObject root = window.gameObject;
		window.header = Label(content, "Header");
		window.text = Label(content, "Text");
		HeroSales sales = root.AddComponent<HeroSales>();
		sales.unit = true;
		sales.window = window;
		sales.icon = Child(content, "Icon").AddComponent<UISprite>();
		sales.costOld = Label(content, "CostOld");
		sales.costNew = Label(content, "CostNew");
		// Buy sends buyItem to the root's HeroSales, while close goes through Window.OnButtonClick
		// on the same root.
		window.mainButton = Button(content, "buy", root, "buyItem").transform;
		window.cancelButton = Button(content, "close", root, "OnButtonClick").transform;
		return root;
	}
}
