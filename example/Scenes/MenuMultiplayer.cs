// Multiplayer in the menu, built in code as the menu scene and the window prefab hold it:
// the multiplayer slider (UIMultiplayerSlider) opened by its toggle button, with one entry-fee button per match group
// (UIMultiplayerButton + ButtonLevelWindow, which sends showMultiplayerWindow to the level map's MenuPoints), and the
// MultiplayerMatching window prefab (the lobby) that MenuPoints creates, with NetworkSolutionMatching and
// NetworkSolutionVoice on its content and the labels, wings, ready and voice buttons they are given.
using UnityEngine;
using static SceneBuild;

public static class MenuMultiplayer
{
	// per match group: entry fee (gold), prize gold, prize gems (experience): the buttons' inspector values
	public static readonly int[][] groups = { new int[] { 0, 50, 5 }, new int[] { 100, 250, 20 }, new int[] { 500, 1200, 60 } };

	public static void Register()
	{
		// The lobby is registered under Windows.path like the other windows, so MenuPoints can
		// create it by type.
		Engine.RegisterPrefab(Windows.path + Windows.Type.MultiplayerMatching, MatchingWindow);
	}

	// In the first scene, on MainLoader's object: NetworkSolutionMain's waiting window (shown a second when the
	// player is ready in the lobby).
	public static void MainScene(GameObject main)
	{
		GameObject waiting = Child(main, "WaitingWindow");
		Window window = waiting.AddComponent<Window>();
		GameObject content = Content(window);
		window.text = Label(content, "Text");
		// The content starts hidden, so the waiting window is closed at load. The next line needs
		// a NetworkSolutionMain already on main, or the cast gives null and the assignment throws.
		content.SetActive(false);
		(main.GetComponent(typeof(NetworkSolutionMain)) as NetworkSolutionMain).waitingWin = window;
	}

	// In the menu scene, after the level map (MenuLevelMap): the slider, talking to the map's MenuPoints.
	public static void Menu(GameObject menu)
	{
		// If no MenuPoints is in the scene, this passes null. Build accepts that, but the slider
		// then has no hero controller and the group buttons have no map to open.
		Build(menu, UnityEngine.Object.FindObjectOfType(typeof(MenuPoints)) as MenuPoints);
	}

	// The slider, its toggle button and the message shown while level 5 is not completed; menuPoints is the
	// level map (the slider tells it OnToggleDo(shown); the group buttons open its multiplayer window).
	public static GameObject Build(GameObject menu, MenuPoints menuPoints)
	{
		GameObject root = Child(menu, "Multiplayer");
		UIMultiplayerSlider slider = root.AddComponent<UIMultiplayerSlider>();
		slider.heroControllerGO = menuPoints != null ? menuPoints.gameObject : null;
		slider.tweenObject = Child(root, "Panel").transform;
		slider.from = Vector3.zero;
		// When shown, the panel moves 300 up from its closed place at zero.
		slider.to = new Vector3(0f, 300f, 0f);
		slider.playersLabel = Label(slider.tweenObject.gameObject, "Players");

		GameObject message = Child(root, "FifthLevelMessage");
		Window messageWindow = message.AddComponent<Window>();
		GameObject messageContent = Content(messageWindow);
		messageWindow.text = Label(messageContent, "Text");
		GameObject ok = Button(messageContent, "ok", message, "OnButtonClick");
		messageWindow.mainButton = ok.transform;
		// The message stays hidden until the slider shows it.
		messageContent.SetActive(false);
		slider.fifthLevelMessage = messageWindow;

		// The toggle sends OnToggleDo to the root, where the slider sits.
		Button(root, "Toggle", root, "OnToggleDo");

		// There is one button per row of groups, so groupsButtons and groups always have the same
		// length.
		slider.groupsButtons = new UIMultiplayerButton[groups.Length];
		for (int i = 0; i < groups.Length; i++)
		{
			// No target is given here either. The ButtonLevelWindow added below on the same object
			// forwards to the map's MenuPoints.
			GameObject go = Button(slider.tweenObject.gameObject, "Group" + (i + 1), null, "OnShowMultiplayerWindowDo");
			UIMultiplayerButton button = go.AddComponent<UIMultiplayerButton>();
			button.icon = Child(go, "Icon").AddComponent<UISprite>();
			button.label = Label(go, "Label");
			// The columns are fee, prize gold and prize gems, so group 2 costs 100 gold and awards
			// 250 gold and 20.
			button.costGold = groups[i][0];
			button.awardGold = groups[i][1];
			button.awardExp = groups[i][2];
			// Group ids are 1-based, matching the object names Group1 to Group3.
			button.groupId = i + 1;
			go.AddComponent<ParticleSystem>();
			ButtonLevelWindow levelWindow = go.AddComponent<ButtonLevelWindow>();
			levelWindow.menuPoints = menuPoints;
			slider.groupsButtons[i] = button;
		}
		return root;
	}

