/*
 * Drives the game's startup and keeps local saved progress in sync with the MEService user record.
 * Start loads the "config" scene and calls MEService.Service.Init. The OnServiceInited event
 * either uploads local per-slot values first or goes straight to OnRegisterCompleted, whose first
 * call triggers afterInit and the loading chain: intro scene, language choice, slot registration,
 * resources setup, then the menu. The static `started` flag and `_mainLoader` instance are shared
 * with the static entry points. The same object also handles TapjoyPlugin point rewards, ping
 * measurement over RPC, the Android quit dialog and per-frame play-time counters.
 */
using System;

using UnityEngine;
using UnityScript.Lang;


[Serializable]
public class MainLoader : NS{

	/// <summary>
	/// Set false in Start and restartGame. Set true once loading begins, so later
	/// OnRegisterCompleted calls do not restart the loading chain.
	/// </summary>
	[NonSerialized]
	public static bool started;

	/// <summary>
	/// Assigned in Start. Every static method here calls through it, so they work only after Start
	/// has run.
	/// </summary>
	[NonSerialized]
	private static MainLoader _mainLoader;

	/// <summary>
	/// Points read by the last GetTapPoints and then spent in full. Kept until the reward window is
	/// closed, then cleared in earnNuts.
	/// </summary>
	private int savedTJValue;

	/// <summary>
	/// Half of the last measured round trip, in seconds. It stays 0 until the first reply arrives.
	/// </summary>
	private float ping;
	/// <summary>
	/// Time.time at the moment the last timing RPC was sent; onPlayerTimeRPCBack measures against
	/// it.
	/// </summary>
	private float localTime;

	/// <summary>
	/// Timed message box created in Start and kept across scene loads. Update shows it when a
	/// tutorial lock is requested.
	/// </summary>
	private Window tutorialLock;
	public GameObject loaderBack;

	private bool gameCenterPassed;

	private Window iphone4warning;

	private int lastJailNutsValue;
	private int lastJailExpValue;

	/// <summary>
	/// Seconds accumulated toward the next minute and second ticks in Update. Each is reset to 0
	/// when its threshold is passed.
	/// </summary>
	private float currentMinute;
	private float currentSecond;
	/// <summary>
	/// Tick thresholds in seconds, set to 60 and 1 by the constructor.
	/// </summary>
	private float minute;
	private float second;

    public MainLoader() {
        minute = 60f;
        second = 1f;
    }

	/// <summary>
	/// Each subscription is paired with a matching removal in OnDisable, so re-enabling does not
	/// attach the handlers twice.
	/// </summary>
	public override void OnEnable () {
		EtceteraAndroidManager.alertButtonClickedEvent += alertButtonClickedEvent;
		EtceteraAndroidManager.alertCancelledEvent += alertCancelledEvent;

		TapjoyPlugin.connectCallSucceeded += tapjoyConnectSuccess;
		TapjoyPlugin.getTapPointsSucceeded += getTapPointsSucceeded;
		TapjoyPlugin.spendTapPointsSucceeded += spendTapPointsSucceeded;

		TapjoyPlugin.tapPointsEarned += tapPointsEarned;

		MEService.Binding.OnRegisterCompleted += OnRegisterCompleted;
		MEService.Binding.OnServiceInited += OnServiceInited;
	}

	public override void OnDisable () {
		EtceteraAndroidManager.alertButtonClickedEvent -= alertButtonClickedEvent;
		EtceteraAndroidManager.alertCancelledEvent -= alertCancelledEvent;

		TapjoyPlugin.connectCallSucceeded -= tapjoyConnectSuccess;
		TapjoyPlugin.getTapPointsSucceeded -= getTapPointsSucceeded;
		TapjoyPlugin.spendTapPointsSucceeded -= spendTapPointsSucceeded;

		TapjoyPlugin.tapPointsEarned -= tapPointsEarned;

		MEService.Binding.OnRegisterCompleted -= OnRegisterCompleted;
		MEService.Binding.OnServiceInited -= OnServiceInited;
	}

