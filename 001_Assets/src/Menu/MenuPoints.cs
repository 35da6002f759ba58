/*
 * Drives the level map in the menu. Each direct child is a level point, and its "Button" child
 * holds a ButtonLevelWindow level id. updatePoints marks each point completed, next or disabled
 * from secure saved flags, and records the last completed position for centering. showWindow saves
 * the level and its reward for the current difficulty, then opens the level chooser, whose events
 * start single or multiplayer loading through the loader scene. One static instance is kept, and
 * on enable a hero map prompt may appear for an unplayed item found during the point update.
 */
using System;
using System.Collections;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class MenuPoints : MonoBehaviourExt
{

	/// <summary>
	/// Set in Awake and again in Start, and cleared in OnDestroy. updatePoints does nothing while
	/// it is null.
	/// </summary>
	[NonSerialized]
	public static MenuPoints instance;

	private Window window;

	private Window multiplayerWindow;

	/// <summary>
	/// Stops showWindow from reopening until the window's OnHide callback clears it.
	/// </summary>
	private bool shown;

	public bool _enabled;

	private MapItem currentMapItem;

	private int currentDif;

	private int currentLevelId;

	public UIDraggablePanel dragPanel;

	/// <summary>
	/// Local position of the last point found completed in updatePoints' child order. It is shifted
	/// left by half the screen width, with y and z zeroed, and centerToMap reads its x.
	/// </summary>
	public Vector3 lastCompletedPosition;

	/// <summary>
	/// Parallel to objects: when levels[i] is completed, objects[i] is deactivated, so objects
	/// needs at least as many entries as levels.
	/// </summary>
	public int[] levels;

	public GameObject[] objects;

	/// <summary>
	/// Records whether OnEnableStart opened the hero map window, so OnToggleDo(false) reshows it
	/// only in that case.
	/// </summary>
	private bool heroMapWinShown;

	private Window heroMapWin;

	/// <summary>
	/// The last HeroMapItem matched while completed points are processed. Later matches overwrite
	/// earlier ones, and a failed search keeps the old value.
	/// </summary>
	private HeroMapItem lastCompletedFound;

	public MenuPoints()
	{
		this.lastCompletedPosition = Vector3.zero;
	}

	/// <summary>
	/// Runs while enabled; it starts multiplayer loading on the live instance.
	/// </summary>
	public virtual void OnNetworkSolutionLoad()
	{
		if (instance != null)
		{
			this.StartCoroutine_Auto(instance.loadLevelMulti());
		}
	}

	/// <summary>
	/// A second MenuPoints destroys its own game object, so the first stays as the instance.
	/// </summary>
	public virtual void Awake()
	{
		if (instance != null)
		{
			UnityEngine.Object.Destroy(gameObject);
		}
		else
		{
			instance = this;
		}
	}

	/// <summary>
	/// Handles OnEvent for both windows. PlayerAsBot is reset to 0 on every event and set to 1 only
	/// for startSingleBot.
	/// </summary>
	public virtual void onEvent(Window win, string buttonName)
	{
		if (buttonName == "close")
		{
			if (win != null)
			{
				win.hide();
			}
		}
		PlayerPrefsExt.SetInt("PlayerAsBot", 0);
		if (buttonName == "startSingleBot")
		{
			PlayerPrefsExt.SetInt("PlayerAsBot", 1);
			// Renaming the button lets startSingleBot fall into the startSingle branch below with
			// the bot flag already set.
			buttonName = "startSingle";
		}
		if (buttonName == "startSingle")
		{
			if (win != null)
			{
				win.hide();
			}
			this.StartCoroutine_Auto(this.loadLevelSingle());
		}
		if (buttonName == "startMulti")
		{
			if (win != null)
			{
				win.hide();
			}
			this.StartCoroutine_Auto(this.loadLevelMulti());
		}
		// Recomputes rewards for the open map after the difficulty changes. It does nothing once
		// onHide has cleared currentMapItem.
		if (buttonName == "changeDifficulty")
		{
			this.updateLevelResources(this.currentMapItem);
		}
	}

	public virtual IEnumerator loadLevelSingle()
	{
		// The scene load happens one second into a two-second fade.
		Transition.play(TransitionStyle.Fade, 2f, true);
		yield return new WaitForSeconds(1f);
		PlayerPrefsExt.SetInt("LevelMulti", 0);
		Application.LoadLevel("loader");
	}

	public virtual IEnumerator loadLevelMulti()
	{
		Transition.play(TransitionStyle.Fade, 2f, true);
		yield return new WaitForSeconds(1f);
		PlayerPrefsExt.SetInt("LevelMulti", 1);
		// Writes preferences to disk before the scene change.
		PlayerPrefs.Save();
		// Unsubscribes before loading so that a later network load event does not start a second
		// load.
		GlobalEventsExt.OnNetworkSolutionLoad -= new GlobalEventsExt.OnNetworkSolutionLoadEventHandler(this.OnNetworkSolutionLoad);
		Application.LoadLevel("loader");
	}

	private void onHide()
	{
		this.currentMapItem = null;
		this.shown = false;
	}

	public virtual void showMultiplayerWindow(int levelId)
	{
		this.multiplayerWindow.show();
	}

	/// <summary>
	/// The shown guard drops calls while the chooser is open. Both network modes are cleared and
	/// SelectedLevel is stored locally before the window opens and its rewards are filled.
	/// </summary>
	public virtual void showWindow(int levelId)
	{
		if (this.shown)
		{
			return;
		}
		this.shown = true;
		MapItem mapInfo = Maps.getMapInfo(levelId);
		mapInfo.publish();
		NetworkSolutionView.skirmishMode = false;
		NetworkSolutionView.onlineMode = false;
		PlayerPrefsExt.SetInt("SelectedLevel", mapInfo.levelId, PlayerPrefsExt.SetType.Local);
		this.window.setText(mapInfo.title);
		this.currentMapItem = mapInfo;
		this.window.show();
		this.updateLevelResources(mapInfo);
	}

	/// <summary>
	/// Reads LevelDifficulty (default 0) and mines that difficulty's resources for the level into a
	/// fresh PlayerResources. It then stores the play count and the gem and gold rewards securely.
	/// In the LevelsChooser5 text, "##" becomes gold and "%%" becomes gems: "Win ## gold, %% gems"
	/// with 50 gold and 3 gems gives "Win 50 gold, 3 gems".
	/// </summary>
	private void updateLevelResources(MapItem mapItem)
	{
		if (RuntimeServices.EqualityOperator(mapItem, null))
		{
			return;
		}
		int intDifficulty = PlayerPrefsExt.GetInt("LevelDifficulty", 0);
		this.currentDif = intDifficulty;
		this.currentLevelId = mapItem.levelId;
		int playTime = Skills.getPlayTime(mapItem.levelId, intDifficulty);
		PlayerResources playerResources = new PlayerResources();
		playerResources.mining(Maps.getLevelResources(intDifficulty, mapItem.levelId));
		PlayerPrefsExt.SetIntSecure("CurrentLevel.playingTimes", playTime);
		PlayerPrefsExt.SetIntSecure("CurrentLevel.reward.gems.value", playerResources.gems);
		PlayerPrefsExt.SetIntSecure("CurrentLevel.reward.gold.value", playerResources.gold);
		string levelReward = Localization.instance.Get("LevelsChooser5");
		PlayerPrefsExt.SetString("CurrentLevel.reward.string", levelReward.Replace("##", playerResources.gold.ToString()).Replace("%%", playerResources.gems.ToString()));
	}

	/// <summary>
	/// The key is "Level"+id+"Completed", for example "Level7Completed". Only a stored 1 counts as
	/// completed.
	/// </summary>
	public static bool isLevelCompleted(int levelId)
	{
		return PlayerPrefsExt.GetIntSecure(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Level", levelId), "Completed"), 0) == 1;
	}

	/// <summary>
	/// Ids of 0 or below are ignored. The flag is saved securely and also set on the service user's
	/// properties.
	/// </summary>
	public static void setLevelCompleted(int levelId)
	{
		if (levelId > 0)
		{
			PlayerPrefsExt.SetIntSecure(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Level", levelId), "Completed"), 1);
			MEService.Service.user.properties.setValue(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Level", levelId), "Completed"), 1);
		}
	}

	public virtual void Start()
	{
		// Creates the hero map, level chooser and multiplayer windows. Both chooser windows route
		// OnHide and OnEvent back here.
		this.heroMapWin = Windows.createWindow(Windows.Type.HeroMap, new UnityScript.Lang.Array(new object[0]));
		this.heroMapWinShown = false;
		this.window = Windows.createWindow(Windows.Type.LevelsChooser, new UnityScript.Lang.Array(new object[0]));
		this.window.lockBackground();
		this.window.setBackgroundInactive();
		this.window.OnHide = new Action(this.onHide);
		this.window.OnEvent = new Action<Window, string>(this.onEvent);
		this.multiplayerWindow = Windows.createWindow(Windows.Type.MultiplayerMatching, new UnityScript.Lang.Array(new object[0]));
		this.multiplayerWindow.lockBackground();
		this.multiplayerWindow.setBackgroundInactive();
		this.multiplayerWindow.OnHide = new Action(this.onHide);
		this.multiplayerWindow.OnEvent = new Action<Window, string>(this.onEvent);
		MenuPoints.instance = this;
		// Points are refreshed before OnEnableStart, so centerToMap and the hero map check use
		// this pass's lastCompletedPosition and lastCompletedFound.
		MenuPoints.updatePoints();
		this.OnEnableStart();
	}

	public static void updatePoints()
	{
		if (instance == null)
		{
			return;
		}
		int i = 0;
		// Passing true includes inactive objects. The parent test below keeps only direct
		// children, which skips the root and each point's own parts.
		Component[] children = instance.GetComponentsInChildren(typeof(Transform), true);
		int count = children.Length;
		for (; i < count; i++)
		{
			if (((Transform)(children[i])).parent == instance.transform)
			{
				// This overload also hides that level's zone objects through openZone.
				if (instance.isLevelCompleted((Transform)(children[i])))
				{
					instance.setPointActive((Transform)(children[i]));
					instance.setPointCompleted((Transform)(children[i]));
					instance.hidePointNew((Transform)(children[i]));
					instance.lastCompletedPosition = ((Transform)(children[i])).localPosition;
					// For example, a point at local x 900 on a 1280-wide screen gives x 260.
					instance.lastCompletedPosition.x -= Screen.width / 2f;
					instance.lastCompletedPosition.y = 0f;
					instance.lastCompletedPosition.z = 0f;
				}
				else if (instance.isNextLevel((Transform)(children[i])))
				{
					instance.setPointActive((Transform)(children[i]));
					instance.showPointNew((Transform)(children[i]));
				}
				else
				{
					instance.setPointDisabled((Transform)(children[i]));
					instance.hidePointNew((Transform)(children[i]));
				}
			}
		}
	}

	public virtual void centerToMap()
	{
		float posX = this.lastCompletedPosition.x;
		// The stored x becomes a fraction of the panel's bounds width; the *100 and /100 cancel.
		// For example, 260 over a 2600 width gives 0.1.
		this.dragPanel.relativePositionOnReset.x = posX * 100f / this.dragPanel.bounds.size.x / 100f;
	}

	/// <summary>
	/// When shown is true the hero map window is hidden. When it is false, the window reappears
	/// only if OnEnableStart opened it.
	/// </summary>
	public virtual void OnToggleDo(bool shown)
	{
		if (shown)
		{
			if (this.heroMapWin != null)
			{
				this.heroMapWin.hide();
			}
		}
		else
		{
			if (this.heroMapWin != null && this.heroMapWinShown)
			{
				this.heroMapWin.show();
			}
		}
	}

	public virtual void OnEnableStart()
	{
		this.centerToMap();
		this.heroMapWinShown = false;
		if (!RuntimeServices.EqualityOperator(this.lastCompletedFound, null))
		{
			// Prompts only for an item with no play time at its difficulty; played items return
			// early.
			int totalPlayTime = Skills.getPlayTime(this.lastCompletedFound.mapId, this.lastCompletedFound.getIntDifficulty());
			if (totalPlayTime > 0)
			{
				return;
			}
			int heroMapCount = 0;
			// HeroMapCount is the number of HeroMap texts, and one is picked at random. A missing
			// or non-numeric value leaves 0, and nothing is shown.
			int.TryParse(Localization.instance.Get("HeroMapCount"), out heroMapCount);
			if (heroMapCount > 0)
			{
				MapItem mapItem = Maps.getMapInfo(this.lastCompletedFound.mapId);
				string text = Localization.instance.Get(RuntimeServices.op_Addition("HeroMap", UnityEngine.Random.Range(0, heroMapCount)));
				string heroDif = Localization.instance.Get(RuntimeServices.op_Addition("HeroMapDif", this.lastCompletedFound.getIntDifficulty()));
				// "##" becomes the map id, "%%" the map title and "@@" the localized difficulty
				// text.
				text = text.Replace("##", this.lastCompletedFound.mapId.ToString());
				text = text.Replace("%%", mapItem.title);
				text = text.Replace("@@", heroDif);
				this.heroMapWin.setText(text);
				this.heroMapWin.show();
				this.heroMapWinShown = true;
			}
		}
	}

	public virtual void OnEnable()
	{
		GlobalEventsExt.OnNetworkSolutionLoad += new GlobalEventsExt.OnNetworkSolutionLoadEventHandler(this.OnNetworkSolutionLoad);
		// heroMapWin is null before Start, so the first enable skips OnEnableStart and Start calls
		// it instead.
		if (this.heroMapWin != null)
		{
			this.OnEnableStart();
		}
		this._enabled = true;
	}

	public virtual void OnDisable()
	{
		// Removing a new delegate with the same target and method unsubscribes the handler added
		// in OnEnable.
		GlobalEventsExt.OnNetworkSolutionLoad -= new GlobalEventsExt.OnNetworkSolutionLoadEventHandler(this.OnNetworkSolutionLoad);
		if (this.heroMapWin != null)
		{
			this.heroMapWin.hide();
		}
		this._enabled = false;
	}

	public virtual bool isLevelCompleted(Transform point)
	{
		ButtonLevelWindow button = ((ButtonLevelWindow)((point.Find("Button")).GetComponent(typeof(ButtonLevelWindow))));
		if (isLevelCompleted(button.levelId))
		{
			this.openZone(button.levelId);
			return true;
		}
		return false;
	}

	private void openZone(int levelId)
	{
		int i = 0;
		int count = this.levels.Length;
		for (; i < count; i++)
		{
			if (this.levels[i] == levelId)
			{
				this.objects[i].SetActive(false);
			}
		}
	}

	public virtual bool isNextLevel(Transform point)
	{
		ButtonLevelWindow button = ((ButtonLevelWindow)((point.Find("Button")).GetComponent(typeof(ButtonLevelWindow))));
		// Level 1 has no predecessor and is always next. Any other level needs level id-1
		// completed.
		return button.levelId - 1 != 0 ? isLevelCompleted(button.levelId - 1) : true;
	}

	public virtual void setPointDisabled(Transform point)
	{
		this.setPointBackIcon(point, 2);
		// Disabled points also deactivate their button, so they cannot be clicked.
		this.setPointActiveIcon(point, 0, 0);
		((point.Find("Button")).gameObject).SetActive(false);
	}

	/// <summary>
	/// dif is one more than the highest difficulty with play time, checked from 0 to 2. Play time
	/// only at difficulty 1 gives 2, and no play time gives 0.
	/// </summary>
	public virtual void setPointCompleted(Transform point)
	{
		ButtonLevelWindow button = ((ButtonLevelWindow)((point.Find("Button")).GetComponent(typeof(ButtonLevelWindow))));
		int playTime = Skills.getPlayTime(button.levelId, 0);
		int playTime1 = Skills.getPlayTime(button.levelId, 1);
		int playTime2 = Skills.getPlayTime(button.levelId, 2);
		int dif = 0;
		if (playTime > 0)
		{
			dif = 1;
		}
		if (playTime1 > 0)
		{
			dif = 2;
		}
		if (playTime2 > 0)
		{
			dif = 3;
		}
		this.setPointBackIcon(point, 1);
		this.setPointActiveIcon(point, 1, dif);
		// dif-1 turns the count back into the highest played difficulty index.
		this.lastCompletedLevel(button.levelId, dif);
	}

	public virtual void setPointActive(Transform point)
	{
		this.setPointBackIcon(point, 2);
		this.setPointActiveIcon(point, 2, 0);
		((point.Find("Button")).gameObject).SetActive(true);
	}

	/// <summary>
	/// Same as setPointActive, plus a ping-pong scale tween to 1.1 times over 0.8 seconds on the
	/// Active sprite. hidePointNew destroys that tween component.
	/// </summary>
	public virtual void showPointNew(Transform point)
	{
		this.setPointBackIcon(point, 2);
		this.setPointActiveIcon(point, 2, 0);
		((point.Find("Button")).gameObject).SetActive(true);
		GameObject go = (point.Find("Active")).gameObject;
		TweenScale tpScale = TweenScale.Begin(go, 0.8f, (go.transform.localScale * 1.1f));
		tpScale.style = UITweener.Style.PingPong;
	}

	public virtual void hidePointNew(Transform point)
	{
		UnityEngine.Object.Destroy(((TweenScale)((point.Find("Active")).GetComponent(typeof(TweenScale)))));
	}

	/// <summary>
	/// Builds "fire1player"+n, for example "fire1player2" for n=2. An n of 0 gives "empty".
	/// </summary>
	private void setPointBackIcon(Transform point, int playerId)
	{
		UISlicedSprite sprite = ((UISlicedSprite)((point.Find("Back")).GetComponent(typeof(UISlicedSprite))));
		if (playerId == 0)
		{
			sprite.spriteName = "empty";
			return;
		}
		sprite.spriteName = RuntimeServices.op_Addition("fire1player", playerId);
	}

	/// <summary>
	/// Builds "flag"+dif+"player"+playerId. playerId 2 forces dif to 1, so active points show
	/// "flag1player2", while completed ones show, for example, "flag3player1".
	/// </summary>
	private void setPointActiveIcon(Transform point, int playerId, int dif)
	{
		UISlicedSprite sprite = ((UISlicedSprite)((point.Find("Active")).GetComponent(typeof(UISlicedSprite))));
		if (playerId == 0)
		{
			sprite.spriteName = "empty";
		}
		else
		{
			if (playerId == 2)
			{
				dif = 1;
			}
			sprite.spriteName = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("flag", dif), "player"), playerId);
		}
	}

	private void lastCompletedLevel(int levelId, int dif)
	{
		HeroMapItem heroMapItem = HeroMap.Search(levelId, dif - 1);
		if (!RuntimeServices.EqualityOperator(heroMapItem, null))
		{
			this.lastCompletedFound = heroMapItem;
		}
	}

	/// <summary>
	/// The instance is cleared only if it is this component, so destroying a duplicate from Awake
	/// leaves the first in place.
	/// </summary>
	public virtual void OnDestroy()
	{
		GlobalEventsExt.OnNetworkSolutionLoad -= new GlobalEventsExt.OnNetworkSolutionLoadEventHandler(this.OnNetworkSolutionLoad);
		if (instance == this)
		{
			instance = null;
		}
	}
}
