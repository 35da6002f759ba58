using UnityEngine;
using System;

// The game's windows: createWindow loads the window of a type from Resources ("Prefabs/UI/Windows/" + type),
// hidden until its show(). A window whose prefab is not there is built in its plainest form: header and text
// labels, an icon and the buttons of its type. An argument that is a delegate is the window's OnEvent handler.
public static class Windows
{
	public enum Type
	{
		Achievement,
		Defeat,
		EarnedNuts,
		HeroFreeNuts,
		HeroMap,
		HeroSales,
		HeroSalesUnit,
		Language,
		LevelsChooser,
		MessageBox,
		MessageBoxTimed,
		MultiplayerMatching,
		SavedGames,
		Settings,
		Shop,
		ShopExp,
		UpgradesSpecialItem,
		UpgradesSpecialItems,
		UpgradesUnit,
		Waiting,
		WaitingCancel,
		Win,
	}

	public const string path = "Prefabs/UI/Windows/";

	/// <summary>
	/// build runs whenever the object has no Window, whether or not a prefab was loaded. Example:
	/// Type.Shop loads "Prefabs/UI/Windows/Shop". When several delegates are passed, the last
	/// becomes OnEvent; other arguments are ignored here.
	/// </summary>
	public static Window createWindow(Windows.Type type, params object[] args)
	{
		UnityEngine.Object prefab = Resources.Load(path + type);
		GameObject go = (prefab != null ? UnityEngine.Object.Instantiate(prefab) : new GameObject()) as GameObject;
		go.name = type.ToString();
		go.SetActive(true);
		Window window = go.GetComponent(typeof(Window)) as Window;
		if (window == null)
		{
			window = go.AddComponent(typeof(Window)) as Window;
			build(window, type);
		}
		foreach (object arg in args)
		{
			if (arg is Delegate) window.OnEvent = (Delegate)arg;
		}
		// The object is active but hidden until show().
		window.hideAll();
		return window;
	}

	private static void build(Window window, Windows.Type type)
	{
		window.background = addChild(window.transform, "Background");
		addButton(window.background.transform, window.gameObject, "OnBackgroundClick");
		Transform content = addChild(window.transform, "Content").transform;
		window.tweenObject = content;
		window.header = addChild(content, "Header").AddComponent(typeof(UILabel)) as UILabel;
		window.text = addChild(content, "Text").AddComponent(typeof(UILabel)) as UILabel;
		window.icon = addChild(content, "Icon").AddComponent(typeof(UISprite)) as UISprite;
		string[] buttons = getButtons(type);
		for (int i = 0; i < buttons.Length; i++)
		{
			GameObject button = addChild(content, buttons[i]);
			// the buy button of a unit window is sent to the unit shown (UpgradesPlatformUnit sets its target)
			addButton(button.transform, window.gameObject, buttons[i] == "buy" ? "BuyUnit" : "OnButtonClick");
			// For Win and Defeat the second button, "repeat", becomes cancelButton; for
			// LevelsChooser main is "startSingle" and cancel is "close".
			if (i == 0) window.mainButton = button.transform;
			if (i == 1) window.cancelButton = button.transform;
		}
	}

	// the events a window of the type raises (Window.OnButtonClick), the first being its main button
	private static string[] getButtons(Windows.Type type)
	{
		switch (type)
		{
			case Windows.Type.Win:
			case Windows.Type.Defeat:
				return new string[] { "menu", "repeat" };
			case Windows.Type.LevelsChooser:
				return new string[] { "startSingle", "close", "startSingleBot", "startMulti", "changeDifficulty" };
			case Windows.Type.SavedGames:
				return new string[] { "LoadGameSlot", "close", "StartNewGame" };
			case Windows.Type.UpgradesUnit:
				return new string[] { "buy", "close" };
			case Windows.Type.MessageBox:
			case Windows.Type.EarnedNuts:
			case Windows.Type.HeroFreeNuts:
			case Windows.Type.HeroMap:
			case Windows.Type.Language:
				return new string[] { "ok" };
			case Windows.Type.WaitingCancel:
				return new string[] { "cancel" };
			case Windows.Type.Achievement:
			case Windows.Type.MessageBoxTimed:
			case Windows.Type.Waiting:
				return new string[0];
		}
		// Every type not listed above, such as Shop or Settings, gets a single "close" button.
		return new string[] { "close" };
	}

	private static GameObject addChild(Transform parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		// The child sits at the parent's origin at scale 1, whatever the parent's transform.
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;
		return go;
	}

	private static void addButton(Transform button, GameObject target, string functionName)
	{
		UIButtonMessage message = button.gameObject.AddComponent(typeof(UIButtonMessage)) as UIButtonMessage;
		message.target = target;
		message.functionName = functionName;
	}
}