	/// <summary>
	/// Success and FromCache both count as usable data. On an in-game call, only resources are
	/// refreshed, and the return also skips the started check at the end.
	/// </summary>
	void OnRegisterCompleted (MEService.WWW.ResponseState state, MEService.User user) {
		if (state == MEService.WWW.ResponseState.Success || state == MEService.WWW.ResponseState.FromCache) {
			Trebuchet.onRegisterUser(state, user);
            updateUserResources();
            if(App.inGame) return;
			updateUserLevelsProgress();
            Skills.onRegisterUser(state, user);
            UpgradesPlatformUnit.onRegisterUser(state, user);
            // SlotsCount is written to plain PlayerPrefs, the same store languageChoosed reads.
            if(user.dataSent) {
                PlayerPrefs.SetInt("SlotsCount", MEService.Service.user.slots.count);
            }
		}
		// On the first service response this starts afterInit. continueLoadingAfterRegister sets
		// started before calling here, so its call does not start the chain a second time.
		if (!started) afterInit();
	}

	/// <summary>
	/// Copies completion and three win counters for levels 1 to 35 from the server properties into
	/// local prefs. A completed level 1, 2 or 3 clears the NewGame flag.
	/// </summary>
	private void updateUserLevelsProgress () {
		var level = 0;
		for (var i = 0; i < 35; i++) {
			level = i + 1;
			PlayerPrefsExt.SetInt("Level" + level + "Completed", (int)MEService.Service.user.properties.getValue("Level" + level + "Completed"), PlayerPrefsExt.SetType.Sound);
			PlayerPrefsExt.SetInt("Level" + level + "Wins0", (int)MEService.Service.user.properties.getValue("Level" + level + "Wins0"), PlayerPrefsExt.SetType.Sound);
			PlayerPrefsExt.SetInt("Level" + level + "Wins1", (int)MEService.Service.user.properties.getValue("Level" + level + "Wins1"), PlayerPrefsExt.SetType.Sound);
			PlayerPrefsExt.SetInt("Level" + level + "Wins2", (int)MEService.Service.user.properties.getValue("Level" + level + "Wins2"), PlayerPrefsExt.SetType.Sound);
		}
		if (PlayerPrefsExt.GetInt("Level1Completed", 0) == 1 || PlayerPrefsExt.GetInt("Level2Completed", 0) == 1 || PlayerPrefsExt.GetInt("Level3Completed", 0) == 1) {
			PlayerPrefsExt.SetInt("NewGame", 0);
		}
		MenuPoints.updatePoints();
		GlobalEvents.OnSetKey();
	}

    /// <summary>
    /// Runs only when the server user's slot matches the locally selected slot. Otherwise data from
    /// another slot would overwrite this slot's gold, gems and level points.
    /// </summary>
    public static void updateUserResources () {
        if(MEService.Service.user.slotId == PlayerPrefsExt.GetInt("SaveLoad.currentSlot", 0, PlayerPrefsExt.SlotType.Player)) {
            PlayerPrefsExt.SetInt("PlayerLevelPoints", (int)MEService.Service.user.properties.getValue("PlayerLevelPoints"), PlayerPrefsExt.SetType.Sound);
			PlayerInfo.resources.gold = (int)MEService.Service.user.properties.getValue("ResourcesGold");
			PlayerInfo.resources.gems = (int)MEService.Service.user.properties.getValue("ResourcesGems");
			PlayerInfo.resources.update();
	        PlayerPrefsExt.SetInt("ResourcesGold", PlayerInfo.resources.gold);
			PlayerPrefsExt.SetInt("ResourcesGems", PlayerInfo.resources.gems);
			PlayerInfo.checkLevel();
        }
    }

