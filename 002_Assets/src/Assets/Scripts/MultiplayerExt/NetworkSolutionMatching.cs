/*
 * Runs the multiplayer matching lobby screen. OnShow resets the match and starts a delayed search;
 * if no later search replaces it, the search asks the service for a bot and treats the bot as the
 * opponent. onPlayerConnected assigns slots and works out this player's progress. TopReceived
 * stores the opponent's stats, and correctLevelId then picks a map both sides have completed. Each
 * ready command sets a flag and starts checkPlayersReady, which fires the load event once a level
 * is found and both sides are ready. Static fields hold the match state that the static helpers
 * and the single registered instance share.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MEService;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public class NetworkSolutionMatching : NetworkSolution
{
	/// <summary>
	/// Set in OnShow. CommandReceived and PressOnReady go through it, so they act on the lobby that
	/// was shown most recently.
	/// </summary>
	public static NetworkSolutionMatching instance;
	public static uint experience = 0;
	public static uint groupId = 0;
	public static bool activityFindInProgress = false;
	public static int activityFindInProgressGroup = 0;
	/// <summary>
	/// Map ids in unlock order. maxLevelCompleted walks them from the start and stops at the first
	/// map that is not completed.
	/// </summary>
	public static int[] multiplayerMaps = new int[] {3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15};
	public static Color disabledColor = new Color (1, 1, 1, 0.5f);
	public static Color enabledColor = new Color (1, 1, 1, 1);
	public static Color invisibleColor = new Color (1, 1, 1, 0);
	public static string myPlayerId = string.Empty;
	public static string otherPlayerId = string.Empty;
	public static string[] allPlayers;
	/// <summary>
	/// 1 or 2 once an opponent connects, and 0 after disconnectFromMatch. correctLevelId uses it to
	/// break a tie between equal max levels.
	/// </summary>
	public static int playerSlot = 0;
	
	static int otherDefeatCount = 0;
	static int otherWinCount = 0;
	static int myMaxLevelId = 0;
	static int otherMaxLevelId = 0;
	static int otherPlayerLevel = 0;
	/// <summary>
	/// Drawn by maxLevelCompleted from the completed maps at the start of multiplayerMaps. It is
	/// sent to the opponent, who stores it as their otherRandomLevelId.
	/// </summary>
	static int myRandomLevelId = 0;
	static int otherRandomLevelId = 0;
	static string otherPlayerName = string.Empty;

	/// <summary>
	/// For a non-negative stored level the result is 0, 5 or 10: for example, 7 gives 5 and 23
	/// gives 10.
	/// </summary>
	public static int getPlayerLevel ()
	{
		int level = PlayerPrefsExt.GetInt ("PlayerLevel", 0);
		level -= level % 5; //lowering the level to avoid exclude the main group
		if (level >= 10)
		{
			level = 10;
		}
		return level;
	}

	public static uint getCurrentGroupKey()
	{
		return getGroupKey (groupId);
	}

	/// <summary>
	/// Adds the version times 1000, the group and the level bucket. For example, version 2, group 3
	/// and level 5 give 2008.
	/// </summary>
	public static uint getGroupKey(uint groupId)
	{
		return (uint) (Keys.appMultiplayerVersion * 1000 + groupId + getPlayerLevel ());
	}

	private  Texture2D currentPlayerImage;
	private  Texture2D otherPlayerImage;
	public UITexture currentPlayerTexture;
	public UITexture otherPlayerTexture;

	/// <summary>
	/// Set by CommandReceived and cleared by disconnectFromMatch. checkPlayersReady loads only when
	/// both flags are true.
	/// </summary>
	private  bool currentPlayerReady = false;
	private  bool otherPlayerReady = false;

	public GameObject otherSideLoader;
	public UITweener otherSideUIMainBlock;
	public UITweener otherSideUICostBlock;
	public UITweener otherSideUIAvatarBlock;

	public GameObject otherSideGO;
	public GameObject mySideGO;

	public UIWidget buttonReadyMy;
	public UIWidget buttonReadyOther;
	public UIWidget myWing;
	public UIWidget otherWing;
	public UIWidget myWingGray;
	public UIWidget otherWingGray;
	public UILabel mySide;
	public UILabel otherSide;
	public UILabel myTop;
	public UILabel otherTop;
	public UILabel myCost;
	public UILabel otherCost;
	public UILabel myName;
	public UILabel otherName;

	/// <summary>
	/// skirmishMode is cleared first, so disconnectFromMatch does not tear down a bot.
	/// disconnectFromMatch clears lobbyMode, so lobbyMode is set true again after it and before
	/// findMatch runs.
	/// </summary>
	public void OnShow ()
	{
		NetworkSolutionView.skirmishMode = false;
		
		if (sfx != null)
		{
			sfx.Play ();
		}
		
		NetworkSolutionReference.multiplayerMode = MultiplayerMode.GameCenter;
		// Removes tweeners left on the gray wings so that an old tween does not overwrite the
		// colour set below.
		UnityEngine.Object.DestroyImmediate (myWingGray.GetComponent<UITweener>());
		UnityEngine.Object.DestroyImmediate (otherWingGray.GetComponent<UITweener>());
		myWingGray.color = enabledColor;
		otherWingGray.color = enabledColor;
		
		experience = (uint)getPlayerLevel ();
		groupId = (uint)PlayerPrefsExt.GetInt ("Multiplayer.group", 0);

		// Gives this lobby view a fixed id with player -1 before registering it with
		// NetworkSolutionMain.
		NSView.viewId.id = -10001;
		NSView.viewId.player.id = -1;
		NSView.setup = true;
		
		NetworkSolutionMain.RegisterNetworkSolutionView (NSView);
		gameObject.name = this.GetType ().ToString ();
		instance = this;
		
		myPlayerId = MEService.Service.user.id.ToString ();
		allPlayers = new string[2];
		updateImage (currentPlayerTexture, currentPlayerImage);
		disconnectFromMatch ();

		NetworkSolutionView.lobbyMode = true;
		findMatch ();
		updatePropertiesLocal ();
		
		StartCoroutine (showAnimation ());

	}

	public  void receivedRemoteName (string name)
	{
		otherName.text = name;
	}

	public  void receivedRemoteImage (Texture2D image)
	{
		otherPlayerImage = image;
		updateImage (otherPlayerTexture, otherPlayerImage);
	}
	
	/// <summary>
	/// Creates a new material on every call. Passing null clears the picture.
	/// </summary>
	void updateImage (UITexture place, Texture2D image)
	{
		place.material = null;
		place.material = new Material (Shader.Find ("Unlit/Transparent Colored"));
		place.material.mainTexture = image;
	}

	public void OnHide ()
	{
		hideAnimation ();
		disconnectFromMatch ();
	}

	/// <summary>
	/// Resets the level, the ready flags and the ready buttons; the opponent's button becomes
	/// invisible. For a bot match it calls onPlayerDisconnected. Because lobbyMode was cleared just
	/// before that call, onPlayerDisconnected does not call back into this method or restart the
	/// search.
	/// </summary>
	void disconnectFromMatch ()
	{
		PlayerPrefsExt.SetInt ("Level", 0);
		NetworkSolutionView.lobbyMode = false;
		levelFound = false;
		buttonReadyMy.color = disabledColor;
		buttonReadyOther.color = invisibleColor;
		otherPlayerId = string.Empty;
		playerSlot = 0;
		currentPlayerReady = false;
		otherPlayerReady = false;

		if (NetworkSolutionView.skirmishMode)
		{
			onPlayerDisconnected("Bot");
		}

		otherPlayerImage = null;
		updateImage (otherPlayerTexture, otherPlayerImage);

		EtceteraExt.HideIndicator ();
	}

	void findMatch ()
	{
		EtceteraExt.ShowIndicator ();
		StartCoroutine (waitSkirmish ());

	}

	int waitSkirmishIteration = 0;
	bool levelFound = false;

	/// <summary>
	/// Each run increments waitSkirmishIteration and keeps its own number. After waiting 3 to 8
	/// seconds, it calls OnSkirmish only if no later run has started, so repeated findMatch calls
	/// leave only the newest timer active.
	/// </summary>
	IEnumerator waitSkirmish ()
	{
		// A bot match is already running, so no new timer starts.
		if (NetworkSolutionView.skirmishMode)
		{
			yield break;
		}

		waitSkirmishIteration++;
		int iteration = waitSkirmishIteration;

		yield return new WaitForSeconds (3f + Random.Range (0f, 5f));

		if (iteration != waitSkirmishIteration)
		{
			yield break;
		}
		OnSkirmish ();
	}

	public void OnEnable ()
	{
		Binding.OnInternetStateChanged += onInternetStateChanged;

	}

	/// <summary>
	/// Clearing lobbyMode here also ends any checkPlayersReady loop that is still waiting.
	/// </summary>
	public void OnDisable ()
	{
		Binding.OnInternetStateChanged -= onInternetStateChanged;
		NetworkSolutionView.lobbyMode = false;
		levelFound = false;
		EtceteraExt.HideIndicator ();
	}

	/// <summary>
	/// Losing the connection hides the lobby. Regaining it runs the whole of OnShow again, which
	/// restarts the search.
	/// </summary>
	void onInternetStateChanged (InternetState state)
	{
		if (state == InternetState.Connected)
		{
			ShopMainBridge.HideNeedInternet ();
			OnShow ();
		}
		else
		{
			ShopMainBridge.ShowNeedInternet ();
			OnHide ();
		}
	}
	
	[RPC]
	public void TopReceived (string username, int defeatCount, int winCount, int maxLevelId, int otherRandomLevelId, int otherPlayerLevel)
	{
		otherDefeatCount = defeatCount;
		otherWinCount = winCount;
		otherMaxLevelId = maxLevelId;
		NetworkSolutionMatching.otherRandomLevelId = otherRandomLevelId;
		NetworkSolutionMatching.otherPlayerLevel = otherPlayerLevel;
		otherPlayerName = username;
		updatePropertiesTop ();
		correctLevelId ();
	}
	
	/// <summary>
	/// Works only when both max levels are above zero. The side with the lower max level supplies
	/// the map, so the map lies in both players' completed ranges. For example, with my max 5 and
	/// the other's max 7, myRandomLevelId is used. On a tie, slot 1 uses its own pick and slot 2
	/// uses the other's, so both clients settle on the same id.
	/// </summary>
	public  void correctLevelId ()
	{
		if (otherMaxLevelId > 0 && myMaxLevelId > 0)
		{
			int levelId = 0;
			if (otherMaxLevelId == myMaxLevelId)
			{
				levelId = (playerSlot == 1) ? myRandomLevelId : otherRandomLevelId;
			}
			else
			{
				levelId = otherMaxLevelId > myMaxLevelId ? myRandomLevelId : otherRandomLevelId;			
			}
			
			MapsConfigExt.getAndPublishMap(levelId);
			// Copies the current MapHeader pref into the lobby's map title; it is read after
			// getAndPublishMap has run.
			PlayerPrefsExt.SetString ("Multiplayer.mapTitle", PlayerPrefsExt.GetString ("MapHeader", string.Empty));

			PlayerPrefsExt.SetInt ("Level", levelId);
			// Setting levelFound lets any waiting checkPlayersReady go on.
			levelFound = true;
		}
	}
	
	[RPC]
	public void CommandReceived (string cmd)
	{
		if (cmd == ("PlayerReady" + myPlayerId))
		{
			instance.buttonReadyMy.color = NetworkSolutionMatching.disabledColor;
			instance.currentPlayerReady = true;
		}
		if (cmd == ("PlayerReady" + otherPlayerId))
		{
			instance.buttonReadyOther.color = NetworkSolutionMatching.enabledColor;
			instance.otherPlayerReady = true;
		}

		StartCoroutine (instance.checkPlayersReady ());
	}

	/// <summary>
	/// Yields once per frame until a level is found or the lobby closes. It then loads only if both
	/// ready flags are set.
	/// </summary>
	public IEnumerator checkPlayersReady ()
	{
		while (!levelFound && NetworkSolutionView.lobbyMode)
		{
			yield return false;
		}

		if (levelFound && currentPlayerReady && otherPlayerReady)
		{
			levelFound = false; // the other waiting check of the same ready players loads nothing more
			GlobalEventsExt.OnNetworkSolutionLoadEvent ();
		}
	}

	/// <summary>
	/// Does nothing before an opponent connects or once this player is ready. In a bot match the
	/// command is handled locally; otherwise it goes out as an RPC to all targets.
	/// </summary>
	public void OnReady ()
	{
		if (currentPlayerReady)
		{
			return;
		}

		if (otherPlayerId != string.Empty)
		{
			NetworkSolutionMain.instance.waitingWin.showExt (1f);
			currentPlayerReady = !currentPlayerReady;
			string cmd = "PlayerReady" + myPlayerId;
			if (NetworkSolutionView.skirmishMode)
			{
				CommandReceived (cmd);
			}
			else
			{
				NSView.RPC ("CommandReceived", NSTargets.All, new object[] { cmd });
			}
		}
	}

	/// <summary>
	/// Counts the completed maps at the start of the list. For example, if 3, 4 and 5 are completed
	/// but 6 is not, it returns 5 and picks randomly among 3, 4 and 5. If none are completed, it
	/// returns 0 and Random.Range(0, 0) gives index 0.
	/// </summary>
	public static int maxLevelCompleted ()
	{
		int lastCompletedId = 0;
		int completedCount = 0;
		foreach (int i in multiplayerMaps)
		{
			if (!isLevelCompleted (i))
			{
				break;
			}
			lastCompletedId = i;
			completedCount++;
		}

		myRandomLevelId = multiplayerMaps [Random.Range (0, completedCount)];
		return lastCompletedId;
	}

	/// <summary>
	/// A map counts as completed only when its "Level&lt;id&gt;Completed" pref equals 1.
	/// </summary>
	public static bool isLevelCompleted (int levelId)
	{
		if (PlayerPrefsExt.GetInt ("Level" + levelId + "Completed", 0) == 1)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Sets the bot flag before the request, so waitSkirmish cannot start another search meanwhile.
	/// The request uses the raw player level, not the bucketed one.
	/// </summary>
	public void OnSkirmish ()
	{
		NetworkSolutionView.skirmishMode = true;
		Service.instance.getBot (onBotInfo, PlayerPrefsExt.GetInt ("PlayerLevel", 0));
	}
	
	/// <summary>
	/// On failure it clears the bot flag and restarts the timer. On success the bot becomes the
	/// opponent, with its name plus its id as the player id. TopReceived then gets my own max level
	/// and my random pick, so correctLevelId takes the tie branch.
	/// </summary>
	void onBotInfo (MEService.WWW.ResponseState state, Bot bot)
	{
		if (state != MEService.WWW.ResponseState.Success)
		{
			NetworkSolutionView.skirmishMode = false;
			findMatch ();
		}
		else
		{
			onPlayerConnected (bot.name, bot.name + bot.id);
			TopReceived(bot.name, (int)bot.defeats, (int)bot.wins, myMaxLevelId, myRandomLevelId, (int)bot.level);
			StartCoroutine (PressOnReady (bot));
		}
	}
	
	/// <summary>
	/// Acts for the bot. After 2 to 9 seconds, a bot below the player's level leaves 70% of the
	/// time. Otherwise it becomes ready, and it leaves if the player is still not ready after
	/// another 5 to 15 seconds. Setting lobbyMode before it leaves makes onPlayerDisconnected
	/// restart the search.
	/// </summary>
	IEnumerator PressOnReady (Bot bot)
	{
		yield return new WaitForSeconds (2f + Random.Range (0f, 7f));
		int level = PlayerPrefsExt.GetInt ("PlayerLevel", 0);
		if ((int)bot.level < level && Random.Range (0f, 1f) < 0.7f)
		{
			NetworkSolutionView.skirmishMode = false;
			NetworkSolutionView.lobbyMode = true;
			onPlayerDisconnected (string.Empty);
			yield break;
		}

		CommandReceived ("PlayerReady" + otherPlayerId);
		yield return new WaitForSeconds (5f + Random.Range (0f, 10f));

		if (!instance.currentPlayerReady)
		{
			NetworkSolutionView.skirmishMode = false;
			NetworkSolutionView.lobbyMode = true;
			onPlayerDisconnected (string.Empty);
		}
	}

	void onPlayerConnected (string playerName, string playerId)
	{
		EtceteraExt.HideIndicator ();

		otherSideUICostBlock.Play (true);
		otherSideUIAvatarBlock.Play (true);

		foreach (UITweener uit in otherSideGO.GetComponentsInChildren<UITweener>())
		{
			uit.Play (true);
		}

		foreach (TweenScale t in otherSideLoader.GetComponentsInChildren<TweenScale>())
		{
			t.Play (false);
		}

		otherPlayerId = playerId;
		instance.buttonReadyMy.color = NetworkSolutionMatching.enabledColor;

		// Bot match: this player's side is random. Real match: the two ids are sorted, and the id
		// that sorts first takes slot 1.
		if (NetworkSolutionView.skirmishMode)
		{
			int pos = Random.Range (0, 2);
			if (pos == 1)
			{
				allPlayers [0] = myPlayerId;
				allPlayers[1] = otherPlayerId;
				playerSlot = 1;
			}
			else
			{
				allPlayers [1] = myPlayerId;
				allPlayers[0] = otherPlayerId;
				playerSlot = 2;
			}
		}
		else
		{
			allPlayers [0] = myPlayerId;
			allPlayers[1] = otherPlayerId;
			Array.Sort<string> (allPlayers);
			
			playerSlot = (allPlayers [0] == myPlayerId) ? 1 : 2;	
		}
				
		// Must run before TopReceived, so that correctLevelId sees myMaxLevelId and
		// myRandomLevelId; onBotInfo depends on this order.
		myMaxLevelId = maxLevelCompleted ();
		if (NetworkSolutionView.skirmishMode)
		{
			receivedRemoteImage (null);
			receivedRemoteName (playerName);
			updateProperties (NetworkSolution.isServer ());
		}
		else
		{
			updateProperties (NetworkSolution.isServer ());
			StartCoroutine (sendInfo ());	
		}

	}
	
	IEnumerator sendInfo ()
	{
		yield return new WaitForSeconds (2f);
		// Sends the arguments in the order TopReceived's parameters expect.
		NSView.RPC ("TopReceived", NSTargets.Others, Service.user.username, PlayerPrefsExt.GetInt ("Multiplayer.defeat", 0),
			PlayerPrefsExt.GetInt ("Multiplayer.win", 0), myMaxLevelId, myRandomLevelId, PlayerPrefsExt.GetInt ("PlayerLevel", 0));
	}

	void updatePropertiesTop ()
	{
		otherName.text = otherPlayerName;
		// "##", "%%" and "@@" take the defeats, the wins and the level.
		otherTop.text = Localization.instance.Get ("Multiplayer.matching.top")
			.Replace ("##", otherDefeatCount.ToString ())
			.Replace ("%%", otherWinCount.ToString ())
			.Replace ("@@", otherPlayerLevel.ToString ());
	}
	
	/// <summary>
	/// Clears the chosen level and shows the waiting title, fills in this player's own labels and
	/// fades both gray wings in until sides are assigned.
	/// </summary>
	void updatePropertiesLocal ()
	{
		PlayerPrefsExt.SetInt ("Level", 0);
		PlayerPrefsExt.SetString ("Multiplayer.mapTitle", Localization.instance.Get ("Multiplayer.waiting"));
		PlayerPrefsExt.SetString ("CurrentLevel.reward.string", Localization.instance.Get ("LevelsChooser5")
			.Replace ("##", PlayerPrefsExt.GetInt ("Multiplayer.awardCost", 0).ToString ())
			.Replace ("%%", PlayerPrefsExt.GetInt ("Multiplayer.awardExp", 0).ToString ()));
		myCost.text = Localization.instance.Get ("Multiplayer.matching.cost")
			.Replace ("##", PlayerPrefsExt.GetInt ("Multiplayer.cost", 0).ToString ());
		myTop.text = Localization.instance.Get ("Multiplayer.matching.top")
			.Replace ("##", PlayerPrefsExt.GetInt ("Multiplayer.defeat", 0).ToString ())
			.Replace ("%%", PlayerPrefsExt.GetInt ("Multiplayer.win", 0).ToString ())
			.Replace ("@@", PlayerPrefsExt.GetInt ("PlayerLevel", 0).ToString ());
		myName.text = MEService.Service.user.username;
		mySide.text = string.Empty;
		
		showGrayWing (myWingGray);
		showGrayWing (otherWingGray);
	}

	/// <summary>
	/// Sets the wing sprites and the side labels, fades the gray wings out and fills in the
	/// opponent's cost label.
	/// </summary>
	void updateProperties (bool isRed)
	{
		if (isRed)
		{
			updateWing (isRed, true, myWing);
			updateWing (isRed, false, otherWing);
			
			mySide.text = Localization.instance.Get ("Multiplayer.matching.sideRed");
			otherSide.text = Localization.instance.Get ("Multiplayer.matching.sideBlue");
		}
		else
		{
			updateWing (isRed, false, myWing);
			updateWing (isRed, true, otherWing);
			
			otherSide.text = Localization.instance.Get ("Multiplayer.matching.sideRed");
			mySide.text = Localization.instance.Get ("Multiplayer.matching.sideBlue");
		}

		hideGrayWing (myWingGray);
		hideGrayWing (otherWingGray);

		otherCost.text = Localization.instance.Get ("Multiplayer.matching.cost")
			.Replace ("##", PlayerPrefsExt.GetInt ("Multiplayer.cost", 0).ToString ());
	}

	void hideGrayWing(UIWidget wid)
	{
		TweenColor.Begin (wid.gameObject, 0.5f, invisibleColor);
	}

	void showGrayWing(UIWidget wid)
	{
		TweenColor.Begin (wid.gameObject, 0.5f, enabledColor);
	}
	
	/// <summary>
	/// The sprite follows isRed. When isServer is false, the wing is also turned 180 degrees around
	/// the y axis.
	/// </summary>
	void updateWing (bool isServer, bool isRed, UIWidget wid)
	{
		(wid as UISprite).spriteName = isRed ? "RedWing" : "BlueWing";
		
		if (isServer)
		{
			wid.pivot = (isRed) ? UIWidget.Pivot.Right : UIWidget.Pivot.Left;
			wid.transform.localPosition = Vector3.zero;
			wid.transform.localEulerAngles = Vector3.zero;
		}
		else
		{
			wid.pivot = (isRed) ? UIWidget.Pivot.Right : UIWidget.Pivot.Left;
			wid.transform.localPosition = Vector3.zero;
			wid.transform.localEulerAngles = new Vector3 (0, 180, 0);

		}
	}

	IEnumerator showAnimation ()
	{
		// Waits one frame before starting the tweens.
		yield return false;

		foreach (UITweener uit in mySideGO.GetComponentsInChildren<UITweener>())
		{
			uit.Play (true);
		}

		showOtherSideLoader ();
	}

	void showOtherSideLoader ()
	{
		otherSideUIMainBlock.Play (true);
		otherSideUICostBlock.Play (false);
		otherSideUIAvatarBlock.Play (false);

		foreach (TweenScale t in otherSideLoader.GetComponentsInChildren<TweenScale>())
		{
			t.Play (true);
		}
		foreach (TweenRotation t in otherSideLoader.GetComponentsInChildren<TweenRotation>())
		{
			t.Play (true);
		}
	}

	void hideAnimation ()
	{
		foreach (UITweener uit in mySideGO.GetComponentsInChildren<UITweener>())
		{
			uit.Play (false, 0f);
		}

		foreach (UITweener uit in otherSideGO.GetComponentsInChildren<UITweener>())
		{
			uit.Play (false, 0f);
		}
	}
	
	/// <summary>
	/// Resets the opponent's side of the screen and the local labels. While the lobby is still on,
	/// it clears the match and starts a new search.
	/// </summary>
	void onPlayerDisconnected (string playerId)
	{
		Object.DestroyImmediate (myWingGray.GetComponent<UITweener>());
		Object.DestroyImmediate (otherWingGray.GetComponent<UITweener>());

		foreach (TweenColor tc in otherSideGO.GetComponentsInChildren<TweenColor>())
		{
			tc.Play (false, 0f);
		}
		
		foreach (TweenScale t in otherSideLoader.GetComponentsInChildren<TweenScale>())
		{
			t.Play (true, 0f);
		}
		
		updatePropertiesLocal ();

		otherSideUICostBlock.Play (false);
		otherSideUIAvatarBlock.Play (false);

		if (NetworkSolutionView.lobbyMode)
		{
		 	disconnectFromMatch ();
			findMatch ();
		}

	}
}