	// Windows.Type.MultiplayerMatching: the lobby
	static GameObject MatchingWindow()
	{
		GameObject root = new GameObject("MultiplayerMatching");
		Window window = root.AddComponent<Window>();
		window.background = Button(root, "Background", root, "OnBackgroundClick");
		// the lobby's scripts sit on the content, enabled while the window is shown
		GameObject content = Content(window);
		NetworkSolutionView view = content.AddComponent<NetworkSolutionView>();
		view.viewId = new NetworkSolutionViewID(0, new NetworkSolutionPlayer(-1));
		// Matching and voice share the content object with the view, and the Ready, Microphone and
		// Voice buttons below send their messages to it.
		NetworkSolutionMatching matching = content.AddComponent<NetworkSolutionMatching>();
		NetworkSolutionVoice voice = content.AddComponent<NetworkSolutionVoice>();
		window.cancelButton = Button(content, "close", root, "OnButtonClick").transform;

		GameObject mySide = Child(content, "MySide");
		Tween<TweenScale>(mySide);
		matching.mySideGO = mySide;
		matching.myName = Label(mySide, "Name");
		matching.myTop = Label(mySide, "Top");
		matching.myCost = Label(mySide, "Cost");
		matching.mySide = Label(mySide, "Side");
		matching.myWing = Child(mySide, "Wing").AddComponent<UISprite>();
		matching.myWingGray = Child(mySide, "WingGray").AddComponent<UISprite>();
		Tween<TweenColor>(matching.myWingGray.gameObject);
		matching.currentPlayerTexture = Child(mySide, "Avatar").AddComponent<UITexture>();

		GameObject otherSide = Child(content, "OtherSide");
		matching.otherSideGO = otherSide;
		matching.otherName = Label(otherSide, "Name");
		matching.otherTop = Label(otherSide, "Top");
		matching.otherCost = Label(otherSide, "Cost");
		matching.otherSide = Label(otherSide, "Side");
		matching.otherWing = Child(otherSide, "Wing").AddComponent<UISprite>();
		matching.otherWingGray = Child(otherSide, "WingGray").AddComponent<UISprite>();
		Tween<TweenColor>(matching.otherWingGray.gameObject);
		matching.otherPlayerTexture = Child(otherSide, "Avatar").AddComponent<UITexture>();
		matching.otherSideUIMainBlock = Tween<TweenScale>(Child(otherSide, "MainBlock"));
		matching.otherSideUICostBlock = Tween<TweenScale>(Child(otherSide, "CostBlock"));
		matching.otherSideUIAvatarBlock = Tween<TweenScale>(Child(otherSide, "AvatarBlock"));

		GameObject loader = Child(content, "OtherSideLoader");
		Tween<TweenScale>(loader);
		Tween<TweenRotation>(Child(loader, "Spinner"));
		matching.otherSideLoader = loader;

		// Only the player's own ready mark is a button. The other player's mark is a plain sprite.
		matching.buttonReadyMy = Button(content, "Ready", content, "OnReady").AddComponent<UISprite>();
		matching.buttonReadyOther = Child(content, "OtherReady").AddComponent<UISprite>();

		voice.win = window;
		voice.buttonMicrophone = Button(content, "Microphone", content, "ToggleMicrophone").AddComponent<UISprite>();
		voice.buttonMicrophoneHighlight = Child(voice.buttonMicrophone.gameObject, "Highlight").AddComponent<UIFilledSprite>();
		voice.buttonVoiceChat = Button(content, "Voice", content, "ToggleVoice").AddComponent<UISprite>();
		voice.buttonVoiceChatHighlight = Child(voice.buttonVoiceChat.gameObject, "Highlight").AddComponent<UIFilledSprite>();
		return root;
	}

	// a tween of the prefab, still until the scripts play it
	static T Tween<T>(GameObject go) where T : UITweener
	{
		T tween = go.AddComponent<T>();
		// The tween is disabled so it does not play on its own when the window appears.
		tween.enabled = false;
		return tween;
	}
}