	/// <summary>
	/// When the server has no data for this user yet, local progress is uploaded as initial values
	/// for every slot before the first registration. In all other cases the response goes straight
	/// to OnRegisterCompleted.
	/// </summary>
	private void OnServiceInited (MEService.WWW.ResponseState state, MEService.User user) {
		if (!user.dataSent && state == MEService.WWW.ResponseState.Success) {
			// The selected slot is remembered here because the loop below changes it, and it is
			// put back after the loop.
			var currentSlot = PlayerPrefsExt.GetInt("SaveLoad.currentSlot", 0, PlayerPrefsExt.SlotType.Player);
			var slots = PlayerPrefsExt.GetInt("SlotsCount", 0, PlayerPrefsExt.SlotType.Player);
			// A stored count of 0 still uploads slot 0, so a player without saved slots keeps
			// their progress.
			if(slots == 0) {
				slots = 1;
			}
			for(var slot = 0; slot < slots; slot++) {
				// The current-slot pref is pointed at each slot in turn, and the reads that follow
				// are made while it points there.
				PlayerPrefsExt.SetInt("SaveLoad.currentSlot", slot, PlayerPrefsExt.SetType.Player, PlayerPrefsExt.SlotType.Sound);
	            MEService.Service.SetInitValue("ResourcesGold", (uint)slot, PlayerPrefsExt.GetInt("ResourcesGold", 0));
	            MEService.Service.SetInitValue("ResourcesGems", (uint)slot, PlayerPrefsExt.GetInt("ResourcesGems", 0));
	            MEService.Service.SetInitValue("PlayerLevel", (uint)slot, PlayerPrefsExt.GetInt("PlayerLevel", 0));
	            MEService.Service.SetInitValue("PlayerLevelPoints", (uint)slot, PlayerPrefsExt.GetInt("PlayerLevelPoints", 0));

	            Skills.onInitUser(slot);
	            Trebuchet.onInitUser(slot);
	            
	            var level = 0;
				for (var i = 0; i < 35; i++) {
					level = i + 1;
					// Only completed levels are sent, and their win counters only when nonzero.
					// For example, a completed level 4 with Wins0=2 and Wins1=0 sends
					// Level4Completed and Level4Wins0 only.
					if (PlayerPrefsExt.GetInt("Level" + level + "Completed", 0) == 1) {
						MEService.Service.SetInitValue("Level" + level + "Completed", (uint)slot, PlayerPrefsExt.GetInt("Level" + level + "Completed", 0));
						if(PlayerPrefsExt.GetInt("Level" + level + "Wins0", 0) != 0) {
							 MEService.Service.SetInitValue("Level" + level + "Wins0", (uint)slot, PlayerPrefsExt.GetInt("Level" + level + "Wins0", 0));
						}
						if(PlayerPrefsExt.GetInt("Level" + level + "Wins1", 0) != 0) {
							 MEService.Service.SetInitValue("Level" + level + "Wins1", (uint)slot, PlayerPrefsExt.GetInt("Level" + level + "Wins1", 0));
						}
						if(PlayerPrefsExt.GetInt("Level" + level + "Wins2", 0) != 0) {
							 MEService.Service.SetInitValue("Level" + level + "Wins2", (uint)slot, PlayerPrefsExt.GetInt("Level" + level + "Wins2", 0));
						}
					}
				}
				// unitDataConfig is set only if LoadConfigYield found the UnitsList object.
				// Without it, no unlock keys are sent.
				if (GlobalUnitList.unitDataConfig != null) {
					var unlockedKeys = GlobalUnitList.unitDataConfig.getAllUnlockedKeys();
					for (var i = 0; i < unlockedKeys.Length; i++) {
						MEService.Service.SetInitValue(unlockedKeys[i], (uint)slot, 1);
					}
				}
			}
			PlayerPrefsExt.SetInt("SaveLoad.currentSlot", currentSlot, PlayerPrefsExt.SetType.Player, PlayerPrefsExt.SlotType.Sound);
			// The upload's response is handled by OnRegisterCompleted, just as in the else branch.
			MEService.Service.SendInit(OnRegisterCompleted);
		}else{
			OnRegisterCompleted(state, user);
		}
	}
	
	/// <summary>
	/// The points argument is ignored and the stored savedTJValue is used instead. A zero value
	/// shows no window and grants nothing.
	/// </summary>
	public override void spendTapPointsSucceeded (int points) {
		if(savedTJValue != 0) {
			
			var win = Windows.createWindow(Windows.Type.EarnedNuts, new UnityScript.Lang.Array());
			win.lockBackground();
			win.setBackgroundInactive();
			
			// "##" in the localized templates is replaced by the point count.
			win.setHeader(Localization.instance.Get("Win24").Replace("##", savedTJValue.ToString()));
			win.setText(Localization.instance.Get("HeroFreeNuts5.1").Replace("##", savedTJValue.ToString()));
			// The reward is granted only when the window hides, through earnNuts.
			win.OnHide = earnNuts;
	
			win.show();
			
		}	
	}
	
	/// <summary>
	/// Adds the points as gold both locally and on the server property. It then re-registers so
	/// that updateUserResources reloads the server totals, and clears savedTJValue so the same
	/// points cannot be granted twice.
	/// </summary>
	private void earnNuts () {
		var playerResources = new PlayerResources();
		playerResources.defaultGold = savedTJValue;
		PlayerInfo.addResources(playerResources);
		MEService.Service.user.properties.addValue("ResourcesGold", savedTJValue);
		MEService.Service.RegisterUser((state, user) => updateUserResources());
		savedTJValue = 0;
	}
	
	/// <summary>
	/// Both the earned event and a successful connect re-read the balance. getTapPointsSucceeded
	/// then spends all of it.
	/// </summary>
	public override void tapPointsEarned (int points) {
		TapjoyPlugin.GetTapPoints();
	}
	
