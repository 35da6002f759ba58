/*
 * Acts as the static hub for a running level: it converts inspector layer settings into shared
 * layer indices and bit masks, holds the main and UI cameras, and keeps a live unit list fed by
 * global build and die events. Awake stores the instance, and OnFirstLoad, run from the first-load
 * event or from initialize, fills layers, cameras and colours and then applies the normal view, so
 * most static helpers depend on that having run. View methods swap the UI camera's culling mask
 * and camera control, saving the previous state whenever the view name changes. Pause and speed
 * are applied through Time.timeScale. win and defeat end the level once, update stored progress,
 * the online service and leaderboards, and open a result window whose buttons lead back to the
 * menu or restart.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityScript.Lang;
using Hash = Boo.Lang.Hash;

[Serializable]
public class App : IgnoreTime
{
    [NonSerialized]
    public static bool testVersion;
    [NonSerialized]
    public static GodMode godMode = GodMode.None;
    [NonSerialized]
    public static bool inGame;
    [NonSerialized]
    public static int placerLength = 32;
    [NonSerialized]
    public static int unitsCount;
    [NonSerialized]
    public static PlayerMain playerMain;
    [NonSerialized]
    public static int unitLayerBitMask;
    [NonSerialized]
    public static int unitLayer;
    [NonSerialized]
    public static int unitsLayerBitMask;
    [NonSerialized]
    public static int unitsLayer;
    [NonSerialized]
    public static int buildingLayerBitMask;
    [NonSerialized]
    public static int buildingLayer;
    [NonSerialized]
    public static int pathLayerBitMask;
    /// <summary>
    /// Holds this initial value only until putLayers overwrites it with the index looked up by
    /// layer name.
    /// </summary>
    [NonSerialized]
    public static int pathLayer = 0x000A;
    [NonSerialized]
    public static int terrainLayerBitMask;
    [NonSerialized]
    public static int terrainLayer;
    [NonSerialized]
    public static int terrainObjectsLayerBitMask;
    [NonSerialized]
    public static int terrainObjectsLayer;
    [NonSerialized]
    public static int terrainDragLayerBitMask;
    /// <summary>
    /// Like pathLayer, this initial value is replaced in putLayers by the index found for
    /// "TerrainDrag".
    /// </summary>
    [NonSerialized]
    public static int terrainDragLayer = 28;
    [NonSerialized]
    public static int terrainPointLayerBitMask;
    [NonSerialized]
    public static int terrainPointLayer;
    [NonSerialized]
    public static int trebuchetPlaceLayerBitMask;
    [NonSerialized]
    public static int trebuchetPlaceLayer;
    [NonSerialized]
    public static int workerTreeLayerBitMask;
    [NonSerialized]
    public static int workerTreeLayer;
    [NonSerialized]
    public static int playerId = 1;
    /// <summary>
    /// Divisor in getHitDamage, so a unit's level is scaled by half with the default 2.
    /// </summary>
    [NonSerialized]
    public static float levelFactor = 2f;
    [NonSerialized]
    public static Camera mainCamera;
    [NonSerialized]
    public static Camera uiCamera;
    [NonSerialized]
    public static int uiCameraCullingMask;
    [NonSerialized]
    public static int uiCameraCullingMaskBuilding;
    [NonSerialized]
    public static int uiCameraCullingMaskGameMenu;
    /// <summary>
    /// Inspector-set values. putLayers copies the masks and resolves the layer names into the
    /// static fields above, so changing these at runtime has no effect until putLayers runs again.
    /// </summary>
    public LayerMask environmentLayers;
    public LayerMask _uiCameraCullingMask;
    public LayerMask _uiCameraCullingMaskBuilding;
    public LayerMask _uiCameraCullingMaskGameMenu;
    public LayerMask _unitLayerBitMask;
    public string _unitLayer;
    public LayerMask _unitsLayerBitMask;
    public string _unitsLayer;
    [NonSerialized]
    public static Transform gameUnitSelection;
    [NonSerialized]
    private static float catchZoneSize = 25f;
    [NonSerialized]
    private static float catchZonePointSize = 1.5f;
    [NonSerialized]
    private static Transform mainCameraObject;
    [NonSerialized]
    public static CameraMovement mainCameraMovement;
    /// <summary>
    /// Height of the camera rig at first load, captured in OnFirstLoad.
    /// </summary>
    [NonSerialized]
    public static float gamePoint;
    /// <summary>
    /// Kept in step with the game by OnUnitBuild and OnUnitDie, and replaced with an empty list on
    /// Reset and OnFirstLoad.
    /// </summary>
    [NonSerialized]
    public static List<UnitCommon> unitsList = new List<UnitCommon>();
    [NonSerialized]
    private static GameObject lineRendererGO;
    [NonSerialized]
    private static LineRenderer lineRenderer;
    [NonSerialized]
    private static int lengthOfLineRenderer;
    [NonSerialized]
    public static ComputerBotMain computerBotMain;
    /// <summary>
    /// Copied into the static fields below in OnFirstLoad, so the static getters return default
    /// colours until then.
    /// </summary>
    public Color32 switcherLineStartColor;
    public Color32 switcherLineEndColor;
    [NonSerialized]
    private static Color32 _switcherLineStartColor;
    [NonSerialized]
    private static Color32 _switcherLineEndColor;
    [NonSerialized]
    public static Transform barsPanel;
    [NonSerialized]
    public static Transform barsPanel3D;
    [NonSerialized]
    public static Transform trebuchetPlace;
    [NonSerialized]
    public static Transform unitsPanel;
    [NonSerialized]
    public static Transform towersPanel;
    [NonSerialized]
    public static Transform switchersPanel;
    /// <summary>
    /// Set by OnLevelEnd and cleared in OnFirstLoad; win and defeat return early while it is true,
    /// so only the first outcome of a level is handled.
    /// </summary>
    [NonSerialized]
    private static bool gameEnds;
    [NonSerialized]
    public static bool noPauseMenu;
    [NonSerialized]
    public static App instance;
    /// <summary>
    /// Name of the most recently applied view. The view methods call saveView only when switching
    /// from a different name, so repeated calls to one view do not overwrite the saved state.
    /// </summary>
    [NonSerialized]
    private static string lastView = string.Empty;
    /// <summary>
    /// Camera state captured by saveView and restored by restoreView.
    /// </summary>
    [NonSerialized]
    private static int savedCullingMask;
    [NonSerialized]
    private static bool savedUIEnabled;
    [NonSerialized]
    private static bool savedControlActive;
    /// <summary>
    /// Captured on every gameMenuView call and restored by restoreViewAuto when the last view was
    /// not fullVideoView.
    /// </summary>
    [NonSerialized]
    private static int savedCullingMaskGameMenu;
    [NonSerialized]
    private static bool savedControlActiveGameMenu;
    [NonSerialized]
    public static GameObject speedUI;
    /// <summary>
    /// Value written into Time.timeScale whenever play resumes, so a speed-up survives pause and
    /// resume.
    /// </summary>
    [NonSerialized]
    public static float currentGameSpeed = 1f;
    [NonSerialized]
    public static bool currentGameSpeedUp;

    /// <summary>
    /// Builds the review link from a localized template by replacing each "##" with the application
    /// id.
    /// </summary>
    public static string getAppStoreLink()
    {
        return Localization.instance.Get("askForReview.link").Replace("##", Keys.appId.ToString());
    }

    /// <summary>
    /// Fades the 3D bar panel in over half a second and reactivates its TextMesh children,
    /// including inactive ones because of the true argument.
    /// </summary>
    public static void Show3DPanel()
    {
        TweenAlpha.Begin(barsPanel3D.gameObject, 0.5f, 1f);
        object[] textMeshes = barsPanel3D.gameObject.GetComponentsInChildren(typeof(TextMesh), true);
        for (int i = 0; i < textMeshes.Length; i++)
        {
            TextMesh textMesh = (TextMesh)textMeshes[i];
            textMesh.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Fades the panel out over half a second, while the TextMesh children are deactivated at once
    /// rather than fading.
    /// </summary>
    public static void Hide3DPanel()
    {
        TweenAlpha.Begin(barsPanel3D.gameObject, 0.5f, 0f);
        object[] textMeshes = barsPanel3D.gameObject.GetComponentsInChildren(typeof(TextMesh), true);
        for (int i = 0; i < textMeshes.Length; i++)
        {
            TextMesh textMesh = (TextMesh)textMeshes[i];
            textMesh.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Clears the static references. Statics outlive scene loads, so without this the next level
    /// would start with stale cameras, bots and units.
    /// </summary>
    public static void Reset()
    {
        instance = null;
        unitsList = new List<UnitCommon>();
        mainCameraMovement = null;
        computerBotMain = null;
        playerMain = null;
    }

    /// <summary>
    /// Stores the scene object so static methods such as onLoadBegin and getEnvironmentLayers can
    /// reach instance members.
    /// </summary>
    public override void Awake()
    {
        instance = this;
    }

    public static void Quit()
    {
        MainLoader.Quit();
    }

    /// <summary>
    /// Removing a freshly created delegate in OnDisable still unsubscribes, because delegates
    /// compare equal by target and method.
    /// </summary>
    public override void OnEnable()
    {
        GlobalEventsExt.OnFirstLoad += new GlobalEventsExt.OnFirstLoadEventHandler(OnFirstLoad);
        GlobalEventsExt.OnUnitBuild += OnUnitBuild;
        GlobalEventsExt.OnUnitDie += OnUnitDie;
    }

    public override void OnDisable()
    {
        GlobalEventsExt.OnFirstLoad -= new GlobalEventsExt.OnFirstLoadEventHandler(OnFirstLoad);
        GlobalEventsExt.OnUnitBuild -= OnUnitBuild;
        GlobalEventsExt.OnUnitDie -= OnUnitDie;
    }

    private void OnUnitBuild(int playerId, UnitCommon unitCommon)
    {
        unitsList.Add(unitCommon);
    }

    private void OnUnitDie(int playerId, int killerId, UnitCommon unitCommon)
    {
        unitsList.Remove(unitCommon);
    }

    /// <summary>
    /// Waits the given time through WaitForSecondsIgnore, announces the level start, then waits
    /// five more units, and in online mode charges the multiplayer entry cost.
    /// </summary>
    public virtual IEnumerator onLoadBeginYield(int level, float time)
    {
        yield return StartCoroutine(WaitForSecondsIgnore(time));
        GlobalEvents.OnLevelBegin(level);
        yield return StartCoroutine(WaitForSecondsIgnore(5));
        if (NetworkSolutionView.onlineMode)
        {
            payForMultiplayer();
        }
    }

    /// <summary>
    /// Resets speed to normal first so a level never begins at double speed. Requires instance to
    /// be set by Awake, since the coroutine runs on it.
    /// </summary>
    public static void onLoadBegin(int level, float time)
    {
        resetSpeed();
        instance.StartCoroutine(instance.onLoadBeginYield(level, time));
    }

    /// <summary>
    /// Only a time scale of exactly zero counts as paused, so the multiplayer form of pauseGame,
    /// which sets 1, never reports as paused.
    /// </summary>
    public static bool isPaused()
    {
        return Time.timeScale == 0;
    }

    public static void setCameraViewTo(Vector3 position)
    {
        setCameraViewTo(position, true);
    }

    /// <summary>
    /// Moves the camera only horizontally: the current height is kept and only x and z are taken
    /// from the target. The single-argument overload moves immediately.
    /// </summary>
    public static void setCameraViewTo(Vector3 position, bool immediately)
    {
        Vector3 pos = mainCameraObject.position;
        pos.x = position.x;
        pos.z = position.z;
        mainCameraMovement.cameraPath.setPosition(mainCameraObject, pos, immediately);
    }

    /// <summary>
    /// Drains all colour from the current camera effect by setting its saturation to zero.
    /// </summary>
    public static void showPauseScreen()
    {
        CameraEffect.current.GetComponent<GrayscaleSaturationEffect>().saturation = 0f;
    }

    public static void restoreView()
    {
        uiCamera.cullingMask = savedCullingMask;
        uiCamera.enabled = savedUIEnabled;
        mainCameraMovement.controlActive = savedControlActive;
    }

    /// <summary>
    /// Undoes the most recent view. After fullVideoView it returns to normalView unless the in-game
    /// submenu is open, in which case the state saved before the video is restored. For any other
    /// last view it restores the mask and control saved by gameMenuView, leaving enabled unchanged.
    /// </summary>
    public static void restoreViewAuto()
    {
        if (lastView == "fullVideoView")
        {
            if (!InGameSubmenu.submenu.isShown())
            {
                normalView();
            }
            else
            {
                restoreView();
            }
        }
        else
        {
            uiCamera.cullingMask = savedCullingMaskGameMenu;
            mainCameraMovement.controlActive = savedControlActiveGameMenu;
        }
    }

    public static void saveView()
    {
        savedCullingMask = uiCamera.cullingMask;
        savedUIEnabled = uiCamera.enabled;
        savedControlActive = mainCameraMovement.controlActive;
    }

    /// <summary>
    /// Silently does nothing when no UI camera was found at first load.
    /// </summary>
    public static void gameMenuView()
    {
        if (uiCamera == null)
        {
            return;
        }

        // State is saved only on entering this view, but the game-menu mask and control are
        // recorded on every call, just before the menu mask replaces them.
        string viewName = "gameMenuView";
        if (lastView != viewName)
        {
            saveView();
        }
        lastView = viewName;
        savedCullingMaskGameMenu = uiCamera.cullingMask;
        savedControlActiveGameMenu = mainCameraMovement.controlActive;
        uiCamera.cullingMask = uiCameraCullingMaskGameMenu;
        uiCamera.enabled = true;
    }

    /// <summary>
    /// The mask and control are changed before saveView, so a first switch into this view saves the
    /// building settings that were just applied.
    /// </summary>
    public static void videoBuildingView()
    {
        uiCamera.cullingMask = uiCameraCullingMaskBuilding;
        uiCamera.enabled = true;
        mainCameraMovement.controlActive = false;
        string viewName = "videoBuildingView";
        if (lastView != viewName)
        {
            saveView();
        }
        lastView = viewName;
    }

    /// <summary>
    /// Saves first, then hides every layer from the UI camera with an empty mask and disables
    /// camera control, so restoreView can bring back the previous state.
    /// </summary>
    public static void fullVideoView()
    {
        string viewName = "fullVideoView";
        if (lastView != viewName)
        {
            saveView();
        }
        lastView = viewName;
        uiCamera.cullingMask = new LayerMask();
        uiCamera.enabled = true;
        mainCameraMovement.controlActive = false;
    }

    /// <summary>
    /// Applies the game-menu mask with control off. As in videoBuildingView, the new settings are
    /// applied before saving.
    /// </summary>
    public static void videoView()
    {
        uiCamera.cullingMask = uiCameraCullingMaskGameMenu;
        uiCamera.enabled = true;
        mainCameraMovement.controlActive = false;
        string viewName = "videoView";
        if (lastView != viewName)
        {
            saveView();
        }
        lastView = viewName;
    }

    /// <summary>
    /// Requires putLayers to have filled uiCameraCullingMask and mainCameraMovement to be set,
    /// which OnFirstLoad does before calling this.
    /// </summary>
    public static void normalView()
    {
        if (uiCamera == null)
        {
            return;
        }

        uiCamera.cullingMask = uiCameraCullingMask;
        uiCamera.enabled = true;
        mainCameraMovement.controlActive = true;
        string viewName = "normalView";
        if (lastView != viewName)
        {
            saveView();
        }
        lastView = viewName;
    }

    /// <summary>
    /// Resumes the game and plays the last sound through SFXPlayer.PlayLast.
    /// </summary>
    public static void playGame()
    {
        playGame(false);
        SFXPlayer.PlayLast();
    }

    /// <summary>
    /// In online mode only a call with inMultiplayer true takes effect. Otherwise control is
    /// re-enabled and time runs at currentGameSpeed, 1 or 2.
    /// </summary>
    public static void playGame(bool inMultiplayer)
    {
        if (NetworkSolutionView.onlineMode && inMultiplayer == false)
        {
            return;
        }
        if (mainCameraMovement)
        {
            mainCameraMovement.controlActive = true;
        }
        Time.timeScale = currentGameSpeed;
    }

    /// <summary>
    /// Pauses without stopping the camera and starts the pause music; in online mode the pause
    /// itself is skipped but the music still plays.
    /// </summary>
    public static void pauseGame()
    {
        pauseGame(false, false);
        SFXPlayer.PlayMusic(SFXPlayer.instance.onPause, false);
    }

    /// <summary>
    /// With inMultiplayer true the time scale is set to 1 rather than 0, so the game keeps running
    /// while camera control can still be stopped.
    /// </summary>
    public static void pauseGame(bool cameraStop, bool inMultiplayer)
    {
        if (NetworkSolutionView.onlineMode && inMultiplayer == false)
        {
            return;
        }
        if (cameraStop && mainCameraMovement)
        {
            mainCameraMovement.controlActive = false;
        }
        if (inMultiplayer)
        {
            Time.timeScale = 1f;
        }
        else
        {
            Time.timeScale = 0f;
        }
    }

    /// <summary>
    /// Returns to normal speed and updates the speed icon.
    /// </summary>
    public static void resetSpeed()
    {
        currentGameSpeedUp = false;
        currentGameSpeed = 1f;
        Time.timeScale = currentGameSpeed;
        applySpeedUI();
    }

    /// <summary>
    /// Flips between 1 and 2: from normal speed the first call sets 2, the next sets 1.
    /// </summary>
    public static void toggleSpeed()
    {
        currentGameSpeedUp = !currentGameSpeedUp;
        if (currentGameSpeedUp)
        {
            currentGameSpeed = 2f;
        }
        else
        {
            currentGameSpeed = 1f;
        }
        Time.timeScale = currentGameSpeed;
        applySpeedUI();
    }

    /// <summary>
    /// Looks up the speed icon by tag only while nothing is cached, then shows "x2" or "x1". A
    /// missing object or sprite is skipped.
    /// </summary>
    public static void applySpeedUI()
    {
        if (speedUI == null)
        {
            speedUI = GameObject.FindWithTag("MenuSpeed");
        }
        if (speedUI != null)
        {
            UISprite uiSprite = speedUI.GetComponent(typeof(UISprite)) as UISprite;
            if (uiSprite != null)
            {
                uiSprite.spriteName = currentGameSpeedUp == true ? "x2" : "x1";
            }
        }
    }

    /// <summary>
    /// Copies the last played level into the "Level" key and reloads the "loader" scene, which
    /// reads it to start that level again.
    /// </summary>
    public static void restartCurrentLevel()
    {
        PlayerPrefsExt.SetInt("Level", PlayerPrefsExt.GetInt("LastLevel", 0));
        Application.LoadLevel("loader");
    }

    /// <summary>
    /// Registers the menu start as the transition callback before the fade starts, so the menu
    /// loads when the transition fires its event.
    /// </summary>
    public static void openMainMenu()
    {
        Transition.@event = openMainMenuYield;
        Transition.play(TransitionStyle.Fade, 1f, true);
    }

    public static void openMainMenuYield()
    {
        LoadMenu.startMenu();
    }

    /// <summary>
    /// Charges only a positive stored cost: the gold is subtracted from the service user's
    /// properties, the user is re-registered with updateUserResources as callback, and the spend is
    /// recorded in the third PlayerResources slot.
    /// </summary>
    public static void payForMultiplayer()
    {
        int bid = PlayerPrefsExt.GetIntSecure("Multiplayer.cost", 0);
        if (bid > 0)
        {
            MEService.Service.user.properties.subValue("ResourcesGold", bid);
            MEService.Service.RegisterUser(MainLoader.updateUserResources);
            PlayerInfo.spentResources(new PlayerResources(0, 0, bid, 0, 0));
        }
    }

    /// <summary>
    /// Pays out the stored gold and experience award as gold and gems, records them as this level's
    /// gains, and adds the gold to a running total that is reported when the player is
    /// authenticated. For example a total of 100 and an award of 30 reports 130. Both award keys
    /// are then zeroed, so a second call adds nothing.
    /// </summary>
    public static void awardMultiplayer()
    {
        int gold = PlayerPrefsExt.GetIntSecure("Multiplayer.awardCost", 0);
        int gems = PlayerPrefsExt.GetIntSecure("Multiplayer.awardExp", 0);
        PlayerPrefsExt.SetIntSecure("CurrentLevel.gained.gems", gems);
        PlayerPrefsExt.SetIntSecure("CurrentLevel.gained.gold", gold);
        MEService.Service.user.properties.addValue("ResourcesGold", gold);
        MEService.Service.user.properties.addValue("ResourcesGems", gems);
        MEService.Service.RegisterUser(MainLoader.updateUserResources);
        PlayerPrefsExt.SetIntSecure("Multiplayer.awardCost.global", PlayerPrefsExt.GetIntSecure("Multiplayer.awardCost.global", 0) + PlayerPrefsExt.GetIntSecure("Multiplayer.awardCost", 0));
        if (GameCenter.isPlayerAuthenticated())
        {
            GameCenter.reportScore(PlayerPrefsExt.GetIntSecure("Multiplayer.awardCost.global", 0), "fww.lb.nuts");
        }
        PlayerPrefsExt.SetIntSecure("Multiplayer.awardCost", 0);
        PlayerPrefsExt.SetIntSecure("Multiplayer.awardExp", 0);
    }

    public static bool isGameEnds()
    {
        return gameEnds;
    }

    /// <summary>
    /// Shared end-of-level step for win and defeat: marks the game as ended, resets speed, stops
    /// camera control, enables the UI camera and fades to grayscale. Both branches call
    /// pauseGame(true, true), which sets the time scale to 1; only campaign levels also report
    /// achievements.
    /// </summary>
    private static void OnLevelEnd()
    {
        gameEnds = true;
        resetSpeed();
        pauseCamera();
        uiCamera.enabled = true;
        if (CameraEffect.current != null)
        {
            CameraEffect.current.StartCoroutine(CameraEffect.current.play(CameraEffectList.SmoothGrayscale, 0.5f, 1f, 0f));
        }
        if (NetworkSolutionView.onlineMode == false && NetworkSolutionView.skirmishMode == false)
        {
            pauseGame(true, true);
            Achievements.OnLevelEnd(PlayerPrefsExt.GetInt("LastLevel", 0));
        }
        else
        {
            pauseGame(true, true);
        }
        Skills.OnLevelEnd();
    }

    /// <summary>
    /// The defeat event fires before OnLevelEnd sets gameEnds, and a second call after that returns
    /// at once.
    /// </summary>
    public static void defeat()
    {
        if (gameEnds)
        {
            return;
        }
        GlobalEvents.OnLevelDefeat();
        OnLevelEnd();
        if (NetworkSolutionView.onlineMode == false && NetworkSolutionView.skirmishMode == false)
        {
            Achievements.OnLevelDefeat(PlayerPrefsExt.GetInt("LastLevel", 0));
        }
        else
        {
            if (NetworkSolutionView.skirmishMode)
            {
                MEService.InstanceExtension.updateWin(MEService.Service.instance, MEService.InstanceExtension.bot.id, MEService.Service.user.id, true, false, true);
            }
            else
            {
                MEService.InstanceExtension.updateWin(MEService.Service.instance, 0, MEService.Service.user.id, false, false, true);
            }
            // The match counts as "Payed" when the stored award cost is positive and "Free"
            // otherwise; the same cost is logged as the level.
            Analytics.logEvent("Multiplayer", new Hash { { "Type", PlayerPrefsExt.GetInt("Multiplayer.awardCost", 0) <= 0 ? "Free" : "Payed" }, { "Level", "Level: " + PlayerPrefsExt.GetInt("Multiplayer.awardCost", 0) }, { "Type and Level", "Type: " + (PlayerPrefsExt.GetInt("Multiplayer.awardCost", 0) <= 0 ? "Free" : "Payed") + "; " + "Level: " + PlayerPrefsExt.GetInt("Multiplayer.awardCost", 0) } });
            PlayerPrefsExt.SetInt("Multiplayer.defeat", PlayerPrefsExt.GetInt("Multiplayer.defeat", 0) + 1);
            if (GameCenter.isPlayerAuthenticated())
            {
                GameCenter.reportScore(PlayerPrefsExt.GetInt("Multiplayer.defeat", 0), "fww.lb.exp");
            }
        }
        // The mode flags are cleared only after the branches above and the window setup, because
        // those read them. Clearing them also lets playGame resume once the window button is
        // pressed.
        QuoteItem quote = Quotes.getQuote();
        quote.publish();
        Window window = Windows.createWindow(Windows.Type.Defeat, OnWindowEvent);
        window.lockBackground();
        window.setBackgroundInactive();
        window.show();
        NetworkSolutionView.onlineMode = false;
        NetworkSolutionView.skirmishMode = false;
    }

    /// <summary>
    /// Multiplayer and skirmish wins are logged, awarded, reported to the service and counted.
    /// Campaign wins instead update tutorial flags, mark the level completed and fire the win
    /// events.
    /// </summary>
    public static void win()
    {
        if (gameEnds)
        {
            return;
        }
        OnLevelEnd();
        if (NetworkSolutionView.onlineMode || NetworkSolutionView.skirmishMode)
        {
            Analytics.logEvent("Multiplayer", new Hash { { "Type", PlayerPrefsExt.GetInt("Multiplayer.awardCost", 0) <= 0 ? "Free" : "Payed" }, { "Level", "Level: " + PlayerPrefsExt.GetInt("Multiplayer.awardCost", 0) }, { "Type and Level", "Type: " + (PlayerPrefsExt.GetInt("Multiplayer.awardCost", 0) <= 0 ? "Free" : "Payed") + "; " + "Level: " + PlayerPrefsExt.GetInt("Multiplayer.awardCost", 0) } });
            awardMultiplayer();
            if (NetworkSolutionView.skirmishMode)
            {
                MEService.InstanceExtension.updateWin(MEService.Service.instance, MEService.InstanceExtension.bot.id, MEService.Service.user.id, false, true, true);
            }
            else
            {
                MEService.InstanceExtension.updateWin(MEService.Service.instance, 0, MEService.Service.user.id, false, true, true);
            }
            PlayerPrefsExt.SetInt("Multiplayer.win", PlayerPrefsExt.GetInt("Multiplayer.win", 0) + 1);
            if (GameCenter.isPlayerAuthenticated())
            {
                GameCenter.reportScore(PlayerPrefsExt.GetInt("Multiplayer.win", 0), "fww.lb.new.mpwin");
            }
        }
        else
        {
            // Each LevelNCompleted key is read before setLevelCompleted runs below, so these
            // branches fire only on the first win of levels 1 to 3. For example, a first win of
            // level 1 leaves MenuTutorial1 at 1, and any later win leaves it at 0.
            PlayerPrefsExt.SetInt("MenuTutorial1", 0);
            if (PlayerPrefsExt.GetInt("LastLevel", 0) == 1 && PlayerPrefsExt.GetInt("Level1Completed", 0) == 0)
            {
                PlayerPrefsExt.SetInt("MenuTutorial1", 1);
            }
            if (PlayerPrefsExt.GetInt("LastLevel", 0) == 2 && PlayerPrefsExt.GetInt("Level2Completed", 0) == 0)
            {
                PlayerPrefsExt.SetInt("MenuTutorial6", 0);
                PlayerPrefsExt.SetInt("MenuTutorial6-1", 1);
            }
            if (PlayerPrefsExt.GetInt("LastLevel", 0) == 3 && PlayerPrefsExt.GetInt("Level3Completed", 0) == 0)
            {
				PlayerPrefsExt.SetInt("MenuTutorial9", 0);
            }
            MenuPoints.setLevelCompleted(PlayerPrefsExt.GetInt("LastLevel", 0));
            GlobalEvents.OnLevelWin();
            Skills.OnLevelWin();
            Achievements.OnLevelWin(PlayerPrefsExt.GetInt("LastLevel", 0));
        }
        QuoteItem quote = Quotes.getQuote();
        quote.publish();
        Window window = Windows.createWindow(Windows.Type.Win, OnWindowEvent);
        window.lockBackground();
        window.setBackgroundInactive();
        window.show();
        NetworkSolutionView.onlineMode = false;
        NetworkSolutionView.skirmishMode = false;
    }

    /// <summary>
    /// Runs for any button on the win or defeat window. It ends the level, resumes time through
    /// playGame, and reports resources and time when authenticated. Only "menu" and "repeat" lead
    /// on to another scene.
    /// </summary>
    public static void OnWindowEvent(Window window, string buttonName)
    {
        GlobalEvents.OnLevelEnd();
        playGame();
        if (GameCenter.isPlayerAuthenticated())
        {
            GameCenter.reportScore(PlayerPrefsExt.GetInt("ResourcesGems", 0), "fww.lb.new.exp");
            GameCenter.reportScore(PlayerPrefsExt.GetInt("ResourcesGold", 0), "fww.lb.new.nuts");
            GameCenter.reportScore(PlayerPrefsExt.GetInt("CurrentGameTimer", 0), "fww.lb.time");
        }
        if (buttonName == "menu")
        {
            // Leaving level 2 for the menu clears the MenuTutorial6 flag before LastLevel is reset
            // to 0.
            if (PlayerPrefsExt.GetInt("LastLevel", 0) == 2)
            {
                PlayerPrefsExt.SetInt("MenuTutorial6", 0);
            }
            PlayerPrefsExt.SetInt("LastLevel", 0);
            openMainMenu();
        }
        if (buttonName == "repeat")
        {
            restartCurrentLevel();
        }
    }

    public static Color32 getSwitcherLineStartColor()
    {
        return _switcherLineStartColor;
    }

    public static Color32 getSwitcherLineEndColor()
    {
        return _switcherLineEndColor;
    }

    public static CameraMovement getMainCamera()
    {
        return mainCameraMovement;
    }

    public static void pauseCamera()
    {
        if (mainCameraMovement)
        {
            mainCameraMovement.controlActive = false;
        }
    }

    public static void playCamera()
    {
        if (mainCameraMovement)
        {
            mainCameraMovement.controlActive = true;
        }
    }

    /// <summary>
    /// Appends one point to the line renderer by growing its vertex count by one and writing the
    /// new last position. It returns false and draws nothing when no renderer exists.
    /// </summary>
    public static bool drawLine(Vector3 point)
    {
        if (!lineRenderer)
        {
            return false;
        }
        lineRenderer.SetVertexCount(lengthOfLineRenderer + 1);
        lineRenderer.SetPosition(lengthOfLineRenderer, point);
        lengthOfLineRenderer++;
        return true;
    }

    public static float getCatchZoneSize()
    {
        return catchZoneSize;
    }

    public static float getCatchZonePointSize()
    {
        return catchZonePointSize;
    }

    /// <summary>
    /// Bit masks are built as 1 shifted by the layer index, so a layer at index 8 gives a mask of
    /// 256. Unit masks and UI culling masks come straight from the inspector fields.
    /// </summary>
    private void putLayers()
    {
        unitLayerBitMask = (int)_unitLayerBitMask;
        unitsLayerBitMask = (int)_unitsLayerBitMask;
        unitLayer = LayerMask.NameToLayer(_unitLayer);
        unitsLayer = LayerMask.NameToLayer(_unitsLayer);
        buildingLayerBitMask = 1 << LayerMask.NameToLayer("Building");
        buildingLayer = LayerMask.NameToLayer("Building");
        pathLayerBitMask = 1 << LayerMask.NameToLayer("PathPoint");
        pathLayer = LayerMask.NameToLayer("PathPoint");
        terrainLayerBitMask = 1 << LayerMask.NameToLayer("Terrain");
        terrainLayer = LayerMask.NameToLayer("Terrain");
        terrainObjectsLayerBitMask = 1 << LayerMask.NameToLayer("TerrainObjects");
        terrainObjectsLayer = LayerMask.NameToLayer("TerrainObjects");
        terrainDragLayerBitMask = 1 << LayerMask.NameToLayer("TerrainDrag");
        terrainDragLayer = LayerMask.NameToLayer("TerrainDrag");
        terrainPointLayerBitMask = 1 << LayerMask.NameToLayer("TerrainPoint");
        terrainPointLayer = LayerMask.NameToLayer("TerrainPoint");
        trebuchetPlaceLayerBitMask = 1 << LayerMask.NameToLayer("TrebuchetPlace");
        trebuchetPlaceLayer = LayerMask.NameToLayer("TrebuchetPlace");
        workerTreeLayerBitMask = 1 << LayerMask.NameToLayer("WorkerTree");
        workerTreeLayer = LayerMask.NameToLayer("WorkerTree");
        uiCameraCullingMaskGameMenu = (int)_uiCameraCullingMaskGameMenu;
        uiCameraCullingMaskBuilding = (int)_uiCameraCullingMaskBuilding;
        uiCameraCullingMask = (int)_uiCameraCullingMask;
    }

    /// <summary>
    /// Runs first-load setup directly on the App found in the scene, without waiting for the event.
    /// </summary>
    public static void initialize()
    {
        (FindObjectOfType(typeof(App)) as App).OnFirstLoad();
    }

    /// <summary>
    /// Caches panel transforms found by tag, or by scene path for the switchers. A missing object
    /// leaves the previous value in place.
    /// </summary>
    public static void InitPanels()
    {
        GameObject obj = null;
        obj = GameObject.FindWithTag("MinimapLineBarsPanel");
        if (obj != null)
        {
            barsPanel = obj.transform;
        }
        obj = GameObject.FindWithTag("MinimapLineBarsPanel3D");
        if (obj != null)
        {
            barsPanel3D = obj.transform;
        }
        obj = GameObject.FindWithTag("TrebuchetPlace");
        if (obj != null)
        {
            trebuchetPlace = obj.transform;
        }
        obj = GameObject.FindWithTag("UnitsPanel");
        if (obj != null)
        {
            unitsPanel = obj.transform;
        }
        obj = GameObject.FindWithTag("TowersPanel");
        if (obj != null)
        {
            towersPanel = obj.transform;
        }
        obj = GameObject.Find("/LevelPath/Switchers");
        if (obj != null)
        {
            switchersPanel = obj.transform;
        }
        obj = null;
    }

    /// <summary>
    /// Order matters: putLayers must fill the culling masks and the camera rig must be found before
    /// normalView, which reads both. gamePoint keeps the rig's starting height.
    /// </summary>
    public virtual void OnFirstLoad()
    {
        unitsList = new List<UnitCommon>();
        gameEnds = false;
        inGame = true;
        putLayers();
        mainCamera = GameObject.FindWithTag("MainCamera").camera;
        GameObject uiCameraGO = GameObject.FindWithTag("UICamera");
        if (uiCameraGO != null)
        {
            uiCamera = uiCameraGO.camera;
        }
        _switcherLineStartColor = switcherLineStartColor;
        _switcherLineEndColor = switcherLineEndColor;
        CameraMovement mainMoveCamera = FindObjectOfType(typeof(CameraMovement)) as CameraMovement;
        if (mainMoveCamera != null)
        {
            mainCameraObject = mainMoveCamera.transform;
            mainCameraMovement = mainMoveCamera;
            gamePoint = mainCameraObject.position.y;
        }
        normalView();
    }

    /// <summary>
    /// Random.Range with integers excludes the upper bound, so a miss has a chance of 1 in (10 ×
    /// agility − 1); agility 1 draws from 1 to 9, giving a 1 in 9 chance.
    /// </summary>
    public static bool isMiss(int agility)
    {
        return UnityEngine.Random.Range(1, (10 * agility)) == 1;
    }

    /// <summary>
    /// The level is divided as a float, so level 3 with damage 10 and the default factor 2 gives 10
    /// × 1.5 = 15, while level 1 gives 5.
    /// </summary>
    public static float getHitDamage(int level, float damage)
    {
        return damage * (level / levelFactor);
    }

    /// <summary>
    /// Every get…Layer(bool) pair follows this pattern: false returns the layer index, true or no
    /// argument returns its bit mask.
    /// </summary>
    public static int getTerrainPointLayer(bool bitMask)
    {
        return !bitMask ? terrainPointLayer : getTerrainPointLayer();
    }

    public static int getTerrainPointLayer()
    {
        return terrainPointLayerBitMask;
    }

    public static int getTerrainObjectsLayer(bool bitMask)
    {
        return !bitMask ? terrainObjectsLayer : getTerrainObjectsLayer();
    }

    public static int getTerrainObjectsLayer()
    {
        return terrainObjectsLayerBitMask;
    }

    public static int getTerrainLayer(bool bitMask)
    {
        return !bitMask ? terrainLayer : getTerrainLayer();
    }

    public static int getTerrainLayer()
    {
        return terrainLayerBitMask;
    }

    public static int getTerrainDragLayer(bool bitMask)
    {
        return !bitMask ? terrainDragLayer : getTerrainDragLayer();
    }

    public static int getTerrainDragLayer()
    {
        return terrainDragLayerBitMask;
    }

    public static int getPathLayer(bool bitMask)
    {
        return !bitMask ? pathLayer : getPathLayer();
    }

    public static int getPathLayer()
    {
        return pathLayerBitMask;
    }

    public static int getUnitsLayer(bool bitMask)
    {
        return !bitMask ? unitsLayer : getUnitsLayer();
    }

    public static int getUnitsLayer()
    {
        return unitsLayerBitMask;
    }

    public static int getUnitLayer(bool bitMask)
    {
        return !bitMask ? unitLayer : getUnitLayer();
    }

    public static int getUnitLayer()
    {
        return unitLayerBitMask;
    }

    public static int getBuildingLayer(bool bitMask)
    {
        return !bitMask ? buildingLayer : getBuildingLayer();
    }

    public static int getBuildingLayer()
    {
        return buildingLayerBitMask;
    }

    public static int getTrebuchetPlaceLayer(bool bitMask)
    {
        return !bitMask ? trebuchetPlaceLayer : getTrebuchetPlaceLayer();
    }

    public static int getTrebuchetPlaceLayer()
    {
        return trebuchetPlaceLayerBitMask;
    }

    /// <summary>
    /// Needs instance to be set by Awake, since the mask lives on the scene object.
    /// </summary>
    public static int getEnvironmentLayers()
    {
        return (int)instance.environmentLayers;
    }

    public static int getWorkerTreeLayer(bool bitMask)
    {
        return !bitMask ? workerTreeLayer : getWorkerTreeLayer();
    }

    public static int getWorkerTreeLayer()
    {
        return workerTreeLayerBitMask;
    }

    /// <summary>
    /// Compares against the local player's id, 1 by default; isMe performs the same comparison.
    /// </summary>
    public static bool isMine(int pid)
    {
        return playerId == pid;
    }

    public static int getPlayerId()
    {
        return playerId;
    }

    public static bool isMe(int playerId)
    {
        return App.playerId == playerId;
    }

    [Serializable]
    public enum GodMode : int
    {
        None,
        All,
        AllWithoutTrebuchet,
        AllEnemies,
        AllFriends,
    }
}
