/*
 * Runs one player's side of a match: the resource display, the trebuchet reload cycle, the castle
 * icon on the top bar, and the popup windows for villages, turret building and turret upgrade or
 * sale. init and initOnPlay set up resources, wire UI event receivers to this object and locate
 * the castle icon; after that, Update keeps the wood label in sync and drains the trebuchet reload
 * each frame. For turrets, a show method records the chosen place's view ID and opens a window. A
 * choice then checks and spends wood and broadcasts Players.buildTurretRPC. buildTurretRPC
 * resolves the place and buildTurret spawns the tower. The turret and village selection fields are
 * shared by every window method and cleared when a window hides, so show, choose and hide must run
 * in that order.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Per-player controller; the overrides of OnEnable, OnDisable, Update and init come from
/// IgnoreTime.
/// </summary>
[System.Serializable]
public class PlayerMain : IgnoreTime {
	/// <summary>
	/// Compared with 1 in initOnPlay to pick which castle is the target, and passed to
	/// Players.isBot and to every Skills lookup.
	/// </summary>
	public int playerId;
	public bool bot;

	public Transform resourcesPanel;
	/// <summary>
	/// mainObject and manaObject also act as switches: init wires the resource and turret UI only
	/// when manaObject is set, and Update runs the trebuchet countdown only when mainObject is set.
	/// </summary>
	public Transform mainObject;
	public Transform manaObject;
	public Transform unitsObject;
	public Transform panelTurrets;
	public Transform panelVillages;
	public Transform panelUpgradesTurrets;
	public Transform upgradesPanel;
	public Transform topPanel;
	public LinkerCastleIcon linkerCastleIcon;
	UILabel manaLabel;
	/// <summary>
	/// Found in init under resourcesPanel; while it stays null, Update skips the wood refresh
	/// entirely.
	/// </summary>
	UILabel woodLabel;

	public Color color;
	/// <summary>
	/// Resolved by name through LayerMask.NameToLayer in getUnitsLayer and getBuildingsLayer, as
	/// opposed to the inspector masks below.
	/// </summary>
	public string playerUnitsLayerString = "Unit";
	public string playerBuildingsLayerString = "Building";
	public LayerMask playerUnitsLayer;
	public LayerMask playerBuildingsLayer;
	public LayerMask playerUnitLayer;
	public LayerMask enemiesLayers;
	public bool reverse;
	public PlayerResources resources;
	/// <summary>
	/// Copied into resources.manaMax during init; addMaxMana and removeMaxMana shift that copy
	/// later.
	/// </summary>
	public int manaMaxValue = 100;
	public Material colorMaterial;

	public int productionGroupCounter;
	public Transform resourcesPanelContainer;
	public GameObject resourcesPanelNuts;
	public Transform trebuchetPlace;

	ComputerBotMain computerBotMain;

	BuildingMain buildingMain;


	/// <summary>
	/// Squared XZ distance from the nearest point reported so far to toCastle; starts at MaxValue
	/// so the first report always wins.
	/// </summary>
	private float closestUnitDistance = float.MaxValue;
	/// <summary>
	/// Straight-line distance between the two castles, set in initOnPlay and used as the full
	/// length of the icon's progress bar.
	/// </summary>
	private float castlesDistance;
	private Vector3 toCastle;

	/// <summary>
	/// Most updaters below return early while this is null, so it has to be set before the timer
	/// and minimap calls do anything.
	/// </summary>
	public virtual BuildingMain getBuildingMain() {
		return buildingMain;
	}

	public virtual void setBuildingMain(BuildingMain buildingMain) {
		this.buildingMain = buildingMain;
	}

	/// <summary>
	/// Subscribes on enable and removes on disable; the removal works because a freshly built
	/// delegate for the same target and method compares equal to the one added.
	/// </summary>
	public override void OnEnable() {
		GlobalEventsExt.OnAchievementMake += new GlobalEventsExt.OnAchievementMakeEventHandler(this.OnAchievementMake);
		GlobalEventsExt.OnLoad += new GlobalEventsExt.OnLoadEventHandler(OnLoad);
	}

	public override void OnDisable() {
		GlobalEventsExt.OnAchievementMake -= new GlobalEventsExt.OnAchievementMakeEventHandler(this.OnAchievementMake);
		GlobalEventsExt.OnLoad -= new GlobalEventsExt.OnLoadEventHandler(OnLoad);
	}

	/// <summary>
	/// init enumerates trebuchetPlace's children when manaObject is set, so this field must be
	/// non-null by then.
	/// </summary>
	void OnLoad() {
		trebuchetPlace = App.trebuchetPlace;
	}

	public virtual void OnPlayGame() {
		// Slides the nuts panel to y = 100 over half a second; OnPauseGame slides it back to y =
		// -50.
		TweenPosition.Begin(resourcesPanelNuts, 0.5f, new Vector3(-440, 100, 0));
	}

	public virtual void OnPauseGame() {
		TweenPosition.Begin(resourcesPanelNuts, 0.5f, new Vector3(-440, -50, 0));
	}

	/// <summary>
	/// needTime is an absolute Time.time deadline. For example, needTime 130 at Time.time 100 shows
	/// 30 seconds left. Once the deadline passes, App.win is called on every call that follows.
	/// Nothing happens without a linked castle icon.
	/// </summary>
	public virtual void updateTimer(float needTime) {
		if (buildingMain == null) {
			return;
		}
		if (linkerCastleIcon != null) {
			float timeLeft = needTime - Time.time;
			if (timeLeft > 0) {
				linkerCastleIcon.setTimer(Misc.formatTime(timeLeft));
			} else {
				App.win();
			}
		}
	}

	/// <summary>
	/// Forgets the best distance so far and reseeds it with this player's building position,
	/// putting the icon back at that building's progress.
	/// </summary>
	public virtual void resetMinimapPoint() {
		if (buildingMain == null) {
			return;
		}
		closestUnitDistance = float.MaxValue;
		updateMinimapPoint(buildingMain.transform.position);
	}

	/// <summary>
	/// Keeps only the closest point yet seen. If the castles are 100 apart and a unit comes within
	/// 30 (squared 900), setPoint(70, 100) is sent. Farther points are ignored until
	/// resetMinimapPoint runs, so the marker only moves forward.
	/// </summary>
	public virtual void updateMinimapPoint(Vector3 point) {
		if (buildingMain == null) {
			return;
		}
		if (linkerCastleIcon != null) {
			float distance = Misc.SqrDistanceXZ(point, toCastle);
			if (distance < closestUnitDistance) {
				closestUnitDistance = distance;
				linkerCastleIcon.setPoint(castlesDistance - Mathf.Sqrt(closestUnitDistance), castlesDistance);
			}
		}
	}

	public virtual void updateMinimap() {
		if (buildingMain == null) {
			return;
		}
		if (linkerCastleIcon != null) {
			// Shows the remaining castle capacity; for example, max 10 with 3 inside shows 7.
			linkerCastleIcon.setText(buildingMain.castleUnitsMax - buildingMain.castleUnitsInside);
		}
	}

	/// <summary>
	/// The first value stored for a key wins; addVillage ignores duplicates and raises OnVillageAdd
	/// only for a new key.
	/// </summary>
	private Dictionary<VillageMain.SpecialKey, float> villages = new Dictionary<VillageMain.SpecialKey, float>();

	public virtual void addVillage(VillageMain.SpecialKey key, float value) {
		if (villages.ContainsKey(key) == true) {
			return;
		}
		villages.Add(key, value);
		GlobalEvents.OnVillageAdd();
	}

	public virtual void removeVillage(VillageMain.SpecialKey key) {
		if (villages.ContainsKey(key) == false) {
			return;
		}
		villages.Remove(key);
	}

	/// <summary>
	/// Returns 0 for an unknown key. Otherwise it round-trips the stored float through ToString and
	/// TryParse, which also yields 0 if the parse fails.
	/// </summary>
	public virtual float getVillage(VillageMain.SpecialKey key) {
		if (villages.ContainsKey(key) == false) {
			return 0;
		} else {
			float value = 0;
			float.TryParse(villages[key].ToString(), out value);
			return value;
		}
	}

	/// <summary>
	/// Shows a popup only for a human player whose building has its GUI active while the game is
	/// still running. Unknown keys show nothing. The window closes itself via show(3).
	/// </summary>
	public virtual void OnAchievementMake(string key) {
		if (Players.isBot(playerId) == true) {
			return;
		}
		if (buildingMain.activeGUI == false) {
			return;
		}
		if (App.isGameEnds() == true) {
			return;
		}

		AchievementConfigItem achievement = AchievementsConfig._achievements.getItem(key);
		if (achievement != null) {
			Window window = Windows.createWindow(Windows.Type.Achievement, new UnityScript.Lang.Array());
			window.setHeader(achievement.getTitle());
			window.setText(achievement.getDescription());
			window.setIcon(achievement.getIcon());
			window.show(3);
		}
	}

	/// <summary>
	/// Must run after the castles in Players exist. It takes the first LinkerCastleIcon under
	/// topPanel that has this playerId, measures the castle gap and aims toCastle at the opposing
	/// castle: castle2 for player 1, castle1 otherwise.
	/// </summary>
	public virtual void initOnPlay() {
		if (topPanel != null) {
			for (int i = 0, l = topPanel.GetComponentsInChildren(typeof(LinkerCastleIcon)).Length; i<l; i++) {
				if (((LinkerCastleIcon)topPanel.GetComponentsInChildren(typeof(LinkerCastleIcon))[i]).playerId == playerId) {
					linkerCastleIcon = ((LinkerCastleIcon)topPanel.GetComponentsInChildren(typeof(LinkerCastleIcon))[i]);
					break;
				}
			}

			castlesDistance = Vector3.Distance(Players.castle1.transform.position, Players.castle2.transform.position);
			if (playerId == 1) {
				toCastle = Players.castle2.transform.position;
			} else {
				toCastle = Players.castle1.transform.position;
			}
			updateMinimap();
		}
		// In an offline level with a timer, only player 1's icon stays, centred; the other
		// player's icon is disabled.
		if (NetworkSolutionView.onlineMode == false && Players.levelTimerSeconds > 0) {
			if (linkerCastleIcon != null) {
					if (playerId == 1) {
						linkerCastleIcon.setCenter();
					} else {
						linkerCastleIcon.disable();
					}
			}
		}
		if (buildingMain != null) {
			// Starts the win countdown from the current time with the level's timer length.
			buildingMain.setTimeToWin(Time.time, Players.levelTimerSeconds);
		}
	}

	/// <summary>
	/// Prepares resources, then the UI. The wood cap for a bot is read from player 1's skills, with
	/// 1000 as the default. The mana cap comes from manaMaxValue.
	/// </summary>
	public override void init() {
		if (Players.isBot(playerId) == true) {
			resources.bot = true;
		}
		resources.defaultLevel = PlayerInfo.getLevel();
		resources.start();

		int newPlayerId = playerId;
		if (Players.isBot(playerId) == true) {
			newPlayerId = 1;
		}
		resources.woodMax = Skills.getValue (newPlayerId, "resources.woodMax", 1000, SkillType.Plus);
		resources.manaMax = manaMaxValue;

		computerBotMain = GetComponent(typeof(ComputerBotMain)) as ComputerBotMain;

		if (mainObject) {
			// Calls OnPlayGame on App.playerMain, not necessarily on this instance.
			App.playerMain.OnPlayGame();
		}
		// With manaObject set, resourcesPanel, trebuchetPlace, panelTurrets and
		// panelUpgradesTurrets must all be assigned. Every EventSendMessage under the last three
		// is redirected to this gameObject so their messages arrive here.
		if (manaObject) {
			WoodLabelMark woodMark = ((WoodLabelMark)resourcesPanel.GetComponentInChildren(typeof(WoodLabelMark)));
			woodLabel = (UILabel)woodMark.GetComponent(typeof(UILabel));

			foreach(EventSendMessage esm in trebuchetPlace.GetComponentsInChildren(typeof(EventSendMessage))) {
				esm.receiver = gameObject;
			}

			foreach(EventSendMessage esm in panelTurrets.GetComponentsInChildren(typeof(EventSendMessage))) {
				esm.receiver = gameObject;
			}

			foreach(EventSendMessage esm in panelUpgradesTurrets.GetComponentsInChildren(typeof(EventSendMessage))) {
				esm.receiver = gameObject;
			}	

			trebuchetFilledSprite = manaObject.Find("Disabled").GetComponent(typeof(UIFilledSprite)) as UIFilledSprite;
		}
		// A Minus-type skill adjusts the reload time, starting from the inspector value (25
		// seconds by default).
		trebuchetIconReloadTime = Skills.getValue (playerId, "trebuchet.reload.time", trebuchetIconReloadTime, SkillType.Minus);
	}
	

	/// <summary>
	/// The button's StorageInt value is passed on as the castle to move the camera to; buttons
	/// without one do nothing.
	/// </summary>
	public virtual void viewToCastle(GameObject button) {
		StorageInt st = button.GetComponent(typeof(StorageInt)) as StorageInt;
		if (st) {
			Players.cameraToCastle(st.value);
		}
	}

	/// <summary>
	/// Starts at 0, so a nonzero starting wood refreshes the label on the first frame, while a
	/// starting wood of 0 waits for the first change.
	/// </summary>
	private int lastWoodValue;
	/// <summary>
	/// trebuchetIconValue runs from 1 (just fired) down to 0 (ready); trebuchetIconReloaded becomes
	/// true at 0 and stops the countdown.
	/// </summary>
	public bool trebuchetIconReloaded = false;
	public float trebuchetIconReloadTime = 25;
	public float trebuchetIconValue = 1;
	UIFilledSprite trebuchetFilledSprite;

	public override void Update() {
		if (woodLabel != null) {
			// Pushes wood changes to the building via OnResourcesChange and to the label, only on
			// frames where the amount differs.
			if (lastWoodValue != resources.wood) {
				lastWoodValue = resources.wood;
				buildingMain.OnResourcesChange();
				woodLabel.text = resources.wood.ToString();
			}
		}
		if (mainObject != null) {
			if (trebuchetIconReloaded == false) {
				// Drains by the frame's share of the reload time. With 25 seconds at 60 fps, each
				// frame removes about 0.00067, so the value reaches 0 after about 25 seconds.
				trebuchetIconValue -= Time.deltaTime / trebuchetIconReloadTime;
				if (trebuchetFilledSprite != null) {
					trebuchetFilledSprite.fillAmount = trebuchetIconValue;
				}
				// Clamps to 0 and sends the "Button" child's message once; the reloaded flag then
				// keeps this branch from running again.
				if (trebuchetIconValue <= 0) {
					trebuchetIconValue = 0;
					trebuchetIconReloaded = true;

					if (manaObject != null) {
						UIButtonMessage button = manaObject.Find("Button").GetComponent(typeof(UIButtonMessage)) as UIButtonMessage;
						if (button != null) {
							button.Send();
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Clears the waiting flag before firing, so a second touch cannot fire again; the slot index
	/// comes from Players.
	/// </summary>
	public virtual void OnTrebuchetPlaceTouch(Vector3 point) {
		if (Players.waitTrebuchetTarget == true) {
			Players.waitTrebuchetTarget = false;
			fireTrebuchetWorld(point, Players.trebuchetSlotIndex);
		}
	}

	/// <summary>
	/// Human players leave targeting mode. The countdown restarts at 1, and the "Disabled" child's
	/// message is sent, mirroring the "Button" message that Update sends on completion.
	/// </summary>
	public virtual void trebuchetIconReload() {
		if (Players.isBot(playerId) == false) {
			Players.StopTrebuchet();
		}

		trebuchetIconValue = 1;
		trebuchetIconReloaded = false;

		if (manaObject != null) {
			UIButtonMessage button = manaObject.Find("Disabled").GetComponent(typeof(UIButtonMessage)) as UIButtonMessage;
			if (button != null) {
				button.Send();
			}
		}
	}

	/// <summary>
	/// Ignored until reloaded. The fire event is raised only for human players, and the target must
	/// be set before fire. The reload restarts even when the building has no trebuchet.
	/// </summary>
	public virtual void fireTrebuchetWorld(Vector3 target, int trebuchetSlotIndex) {
		if (trebuchetIconReloaded == false) {
			return;
		}
		if (buildingMain.trebuchet != null) {
			if (Players.isBot(playerId) == false) {
				GlobalEvents.OnTrebuchetFire(trebuchetSlotIndex);
			}
			buildingMain.trebuchet.targetVector = target;
			buildingMain.trebuchet.fire(trebuchetSlotIndex);
		}
		trebuchetIconReload();
	}

	/// <summary>
	/// Shifts resources.manaMax directly by value; removeMaxMana does the reverse.
	/// </summary>
	public virtual void addMaxMana(int value) {
		resources.manaMax += value;
	}

	public virtual void removeMaxMana(int value) {
		resources.manaMax -= value;
	}

	/// <summary>
	/// Filled by buildTurretRPC just before buildTurret reads it; buildTurret depends on that
	/// order.
	/// </summary>
	private TurretInfo turretInfo;
	public NetworkSolutionViewID turretBuildingObjectViewID;

	void buildTurret(NetworkSolutionViewID viewID, bool towerUpgrade) {
		// Spawns the cached prefab 15 units below the place's position, with the place's rotation.
		GameObject obj = (GameObject)GameObject.Instantiate(ObjectCache.getCache(turretInfo.prefabPath) as GameObject, turretInfo.objectPosition + new Vector3(0, -15, 0), turretInfo.objectRotation);
		obj.name = "TurretPlayer" + playerId;
		obj.transform.parent = App.towersPanel;
		// getBuildingsLayer returns a layer index, which is what GameObject.layer expects.
		obj.layer = getBuildingsLayer();
	
		(obj.GetComponent(typeof(NetworkSolutionView)) as NetworkSolutionView).setViewID(viewID);
		(obj.GetComponent(typeof(EventSendMessage)) as EventSendMessage).receiver = gameObject;
		
		(obj.GetComponent(typeof(TurretBuilding)) as TurretBuilding).initialize(getBuildingMain(), turretInfo, towerUpgrade);

		GlobalEvents.OnUnitBuild(playerId, turretInfo.buildingMain as UnitCommon);

		obj = null;
	}

	/// <summary>
	/// chooseTurretProcessing blocks repeat clicks. The StorageBranch either builds a new tower or
	/// upgrades the current one, depending on which window is open, and the window is then closed.
	/// The guard is released by _chooseTurret.
	/// </summary>
	public virtual void chooseTurret(StorageBranch stBranch) {
		if (chooseTurretProcessing == true) {
			return;
		}
		chooseTurretProcessing = true;

		if (turretBuildSelected == true) {
			chooseTurret(stBranch.branchItem.getBranch(), stBranch.branchItem.getLevel());
		}

		if (turretUpgradeSelected == true) {
			StartCoroutine(upgradeTower(stBranch.branchItem));
		}

		hideTurretWindow();

		StartCoroutine(_chooseTurret());
	} 

	/// <summary>
	/// Waits until the hide coroutine has set hidingTurretWindow, then one more frame, before
	/// allowing another choice.
	/// </summary>
	IEnumerator _chooseTurret() {
		while(hidingTurretWindow == false) {
			yield return null;
		}
		yield return null;
		chooseTurretProcessing = false;
	}

	private bool chooseTurretProcessing = false;

	/// <summary>
	/// The catalog cost is adjusted by the "towers.cost" skill, checked, spent and reported. The
	/// build is then broadcast with a freshly allocated view ID for the new tower and the recorded
	/// place ID, with towerUpgrade false.
	/// </summary>
	public virtual void chooseTurret(int towerBranch, int towerIndex) {
		TurretInfo turretInfo = GlobalUnitList.getTower(towerBranch, towerIndex);

		PlayerResources cost = turretInfo.cost;
		if (resources.canSpent(Skills.getValue(playerId, "towers.cost", cost)) == true) {
			if (isTurretCanBuild() == true) {
				resources.spent(Skills.getValue(playerId, "towers.cost", cost));
				GlobalEvents.OnResourcesSpent(playerId, Skills.getValue(playerId, "towers.cost", cost));

				GlobalEvents.OnGateBuild(playerId, turretInfo);
				Players.buildTurretRPC(playerId, NSTargets.AllInCurrentGame, NS.allocateViewID(), turretBuildingObjectViewID, towerBranch, towerIndex, false);
			}
		}
	}

	/// <summary>
	/// Sale refund computed in turretUpgradeWindowUpdate and paid out by sellTower.
	/// </summary>
	int sellCostWood = 0;
	bool sellingTower = false;
	bool upgradingTower = false;

	/// <summary>
	/// Skips the build while the current turret's place reports working. Otherwise it resolves
	/// viewID either to a BuildingPlace directly or to a village place whose view ID has the same
	/// id. It then copies that place's position, rotation and village into a new TurretInfo priced
	/// with currentTurretFullCost, and spawns the tower under newID.
	/// </summary>
	public virtual void buildTurretRPC(NetworkSolutionViewID newID, NetworkSolutionViewID viewID, int towerBranch, int towerIndex, bool towerUpgrade) {
		if (turretCurrentInfo != null && turretCurrentInfo.place != null && turretCurrentInfo.place.turretBuilding.working == true) {
			return;
		}

		NetworkSolutionView obj = NetworkSolutionMain.Find(viewID) as NetworkSolutionView;

		turretInfo = new TurretInfo(GlobalUnitList.getTower(towerBranch, towerIndex), currentTurretFullCost);
		turretInfo.playerId = playerId;

		BuildingPlace buildingPlace = (obj.GetComponent(typeof(BuildingPlace)) as BuildingPlace);
		if (buildingPlace != null) {
			turretInfo.objectPosition = buildingPlace.transform.position;
			turretInfo.objectRotation = buildingPlace.transform.rotation;
			turretInfo.place = buildingPlace;
			turretInfo.villageMain = buildingPlace.villageMain;
		} else {
			VillageMain villageMain = obj.GetComponent(typeof(VillageMain)) as VillageMain;
			if (villageMain != null) {
				if (villageMain.buildingPlaces != null) {
					// buildingPlace is overwritten on each pass, but only a place whose id matches
					// viewID writes into turretInfo.
					foreach(BuildingPlace bp in villageMain.buildingPlaces) {
						buildingPlace = bp;
						if (viewID != null) {
							if (buildingPlace.NSView.getViewID() != null) {
								if (buildingPlace.NSView.getViewID().id == viewID.id) {
									turretInfo.objectPosition = buildingPlace.transform.position;
									turretInfo.objectRotation = buildingPlace.transform.rotation;
									turretInfo.place = buildingPlace;
									turretInfo.villageMain = buildingPlace.villageMain;
									break;
		}}}}}}}

		buildTurret(newID, towerUpgrade);
	}

	/// <summary>
	/// Uses the same two-way resolution as buildTurretRPC, via turretBuildingObjectViewID. It
	/// returns true only if the resolved place allows this player to build; an unresolved view
	/// gives false.
	/// </summary>
	public virtual bool isTurretCanBuild() {
		NetworkSolutionView view = NetworkSolutionMain.Find(turretBuildingObjectViewID) as NetworkSolutionView;
		if (view != null) {
			BuildingPlace buildingPlace = (view.GetComponent(typeof(BuildingPlace)) as BuildingPlace);
			if (buildingPlace != null) {
				if (buildingPlace.canBuild(playerId) == true) {
					return true;
				}
			} else {
				VillageMain villageMain = view.GetComponent(typeof(VillageMain)) as VillageMain;
				if (villageMain != null) {
					if (villageMain.buildingPlaces != null) {
						foreach(BuildingPlace bp in villageMain.buildingPlaces) {
							buildingPlace = bp;
							if (bp.NSView.getViewID() == turretBuildingObjectViewID) {
								if (buildingPlace.canBuild(playerId) == true) {
									return true;
								}
							}
						}
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Only while the village window is open. Unit buttons (index 0 and up) are enabled when wood
	/// covers their cost and the shown village belongs to this player.
	/// </summary>
	public virtual void villageBuildWindowUpdate() {
		if (villageBuildSelected == false) return;
		PlayerResources res = resources;

		foreach(GateButton button in panelVillages.GetComponentsInChildren(typeof(GateButton), true)) {
			if (button.index >= 0) {
				if (res.wood >= button.getCost() && linkerVillageCurrent.playerId == this.playerId) {
					button.setActive();
				} else {
					button.setInactive();
				}
			}
		}
	}

	bool villageBuildSelected = false;

	/// <summary>
	/// Keeps hideVillageWindow from running twice at once.
	/// </summary>
	bool hidingVillageWindow = false;

	public Vector3 villageBuildPosition;
	private NetworkSolutionViewID villageBuildingObjectViewID;
	private LinkerVillageInfo linkerVillageWindow;
	private VillageMain linkerVillageCurrent;

	/// <summary>
	/// Guards against trebuchet targeting, missing panel, a window that cannot show, pause and an
	/// already open window. It then pauses the camera and rebuilds the unit buttons.
	/// </summary>
	public virtual IEnumerator showVillageWindow(VillageMain villageMain) {
		if (Players.waitTrebuchetTarget == true) {
			yield break;
		}
		if (!panelVillages) {
			yield break;
		}
		ItemsWindow iw = panelVillages.GetComponent(typeof(ItemsWindow)) as ItemsWindow;
		if (!iw.canShow()) {
			yield break;
		}
		if (App.isPaused() == true) {
			yield break;
		}
		if (villageBuildSelected == true) {
			yield break;
		}
		villageBuildSelected = true;
		if (villageMain.unitPosition) {
			villageBuildPosition = villageMain.unitPosition.position;
		}
		App.pauseCamera();

		GateButton infoButton = null;
		GateButton gb = null;
		// Buttons with index 0 and up are removed; the one with a negative index is kept as the
		// info button and must exist, since it is used below.
		foreach(GateButton gb_ in panelVillages.GetComponentsInChildren(typeof(GateButton), true)) {
			gb = gb_;
			if (gb.index >= 0) {
				Destroy(gb.gameObject);
			} else {
				infoButton = gb;
			}
		}
		// Unity destroys objects at the end of the frame, so waiting one frame keeps old buttons
		// out of the rebuilt list.
		yield return null;
		
		GameObject panelButton = null;

		BuildingUnit unitData = null;
		UnitDataBranchItem ud = null;
		
		// Unit buttons are built only for a unit-point village owned by the local App.playerId;
		// any other village shows just the info button.
		if (villageMain.unitPoint == true && villageMain.playerId == App.playerId) {
			if (villageMain.unitsToBuild != null) {
				for (int i = 0; i < villageMain.unitsToBuild.Length; i++) {
					ud = GlobalUnitList.getUnitItemData(villageMain.unitsToBuild[i].branch, villageMain.unitsToBuild[i].level) as UnitDataBranchItem;
					unitData = ud.getUnitData();
					
					panelButton = (GameObject)GameObject.Instantiate(Resources.Load("Interface/Prefabs/PanelButtonVillage") as GameObject, Vector3.zero, Quaternion.identity);
					panelButton.transform.parent = panelVillages.transform;
					Destroy(panelButton.GetComponent(typeof(UIPanel)) as UIPanel);
					panelButton.name = "Button" + i;
					gb = panelButton.GetComponent(typeof(GateButton)) as GateButton;
					if (gb) {
						(gb.GetComponent(typeof(ItemWindow)) as ItemWindow).init();
						gb.index = i;
						gb.init(i, ud);

						// The unit's wood cost after the "units.cost" skill adjustment.
						gb.setCost(Skills.getValue(playerId, "units.cost", unitData.cost.wood));
						gb.setIcon(unitData.icon(playerId));
						gb.setTitle(ud.title);
						gb.setDescription(ud.text);
						gb.setInactive();
					}
					// Resets the local transform after parenting, so each button sits at the
					// panel's origin with unit scale.
					panelButton.transform.localPosition = Vector3.zero;
					panelButton.transform.localRotation = Quaternion.identity;
					panelButton.transform.localScale = Vector3.one;
				}				
			}
		}

		infoButton.transform.localPosition = Vector3.zero;
		infoButton.transform.localRotation = Quaternion.identity;
		infoButton.transform.localScale = Vector3.one;

		linkerVillageCurrent = villageMain;
		linkerVillageWindow = infoButton.GetComponent(typeof(LinkerVillageInfo)) as LinkerVillageInfo;
		if (linkerVillageWindow != null) {
			infoButton.init(-1, null);
			updateVillageInfo(villageMain);
		}

		villageBuildingObjectViewID = villageMain.NSView.getViewID();

		iw.playerMain = this;
		iw.buildingMain = buildingMain;
		iw.reinit();
		// Hides instantly first, then shows the window anchored to the village, and only
		// afterwards enables the info button and refreshes costs.
		yield return StartCoroutine(iw.hide(true));
		yield return StartCoroutine(iw.show(villageMain.transform));

		infoButton.setActive();

		villageBuildWindowUpdate();
		updateVillageInfo(villageMain);
	}

	/// <summary>
	/// Refreshes only the upgrade button's enabled state, and only for the village currently shown.
	/// </summary>
	public virtual void updateVillageInfoUpdate(VillageMain villageMain) {
		if (linkerVillageWindow == null) {
			return;
		}
		if (linkerVillageCurrent != villageMain) {
			return;
		}

		linkerVillageWindow.setActiveUpgrade(villageMain.checkUpgradeVillage());
	}

	/// <summary>
	/// Ignored unless villageMain is the village shown. In each text, "##" is replaced. For
	/// example, title "Village ##" at level 2 becomes "Village 2". The upgrade description uses the
	/// value for level + 1. The upgrade button is bound to villageMain.upgradeVillage.
	/// </summary>
	public virtual void updateVillageInfo(VillageMain villageMain) {
		if (linkerVillageWindow == null) {
			return;
		}
		if (linkerVillageCurrent != villageMain) {
			return;
		}

		linkerVillageWindow.setUpgrade(villageMain.hasUpgrades());
		linkerVillageWindow.setActiveUpgrade(villageMain.checkUpgradeVillage());

		linkerVillageWindow.setIcon(villageMain.villageIconBig);
		linkerVillageWindow.setTitle(villageMain.title.Replace("##", villageMain.level.ToString()));
		linkerVillageWindow.setDescription(villageMain.text);

		linkerVillageWindow.setUpgradeTitle(Localization.instance.Get("Village.upgrade.button").Replace("##", villageMain.getUpgradeCost().ToString()));
		linkerVillageWindow.setUpgradeDescription(Localization.instance.Get("Village.upgrade.description").Replace("##", villageMain.getUpgradeValue(villageMain.level + 1).ToString()));

		linkerVillageWindow.OnEvent = villageMain.upgradeVillage;
		linkerVillageWindow.onShow();	
	}
	
	/// <summary>
	/// Refused while paused or already hiding, and while the open window cannot hide. It tells the
	/// village the window closed, animates only if the window was open, and resumes the camera.
	/// hidingVillageWindow is released one frame later.
	/// </summary>
	public virtual IEnumerator hideVillageWindow() {
		if (panelVillages == null) {
			yield break;
		}
		ItemsWindow iw = panelVillages.GetComponent(typeof(ItemsWindow)) as ItemsWindow;
		if (villageBuildSelected == true && !iw.canHide()) {
			yield break;
		}
		if (App.isPaused() == true) {
			yield break;
		}
		if (hidingVillageWindow == true) {
			yield break;
		}
		hidingVillageWindow = true;

		if (linkerVillageCurrent != null) linkerVillageCurrent.onVillageWindowClose();

		if (villageBuildSelected) {
			yield return StartCoroutine(iw.hide());
		}
		villageBuildSelected = false;
		App.playCamera();

		if (linkerVillageWindow != null) linkerVillageWindow.onHide();

		yield return null;
		hidingVillageWindow = false;
	}

	/// <summary>
	/// Closes the turret window only if obj is the turret currently shown.
	/// </summary>
	public virtual void hideTurretUpgradeWindow(GameObject obj) {
		if (!panelTurrets || !panelUpgradesTurrets) {
			return;
		}
		if (currentTurretObject == obj) {
			hideTurretWindow();
		}
	}

	/// <summary>
	/// Ignored while the upgrade window is open; otherwise it closes the build window only when
	/// that window targets this place.
	/// </summary>
	public virtual void hideTurretWindow(BuildingPlace buildingPlace) {
		if (!panelTurrets || !panelUpgradesTurrets) {
			return;
		}
		if (turretUpgradeSelected == true) {
			return;
		}
		if (turretBuildingObjectViewID == buildingPlace.NSView.getViewID()) {
			hideTurretWindow();
		}
	}

	/// <summary>
	/// Restores the 3D panel and hides the selector before any guard, so those happen even when the
	/// window itself stays open.
	/// </summary>
	public virtual void hideTurretWindow() {
		App.Show3DPanel();

		if (turretObject != null) {
			turretObject.hideSelector();
		}
		if (!panelTurrets || !panelUpgradesTurrets) {
			return;
		}
		ItemsWindow iw = panelTurrets.GetComponent(typeof(ItemsWindow)) as ItemsWindow;
		ItemsWindow iwUpgrade = panelUpgradesTurrets.GetComponent(typeof(ItemsWindow)) as ItemsWindow;
		if (turretBuildSelected == true && !iw.canHide()) {
			return;
		}
		if (turretUpgradeSelected == true && !iwUpgrade.canHide()) {
			return;
		}
		if (App.isPaused() == true) {
			return;
		}
		if (hidingTurretWindow == true) {
			return;
		}
		hidingTurretWindow = true;

			StartCoroutine(_hideTurretWindow(iw, iwUpgrade));
	}

	/// <summary>
	/// Plays the hide animation only for the open window, then clears the selection state and
	/// resumes the camera. It releases hidingTurretWindow one frame later, which _chooseTurret
	/// waits on.
	/// </summary>
	private IEnumerator _hideTurretWindow(ItemsWindow iw, ItemsWindow iwUpgrade) {
		if (turretBuildSelected) {
			yield return StartCoroutine(iw.hide());
		}
		if (turretUpgradeSelected) {
			yield return StartCoroutine(iwUpgrade.hide());
		}
		turretBuildSelected = false;
		turretUpgradeSelected = false;

		turretCurrentObject = null;
		turretObject = null;
		currentTurretObject = null;
		currentTurretFullCost = 0;

		App.playCamera();

		yield return null;
		hidingTurretWindow = false;
	}

	/// <summary>
	/// Records the place and its view ID for chooseTurret and isTurretCanBuild. It hides the window
	/// instantly and then starts showing it without waiting for the show to finish.
	/// </summary>
	public virtual IEnumerator showTurretWindow(BuildingPlace buildingPlace) {
		if (Players.waitTrebuchetTarget == true) {
			yield break;
		}
		if (!panelTurrets) {
			yield break;
		}
		ItemsWindow iw = panelTurrets.GetComponent(typeof(ItemsWindow)) as ItemsWindow;
		if (!iw.canShow()) {
			yield break;
		}
		if (App.isPaused() == true) {
			yield break;
		}
		if (turretBuildSelected == true) {
			yield break;
		}

		currentTurretBuildingPlace = buildingPlace;
		turretBuildSelected = true;
		turretUpgradeSelected = false;
		App.pauseCamera();


		turretBuildingObjectViewID = buildingPlace.NSView.getViewID();

		iw.playerMain = this;
		iw.reinit();
		yield return StartCoroutine(iw.hide(true));
		StartCoroutine(iw.show(buildingPlace.transform));
	}

	/// <summary>
	/// Refunds sellCostWood through resources.mining and destroys the turret, then closes the
	/// window; sellingTower is cleared one frame later.
	/// </summary>
	public virtual void sellTower() {
		if (sellingTower == true) {
			return;
		}
		sellingTower = true;
		if (turretObject) {
			PlayerResources res = new PlayerResources();
			res.defaultWood = sellCostWood;
			
			resources.mining(res);

			turretObject.destroy();
		}
		hideTurretWindow();

		StartCoroutine(_sellTower());
	}

	IEnumerator _sellTower() {
		yield return null;
		sellingTower = false;
	}

	/// <summary>
	/// Charges the node's upgrade cost plus the current turret's repair cost, after the
	/// "towers.upgrade.cost" skill. For example, an upgrade of 200 plus repair of 50 gives 250
	/// before the skill. The upgraded tower is broadcast onto the same place and the old turret is
	/// destroyed with destroy(true).
	/// </summary>
	public virtual IEnumerator upgradeTower(UnitDataBranchItem turretUpgradeObject) {
		if (upgradingTower == true) {
			yield break;
		}
		upgradingTower = true;
		if (turretCurrentInfo != null && turretCurrentObject != null && turretUpgradeObject != null && turretObject != null) {
			if (turretCurrentInfo.place.turretBuilding.working == false) {
				PlayerResources cost = turretUpgradeObject.getUpgradeCost(UnitDataBranchType.Tower, true);
				TurretInfo towerDataNew = turretUpgradeObject.getTowerData();

				TurretInfo towerDataOld = turretCurrentInfo;
				cost.wood += towerDataOld.getRepairCost();

				if (resources.canSpent(Skills.getValue(playerId, "towers.upgrade.cost", cost)) == true) {
					resources.spent(Skills.getValue(playerId, "towers.upgrade.cost", cost));
					GlobalEvents.OnResourcesSpent(playerId, Skills.getValue(playerId, "towers.upgrade.cost", cost));

					GlobalEvents.OnGateUpgrade(playerId, towerDataNew);
					int towerBranch = turretUpgradeObject.getBranch();
					int towerIndex = turretUpgradeObject.getLevel();

					Players.buildTurretRPC(playerId, NSTargets.AllInCurrentGame, NS.allocateViewID(), turretBuildingObjectViewID, towerBranch, towerIndex, true);
					turretObject.destroy(true);
				}
			}
		}
		hideTurretWindow();

		yield return null;
		upgradingTower = false;
	}

	/// <summary>
	/// Indexes buildingTowers and spriteTowersButtons by the same i, so the button array must be at
	/// least as long.
	/// </summary>
	public virtual void turretBuildWindowUpdate() {
		if (turretBuildSelected == true) {
			int i = 0;

			for (i = 0; i < buildingMain.buildingTowers.Length; i++) {
				buildingMain.buildingTowers[i].setUiIndex(i);
				

				if (buildingMain.checkTowerEnabled(buildingMain.buildingTowers[i]) == false) {
					buildingMain.spriteTowersButtons[i].setInactive();
				} else {
					buildingMain.spriteTowersButtons[i].setActive();
				}
			}
		}
	}

	/// <summary>
	/// Upgrade buttons cost the upgrade plus the repair. The sell button (negative index) shows
	/// full cost minus repair, for example 300 - 40 = 260 before skills, and stores that in
	/// sellCostWood. Upgrade buttons are enabled only when the turret can upgrade and wood covers
	/// the cost. Every button, the sell button included, is locked when it cannot upgrade.
	/// </summary>
	public virtual void turretUpgradeWindowUpdate() {
		if (turretUpgradeSelected == false) return;
		PlayerResources res = resources;
		TurretInfo towerData = null;
		UnitDataBranchItem ud = null;

		bool canUpgrade = turretCurrentObject.canUpgrade(UnitDataBranchType.Tower, null);

		foreach(GateButton button in panelUpgradesTurrets.GetComponentsInChildren(typeof(GateButton), true)) {
			if (button != null) {
				if (button.index >= 0) {
					if (turretCurrentObject != null && turretCurrentObject.upgrade != null && turretCurrentObject.upgrade.nodes.Length > button.index) {
						ud = turretCurrentObject.upgrade.nodes[button.index] as UnitDataBranchItem;
						towerData = ud.getTowerData();
						button.setCost(Skills.getValue(playerId, "towers.upgrade.cost", towerData.upgradeCost.wood) + Skills.getValue(playerId, "towers.upgrade.cost", turretCurrentInfo.getRepairCost()));
					}
				} else {
					towerData = turretCurrentInfo;
					sellCostWood = Skills.getValue(playerId, "towers.upgrade.cost", towerData.getFullCost()) - Skills.getValue(playerId, "towers.upgrade.cost", towerData.getRepairCost());
					button.setCost(sellCostWood);
				}
				
				if (button.index >= 0) {
					if (canUpgrade == true && res.wood >= button.getCost()) {
						button.setActive();
					} else {
						button.setInactive();
					}
				}
				if (!canUpgrade) {
					button.lockBuild();
				} else {
					button.unlockBuild();
				}
			}
		}
	}

	/// <summary>
	/// Set by showTurretUpgradeWindow. _hideTurretWindow clears the full cost and the three object
	/// references below, but leaves turretCurrentInfo and currentTurretRepairCost as they were.
	/// </summary>
	public int currentTurretFullCost = 0;
	public int currentTurretRepairCost = 0;

	public UnitDataBranchItem turretCurrentObject = null;
	public BuildingMain turretObject = null;
	public TurretInfo turretCurrentInfo = null;
	private bool turretUpgradeSelected = false;
	private bool turretBuildSelected = false;
	private BuildingPlace currentTurretBuildingPlace;
	public GameObject currentTurretObject = null;
	bool hidingTurretWindow = false;

	/// <summary>
	/// Needs a turret object carrying both BuildingMain and TurretBuilding. It records the catalog
	/// entry, info, costs and place view ID. It then rebuilds one button per upgrade node in the
	/// same way as the village window, with a tutorial tag on the first, and prices the sell button
	/// as full cost minus repair.
	/// </summary>
	public virtual IEnumerator showTurretUpgradeWindow(GameObject turretObj) {

		if (Players.waitTrebuchetTarget == true) {
			yield break;
		}
		if (!panelUpgradesTurrets) {
			yield break;
		}
		ItemsWindow iw = panelUpgradesTurrets.GetComponent(typeof(ItemsWindow)) as ItemsWindow;
		if (!iw.canShow()) {
			yield break;
		}
		if (App.isPaused() == true) {
			yield break;
		}
		if (turretUpgradeSelected == true) {
			yield break;
		}
		BuildingMain bm = turretObj.GetComponent(typeof(BuildingMain)) as BuildingMain;
		if (!bm) {
			yield break;
		}
		TurretBuilding turret = bm.GetComponent(typeof(TurretBuilding)) as TurretBuilding;
		if (!turret) {
			yield break;
		}

		bm.showSelector();

		string uid = turret.turretInfo.getUniqueId();
		turretCurrentObject = GlobalUnitList.getTowerItemData(uid);
		turretCurrentInfo = turret.turretInfo;
		currentTurretFullCost = turret.turretInfo.getFullCost();
		currentTurretRepairCost = turret.turretInfo.getRepairCost();

		turretBuildSelected = false;
		turretUpgradeSelected = true;
		currentTurretObject = turretObj;
		turretObject = bm;
		turretBuildingObjectViewID = turret.turretInfo.place.NSView.getViewID();
		App.pauseCamera();

		App.Hide3DPanel();

		GateButton sellButton = null;
		GateButton gb = null;
		foreach(GateButton gb_ in panelUpgradesTurrets.GetComponentsInChildren(typeof(GateButton), true)) {
			gb = gb_;
			if (gb.index >= 0) {
				Destroy(gb.gameObject);
			} else {
				sellButton = gb;
			}
		}
		
		yield return null;

		GameObject panelButton = null;
		TurretInfo towerData = null;
		UnitDataBranchItem ud = null;

		turretCurrentObject.updateNextNodes();
		for (int i = 0; i < turretCurrentObject.upgrade.nodes.Length; i++) {
			ud = turretCurrentObject.upgrade.nodes[i] as UnitDataBranchItem;
			towerData = ud.getTowerData();
			
			panelButton = (GameObject)GameObject.Instantiate(Resources.Load("Interface/Prefabs/PanelButtonTower") as GameObject, Vector3.zero, Quaternion.identity);
			panelButton.transform.parent = panelUpgradesTurrets.transform;
			Destroy(panelButton.GetComponent(typeof(UIPanel)) as UIPanel);
			panelButton.name = "Button" + i;
			gb = panelButton.GetComponent(typeof(GateButton)) as GateButton;
			if (gb) {
				(gb.GetComponent(typeof(ItemWindow)) as ItemWindow).init();
				gb.index = i;
				gb.init(i, ud);

				if (Tutorial.instance != null && i == 0) {
					gb.buttons[0].ui.button.gameObject.tag = "TutorialTurretUpgrade1";
				}
				gb.setCost(Skills.getValue(playerId, "towers.upgrade.cost", towerData.upgradeCost.wood) + Skills.getValue(playerId, "towers.upgrade.cost", currentTurretRepairCost));
				gb.setIcon(towerData.icon(playerId));
				gb.setTitle(Localization.instance.Get("Upgrade.towers.header"));
				gb.setDescription(Localization.instance.Get("Upgrade.towers.text").Replace("##", ud.title));
				gb.setInactive();
			}
			panelButton.transform.localPosition = Vector3.zero;
			panelButton.transform.localRotation = Quaternion.identity;
			panelButton.transform.localScale = Vector3.one;
		}


		sellButton.init(-1, turretCurrentObject);
		
		sellButton.setCost(Skills.getValue (playerId, "towers.upgrade.cost", currentTurretFullCost) - Skills.getValue(playerId, "towers.upgrade.cost", currentTurretRepairCost));

		sellButton.transform.localPosition = Vector3.zero;
		sellButton.transform.localRotation = Quaternion.identity;
		sellButton.transform.localScale = Vector3.one;

		iw.playerMain = this;
		iw.reinit();
		yield return StartCoroutine(iw.hide(true));
		StartCoroutine(iw.show(turretObj.transform));

		sellButton.setActive();
		
		turretUpgradeWindowUpdate();
	}

	/// <summary>
	/// Unlike getUnitsLayer, returns the inspector mask rather than a layer index.
	/// </summary>
	public virtual LayerMask getUnitsLayerList() {
		return playerUnitsLayer;
	}

	public virtual LayerMask getUnitsLayer() {
		// The implicit int-to-LayerMask conversion stores the layer index itself, not a 1 << index
		// bit mask.
		return LayerMask.NameToLayer(playerUnitsLayerString);
	}

	public virtual LayerMask getBuildingsLayer() {
		return LayerMask.NameToLayer(playerBuildingsLayerString);
	}

	public virtual LayerMask getUnitLayer() {
		return playerUnitLayer;
	}

	public virtual LayerMask getEnemiesLayer() {
		return enemiesLayers;
	}

	public virtual Material getColorMaterial() {
		return colorMaterial;
	}

	public virtual bool getReverse() {
		return reverse;
	}

	public virtual Color getColor() {
		return color;
	}

}