	public override void tapjoyConnectSuccess () {
		TapjoyPlugin.GetTapPoints();
	}
	
	public override void getTapPointsSucceeded (int points) {
		savedTJValue = points;
		TapjoyPlugin.SpendTapPoints(savedTJValue);
	}

	/// <summary>
	/// In online non-skirmish mode, readiness goes to the server and the repeating ping exchange
	/// starts. In every other mode the level starts locally without RPCs.
	/// </summary>
	public static void sendStatus (int playerId, SendStatus status) {
		if(NetworkSolutionView.onlineMode && !NetworkSolutionView.skirmishMode) {
			_mainLoader.sendStatusMain(playerId);
			_mainLoader.sendStatusTime();
		}else{
			_mainLoader.StartCoroutine(_mainLoader.OnPlayersReady());
		}
	}

	/// <summary>
	/// Starts one ping round trip. The sent time is only echoed back by the other side; the reply
	/// is measured against localTime.
	/// </summary>
	public override void sendStatusTime () {
		localTime = Time.time;
		NSView.RPC(this, new Action<float>(onPlayerTimeRPC).Method, NSTargets.Others, new object[]{Time.time});
	}

	[RPC]
	public override void onPlayerTimeRPC (float time) {
		// Echoes the received time back to the other side, which computes the round trip when
		// onPlayerTimeRPCBack runs there.
		NSView.RPC(this, new Func<float, System.Collections.IEnumerator>(onPlayerTimeRPCBack).Method, NSTargets.Others, new object[]{time});
	}

	[RPC]
	public override System.Collections.IEnumerator onPlayerTimeRPCBack (float time) {
		// Half the round trip is used as the one-way delay. For example, sent at 10.0 and answered
		// at 10.3 gives 0.15.
		ping = (Time.time - localTime)/2;
		NetworkSolutionMain.ping = ping;
		// While online mode stays on, another measurement is started 10 seconds later, so ping
		// keeps refreshing.
		if(NetworkSolutionView.onlineMode) {
			yield return new WaitForSeconds(10);
			sendStatusTime();
		}
	}

	public override void sendStatusMain (int playerId) {
		NSView.RPC(this, new Action<int>(onPlayerReadyRPC).Method, NSTargets.Server, new object[]{playerId});
	}

	[RPC]
	public override void onPlayerReadyRPC (int playerId) {
		// Reports the readiness with the most recent ping value, which is 0 if no reply has come
		// back yet.
		PlayerReady(playerId, ping);
	}

	/// <summary>
	/// Local path: fires the level-start event for the stored LastLevel and hides the loader two
	/// seconds later.
	/// </summary>
	public override System.Collections.IEnumerator OnPlayersReady () {
		GlobalEvents.OnLevelStart(PlayerPrefsExt.GetInt("LastLevel", 0));
		yield return new WaitForSeconds(2);
		Loader.hideLevelLoader();
	}

	public static void reset () {
		NetworkSolutionView.onlineMode = false;
		Reset();
	}
	
	/// <summary>
	/// The clicked label is compared with the localized "yes" text shown by Quit, so both must come
	/// from the same current language.
	/// </summary>
	private void alertButtonClickedEvent (string button) {
		if(button == Localization.instance.Get("Quit.message.yes")) {
			Application.Quit();
		} else if(button == Localization.instance.Get("Quit.message.no")) {
		}
	}
	
	private void alertCancelledEvent () {
	}
	
	public static void Quit () {
		EtceteraAndroid.showAlert(Localization.instance.Get("Quit.message.title"),
		Localization.instance.Get("Quit.message.text"),
		Localization.instance.Get("Quit.message.yes"),
		Localization.instance.Get("Quit.message.no"));
	}

	public override void OnApplicationQuit () {
		Analytics.Stop();
	}
	
	/// <summary>
	/// This object and the tutorial window are kept across the "config" and "fww" scene loads that
	/// follow.
	/// </summary>
	public override void Start () {
		DontDestroyOnLoad(this.gameObject);
		tutorialLock = Windows.createWindow(Windows.Type.MessageBoxTimed, new UnityScript.Lang.Array());
		DontDestroyOnLoad(tutorialLock.gameObject);
		Time.timeScale = 1f;
		_mainLoader = this;
		Application.targetFrameRate = 30;
		Application.runInBackground = true;
		started = false;
		LoadConfig();
	}

	private void LoadConfig() {
		this.StartCoroutine(LoadConfigYield());
	}

    /// <summary>
    /// After the async load completes, two further frames are waited before the UnitsList object is
    /// looked up.
    /// </summary>
    private System.Collections.IEnumerator LoadConfigYield() {
		var async = Application.LoadLevelAsync("config");
		while (!async.isDone) yield return null;
        yield return null;
        yield return null;
		var go = GameObject.Find("/UnitsList");
		if (go != null) {
			GlobalUnitList.unitDataConfig = go.GetComponent("UnitDataMain") as UnitDataMain;
		}
		MEService.Service.Init();
        Analytics.Initialize(Keys.flurryKey);
		// Counts application launches. startLoading treats a count of 1 as the first launch.
		PlayerPrefs.SetInt("LoadCounterGlobal", PlayerPrefs.GetInt("LoadCounterGlobal", 0) + 1);
	}

	/// <summary>
	/// Callback for the rename save: takes the username returned by the server and clears the local
	/// "userName" pref.
	/// </summary>
	private static void ChangeName(MEService.WWW.ResponseState state, MEService.User user) {
		MEService.Service.user.username = user.username;
		PlayerPrefsExt.SetString("userName", string.Empty);
	}

	/// <summary>
	/// Requests a rename save when the user has no username. It then marks loading as started and
	/// begins startLoading.
	/// </summary>
	private static void afterInit () {
		if(string.IsNullOrEmpty(MEService.Service.user.username)) {
			MEService.Service.SaveUserData(ChangeName, MEService.WWW.Method.Rename);
		}
		started = true;
		_mainLoader.StartCoroutine(_mainLoader.startLoading());
	}

	private System.Collections.IEnumerator startLoading () {
		yield return StartCoroutine(loadIntro());
		yield return new WaitForSeconds(0.5f);
		Server.Reset(GetComponent("Server") as Server);
		var lang = PlayerPrefs.GetString("LastLanguage", string.Empty);
		// On the first launch, or when no language was saved, English is set as a default and the
		// language window is shown. Its hiding continues the flow through languageChoosed.
		if(PlayerPrefs.GetInt("LoadCounterGlobal", 0) == 1 || lang == string.Empty) {
			Localization.instance.currentLanguage = "English";
			Localization.instance.currentLanguagePostfix = string.Empty;
			var win = Windows.createWindow(Windows.Type.Language, new UnityScript.Lang.Array());
			win.lockBackground();
			win.setBackgroundInactive();
			
			var n = 0;
			// Inactive children are included, and each LocalizationChange is forced enabled and
			// refreshed, so the window's labels appear in the default language.
			var components = win.GetComponentsInChildren(typeof(LocalizationChange), true);
			for(var count = components.Length; n < count; n++) {
				var comp = components[n] as LocalizationChange;
				comp.alwaysEnabled = true;
				comp.OnEnable();
			}

			win.OnHide = languageChoosed;
			win.show();
		} else {
			languageChoosed();
		}
	}
	
	private void languageChoosed () {
		var slots = PlayerPrefs.GetInt("SlotsCount", 0);
		if(slots == 0) {
			StartCoroutine(onStartWindowEvent(null, "LoadGameSlot"));
		}else{
			StartCoroutine(onStartWindowEvent(null, "LoadGameSlot"));
		}
	}

	/// <summary>
	/// A true result switches multiplayer to GameCenter. gameCenterPassed is set whatever the
	/// result.
	/// </summary>
	private void playerAuthenticated (bool result) {
		if(result) {
			NetworkSolutionReference.multiplayerMode = MultiplayerMode.GameCenter;
		}
		
		gameCenterPassed = true;
	}

	public static void restartGame () {
		started = false;
		_mainLoader.StartCoroutine(_mainLoader._restartGame());
	}

	/// <summary>
	/// Follows the same steps as onStartWindowEvent but calls onGameCenterAuth directly, so the
	/// multiplayer mode is not reset to Local.
	/// </summary>
	private System.Collections.IEnumerator _restartGame () {
		Time.timeScale = 1f;
		(GetComponent("Loader") as Loader).init();
		Loader.showStaticLoader();
		yield return new WaitForSeconds(1f);
		// Six matches the addProgressValue calls on the normal path: three in
		// continueLoadingAfterRegister, two in loading and one in loadMenu.
		Loader.setProgressSteps(6);
		onGameCenterAuth(null, "LoadGameSlot");
	}

	// external go from GUI
	public static void StartWindowEvent (Window window, string buttonName) {
		_mainLoader.StartCoroutine(_mainLoader.onStartWindowEvent(window, buttonName));
	}

	/// <summary>
	/// Entry from the start window. The one-second wait lets the static loader show before
	/// registration begins.
	/// </summary>
	private System.Collections.IEnumerator onStartWindowEvent (Window window, string buttonName) {
		Time.timeScale = 1f;
		(GetComponent("Loader") as Loader).init();
		Loader.showStaticLoader();
		yield return new WaitForSeconds(1f);
		Loader.setProgressSteps(6);
		gcPreAuth(window, buttonName);
	}
	
	private void gcPreAuth (Window window, string buttonName) {
		NetworkSolutionReference.multiplayerMode = MultiplayerMode.Local;
		onGameCenterAuth(window, buttonName);
	}

	public static void ResetGameCenter () {
		GameCenter.reportScore(PlayerPrefsExt.GetInt("ResourcesGems", 0), "fww.lb.new.exp");
		GameCenter.reportScore(PlayerPrefsExt.GetInt("ResourcesGold", 0), "fww.lb.new.nuts");
		Achievements.RestoreToGameCenter();
	}

	/// <summary>
	/// The new slot is taken to be the last one, so with 3 slots it is index 2. Its level is zeroed
	/// on the server and locally, it becomes the current slot, and SlotsCount becomes 3.
	/// </summary>
	private void onSlotCreated (MEService.WWW.ResponseState state, MEService.User.Slot slot) {
		if(state == MEService.WWW.ResponseState.Success) {
			MEService.Service.user.properties.setValue(MEService.Misc.GetSlotKey((uint)(MEService.Service.user.slots.count - 1), "PlayerLevel"), 0);
			var playerLevelKey = "SaveLoad.currentSlot." + (MEService.Service.user.slots.count - 1) + "PlayerLevel";
			PlayerPrefsExt.SetInt(playerLevelKey, 0, PlayerPrefsExt.SetType.Player, PlayerPrefsExt.SlotType.Sound);
			PlayerPrefs.Save();
			PlayerPrefsExt.SetInt("CurrentGameTimer", 0);
			PlayerPrefsExt.SetInt("SaveLoad.currentSlot", MEService.Service.user.slots.count - 1, PlayerPrefsExt.SetType.Player, PlayerPrefsExt.SlotType.Sound);
			PlayerPrefsExt.SetInt("SlotsCount", MEService.Service.user.slots.count, PlayerPrefsExt.SetType.Player, PlayerPrefsExt.SlotType.Sound);
			PlayerPrefs.Save();
			onGameCenterAuth(null, "LoadGameSlot");
		} else {
			if(MEService.Service.user.slots.count == 0) {
				onGameCenterAuth(null, "LoadGameSlot");
			} else {
				ShopMain.NeedInternet();
				onGameCenterAuth(null, "LoadGameSlot");
			}
		}
	}

	private void onGameCenterAuth (Window window, string buttonName) {
		if (window != null) window.hide();
		// "StartNewGame" creates a slot named from the next count, so with 2 slots it creates
		// "Auto3". Any other button name registers the locally selected slot.
		if(buttonName == "StartNewGame") {
			MEService.Service.CreateSlot("Auto" + (MEService.Service.user.slots.count + 1), onSlotCreated);
			PlayerPrefs.Save();
		} else {
			MEService.Service.user.slotId = (uint) PlayerPrefsExt.GetInt("SaveLoad.currentSlot", 0, PlayerPrefsExt.SlotType.Player);
			MEService.Service.RegisterUser(continueLoadingAfterRegister);
		}
	}
	
	/// <summary>
	/// Clears all menu tutorial flags, then re-enables at most one step based on progress. A
	/// completed level 3 instead marks the tutorial as completed, and if level 1 is not completed
	/// no step is enabled.
	/// </summary>
	public static void setLoadPrefs () {
		PlayerPrefsExt.SetInt("MenuTutorial1", 0);
		PlayerPrefsExt.SetInt("MenuTutorial2", 0);
		PlayerPrefsExt.SetInt("MenuTutorial3", 0);
		PlayerPrefsExt.SetInt("MenuTutorial4", 0);
		PlayerPrefsExt.SetInt("MenuTutorial5", 0);
		PlayerPrefsExt.SetInt("MenuTutorial6", 0);
		PlayerPrefsExt.SetInt("MenuTutorial6-1", 0);
		PlayerPrefsExt.SetInt("MenuTutorial7", 0);
		PlayerPrefsExt.SetInt("MenuTutorial8", 0);
		PlayerPrefsExt.SetInt("MenuTutorial9", 0);
		PlayerPrefsExt.SetInt("TutorialCompleted", 0);
		PlayerPrefsExt.SetInt("TutorialCompletedLevel2", 0);
		if(PlayerPrefsExt.GetInt("Level3Completed", 0) == 0) {
			if(PlayerPrefsExt.GetInt("Level1Completed", 0) == 0) {
			} else {
				// Steps in order: level 1 done with Unit_0-1 at 0 gives step 1. Unit_0-1 at 1 with
				// level 2 not done gives step 5. Level 2 done with level points above 0 gives step
				// 6-1, and with exactly 0 gives step 9.
				if(PlayerPrefsExt.GetInt("Unit_0-1", 0) == 0 && PlayerPrefsExt.GetInt("Level1Completed", 0) == 1) {
					PlayerPrefsExt.SetInt("MenuTutorial1", 1);
				} else if(PlayerPrefsExt.GetInt("Unit_0-1", 0) == 1 && PlayerPrefsExt.GetInt("Level2Completed", 0) == 0) {
					PlayerPrefsExt.SetInt("TutorialCompletedLevel2", 0);
					PlayerPrefsExt.SetInt("MenuTutorial5", 1);
				} else if(PlayerPrefsExt.GetInt("Level2Completed", 0) == 1 && PlayerPrefsExt.GetInt("PlayerLevelPoints", 0) > 0) {
					PlayerPrefsExt.SetInt("MenuTutorial6-1", 1);
				} else if(PlayerPrefsExt.GetInt("Level2Completed", 0) == 1 && PlayerPrefsExt.GetInt("PlayerLevelPoints", 0) == 0) {
					PlayerPrefsExt.SetInt("TutorialCompletedLevel3", 0);
					PlayerPrefsExt.SetInt("MenuTutorial9", 1);
				} else {
				}
			}
		} else {
			PlayerPrefsExt.SetInt("TutorialCompleted", 1);
			PlayerPrefsExt.SetInt("TutorialCompletedLevel2", 1);
		}
	}

	private void testDevice () {
	}
	
	private void continueLoadingAfterRegister (MEService.WWW.ResponseState state, MEService.User user) {
		PlayerPrefsExt.SetInt("SaveLoad.currentSlot", (int) user.slotId, PlayerPrefsExt.SetType.Player, PlayerPrefsExt.SlotType.Sound);
		PlayerPrefsExt.SetInt("CurrentGameTimer", 0);
		Loader.addProgressValue();


            // Set before calling OnRegisterCompleted so that its started check does not run
            // afterInit again.
            started = true;

			OnRegisterCompleted(state, user);

			ShopMain.instance.Reset();

			PlayerPrefsExt.SetInt("Application.prefs.visualEffects", PlayerPrefsExt.GetInt("Application.prefs.visualEffects", 1));
			PlayerPrefsExt.SetFloat("Application.prefs.contrast", PlayerPrefsExt.GetFloat("Application.prefs.contrast", 0f));
			// LoadCounter becomes 1 on the first load, which with an incomplete level 1 selects
			// the fresh-resources branch below.
			PlayerPrefsExt.SetInt("LoadCounter", PlayerPrefsExt.GetInt("LoadCounter", 0) + 1);

			PlayerResources playerResources = null;
			if(PlayerPrefsExt.GetInt("LoadCounter", 1) == 1 || PlayerPrefsExt.GetInt("Level1Completed", 0) == 0) {
				PlayerPrefsExt.SetInt("NewGame", 1);
				playerResources = new PlayerResources();
				playerResources.defaultWood = 0;
				playerResources.defaultMana = 0;
				playerResources.defaultGems = 0;
				playerResources.defaultGold = 0;

				PlayerInfo.setupResources(playerResources);
				PlayerInfo.checkLevel(new LevelUpCallable());
				PlayerPrefsExt.SetFloat("Application.prefs.musicVolume", 0.5f);
				PlayerPrefsExt.SetFloat("Application.prefs.soundVolume", 1f);
			} else {
				PlayerPrefsExt.SetInt("NewGame", 0);
				playerResources = new PlayerResources();
				playerResources.defaultWood = PlayerPrefsExt.GetInt("ResourcesWood", 0);
				playerResources.defaultMana = PlayerPrefsExt.GetInt("ResourcesMana", 0);
				playerResources.defaultGems = PlayerPrefsExt.GetInt("ResourcesGems", 0);
				playerResources.defaultGold = PlayerPrefsExt.GetInt("ResourcesGold", 0);
				playerResources.defaultLevel = PlayerInfo.getLevel();

				PlayerInfo.setupResources(playerResources);
				PlayerInfo.checkLevel(new LevelUpCallable());
				// Default volumes for an existing player are applied only once, guarded by the
				// NewVersion1.6 flag.
				if(PlayerPrefsExt.GetInt("NewVersion1.6", 0) == 0) {
		        	PlayerPrefsExt.SetFloat("Application.prefs.musicVolume", 0.5f);
		        	PlayerPrefsExt.SetFloat("Application.prefs.soundVolume", 1f);			
					PlayerPrefsExt.SetInt("NewVersion1.6", 1);
				}
			}

			var lang = PlayerPrefs.GetString("LastLanguage", "Russian");
			var langPostfix = PlayerPrefs.GetString("LastLanguagePrefix", string.Empty);
			// A missing or empty saved language falls back to Russian, and an empty prefix stays
			// empty.
			lang = !string.IsNullOrEmpty(lang) ? lang : "Russian";
			langPostfix = !string.IsNullOrEmpty(langPostfix) ? langPostfix : string.Empty;

			Localization.instance.currentLanguage = lang;
			Localization.instance.currentLanguagePostfix = langPostfix;

			testDevice();
			EtceteraExt.ShowIndicator();
            FPS.StartRecord();
			Loader.addProgressValue();
			AchievementsConfigRegister.Register();
			Loader.addProgressValue();
			loading();
	}

	/// <summary>
	/// Adapter passed to PlayerInfo.checkLevel; when it is called it runs Skills.OnLevelUp and
	/// returns null.
	/// </summary>
	private sealed class LevelUpCallable : Boo.Lang.ICallable {
		public object Call(object[] args) {
			Skills.OnLevelUp();
			return null;
		}
	}

	public override void Update () {
		NS.update();
		GlobalEvents.OnUpdate();

		// Both counters use the frame delta, and on reset the time past the threshold is dropped.
		// At 30 fps (about 0.033 s a frame) a one-second tick needs 31 frames, about 1.03 s.
		currentMinute += Time.deltaTime;
		currentSecond += Time.deltaTime;

		if(currentSecond > second) {
			currentSecond = 0;
			PlayerPrefsExt.SetFloat("CurrentGameTimerSeconds", PlayerPrefsExt.GetFloat("CurrentGameTimerSeconds", 0f) + 1);
		}
		if(currentMinute > minute) {
			currentMinute = 0;
			PlayerPrefsExt.SetInt("CurrentGameTimer", PlayerPrefsExt.GetInt("CurrentGameTimer", 0) + 1);
		}

		// The request flag is cleared before showing the lock, so the window opens once per
		// request. Tutorial prefs are reset only while the menu points screen is active.
		if(TutorialMessage.showTutorialLock) {
			TutorialMessage.showTutorialLock = false;
			if(MenuPoints.instance != null && MenuPoints.instance._enabled) {
				setLoadPrefs();
			}
			tutorialLock.show(1);
		}
	}

////LOADING
	private void loading () {
		Loader.addProgressValue();
		Connect();
		Loader.addProgressValue();
		StartCoroutine(loadMenu());
	}
	
	private System.Collections.IEnumerator loadIntro () {
		Garbage.PreloadScene();
		yield return Application.LoadLevelAsync("fww");
	}
	
	private System.Collections.IEnumerator loadMenu () {
		yield return new WaitForSeconds(1f);
		yield return StartCoroutine(LoadMenu.instance.startMenuStaticYield());
		yield return new WaitForSeconds(1f);
		// The tutorial lock texts are set here, after the language has been chosen, so they use
		// the current language.
		tutorialLock.setHeader(Localization.instance.Get("Tutorial.lock.header"));
		tutorialLock.setText(Localization.instance.Get("Tutorial.lock.text"));
		if(Application.platform == RuntimePlatform.Android) {
			// On Android, this thread is attached to the Java VM through AndroidJNI before the
			// plugin call that follows.
			AndroidJNI.AttachCurrentThread();
		}
		TapjoyPlugin.RequestTapjoyConnect(Keys.tapJoyId, Keys.tapJoyKey);
		yield return new WaitForSeconds(3f);
		// Prefs are saved after the three-second wait, before the final progress step and hiding
		// the loaders.
		PlayerPrefs.Save();
		Loader.addProgressValue();
		EtceteraExt.HideIndicator();
		Loader.hideStaticLoader();
	}

}
