/*
 * Runs a player's main building, either a castle or a turret. It tracks the building's health,
 * counts the units that have entered it, spawns units through network RPCs, builds the owner's
 * unit and tower button panels, and keeps those buttons in step with resources and upgrades.
 * OnLateLoad, or startTurret for turrets, prepares the building and its panels, then sets started;
 * after that Update ticks three special-magic cooldowns and, for the active GUI owner, refreshes
 * the buttons. Buying a unit goes from addUnitList (check, pay, mark the slot busy) to
 * addUnitListEnd and then buildUnit. buildUnit sends buildUnitRPC to all targets, and that ends in
 * UnitCreator.createUnit. Damage goes from OnHit to updateLifes to destroy, and only the owning
 * player sends destroyRPC.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class BuildingMain : UnitCommon
{
	/// <summary>
	/// Cap for castleUnitsInside: unitInside clamps the count to it, and reaching it counts as the
	/// castle being filled; updateParticlesFire also divides by it.
	/// </summary>
	public int castleUnitsMax = 10;
	public int castleUnitsInside;
	/// <summary>
	/// While true, unitInside refuses every entry and returns false.
	/// </summary>
	public bool insideLocked;
	
	/// <summary>
	/// Current health. initBuilding copies it into lifesMax, so the inspector value is the starting
	/// full health.
	/// </summary>
	public float lifes;
	public float lifesMax;

	public int level;
	public int playerId;
	public float productionTime;

	public Transform spawnPoint;
	public Transform startingPosition;

	/// <summary>
	/// One entry per unit button slot. The array index is the UI index shared by list,
	/// currentProgress and spriteButtons, and upgradeUnitDo replaces entries in place.
	/// </summary>
	public UnitDataBranchItem[] buildingUnits;
	public UnitDataBranchItem[] buildingMagic;
	public UnitDataBranchItem[] buildingTowers;

	public BuildingType buildingType;

	/// <summary>
	/// Parts destroyed when a turret with destroyObjectOnCrash set to false is knocked down; the
	/// rest of the turret object stays.
	/// </summary>
	public GameObject[] destroyOnCrash;
	public bool destroyObjectOnCrash = true;
	public BuildingMainCrashAnimations[] crashAnimations;
	public Animation animationObject;

	/// <summary>
	/// Copied from the TurretInfo passed to startTurret.
	/// </summary>
	public int towerBranch;
	public int towerLevel;
	
	/// <summary>
	/// fire25, fire50 and fire75 are started by updateParticlesFire as the castle fills;
	/// fireDestroy plays when it is full; OnLoadBegin tints fireEnter with the player's colour.
	/// </summary>
	public ParticleSystem fireDestroy;
	public ParticleSystem fireEnter;
	public ParticleSystem fire25;
	public ParticleSystem fire50;
	public ParticleSystem fire75;
	
//=============================================================

	private UnitInstance unitInstance;

	/// <summary>
	/// Keeps Update idle until OnLateLoad has built the panels that checkUpgrades reads.
	/// </summary>
	private bool started = false;
	private int touchOnIndex = 0;

	/// <summary>
	/// When false, Update touches no sprites and skips timer and upgrade checks. Only a building
	/// with this set should drive spriteButtons.
	/// </summary>
	public bool activeGUI;

	public GameObject playerPanel;
	public GameObject playerTowersPanel;
	public GameObject playerTowersUpgradesPanel;
	public GameObject playerMagicPanel;

	public UnitButton[] spriteButtons;
	public GateButton[] spriteTowersButtons;
	private UIFilledSprite[] spriteMagicBars;
	private Transform[] spriteMagicHighlights;

	/// <summary>
	/// Per-slot busy counter: addUnitList refuses a slot while its value is above zero, and
	/// addUnitListEnd decrements it, so each slot has at most one unit in flight.
	/// </summary>
	private int[] listTime;
	private int[] list;
	/// <summary>
	/// Progress per slot in percent; getProgress divides by 100.
	/// </summary>
	private float[] currentProgress;

	public PlayerMain playerMain;
	public Trebuchet trebuchet;
	public MaterialChanger materialChanger;

	private LinkerTurretIcon linker;
	private BuildingSelector selector;

	public UISprite[] specialMagicSprites;

	/// <summary>
	/// Absolute time at which the win countdown ends; 0 means no countdown.
	/// </summary>
	private float winTimer;
	/// <summary>
	/// Set by OnResourcesChange and cleared by checkUpgrades, which redoes the button pass only
	/// when this or forceCheckUpgradesPanel is set.
	/// </summary>
	private bool resourcesChanged = false;

	private bool upgradesPanelStateShow = false;
	/// <summary>
	/// The three specialMagic arrays are parallel, one element per magic slot; the values hold
	/// elapsed cooldown seconds. Awake recreates all three.
	/// </summary>
	[HideInInspector] public bool[] specialMagicReady = new bool[3];
	[HideInInspector] public float[] specialMagicValues = new float[3];
	[HideInInspector] public int[] specialMagicUsed = new int[3];
	/// <summary>
	/// Cooldown length in seconds for each slot: slot 0 needs 180, slot 1 needs 120 and slot 2
	/// needs 60.
	/// </summary>
	private float[] specialMagicMaxValues = new float[] { 180.0f, 120.0f, 60.0f };

	private bool isNewUpgradesBlink;

	/// <summary>
	/// Forces the next checkUpgrades to rebuild every button, including the upgrade section;
	/// checkUpgrades clears it at the end.
	/// </summary>
	private bool forceCheckUpgradesPanel;

	/// <summary>
	/// Guard held by _upgradeUnit so a second upgrade is refused while one is being applied.
	/// </summary>
	private bool upgradingUnit;
	private bool waitingUnitBuilding;

	/// <summary>
	/// Subscribes to three global events. OnDisable removes the same handlers, so a disabled
	/// building stops receiving them.
	/// </summary>
	public override void OnEnable()
	{
		GlobalEventsExt.OnLoadBegin += OnLoadBegin;
		GlobalEventsExt.OnLateLoad += OnLateLoad;
		GlobalEventsExt.OnUnitDie += OnUnitDie;
	}

	public override void OnDisable()
	{
		GlobalEventsExt.OnLoadBegin -= OnLoadBegin;
		GlobalEventsExt.OnLateLoad -= OnLateLoad;
		GlobalEventsExt.OnUnitDie -= OnUnitDie;
	}

	/// <summary>
	/// Builds the prefab path from index, so index 2 loads "Prefabs/SpecialEffects/Effect2". It
	/// then instantiates a copy and plays its SpecialEffect at this building's position for the
	/// given player.
	/// </summary>
	public virtual void castSpecialMagic(int playerId, int index)
	{
		GameObject effectObject = Instantiate(ObjectCache.getCache("Prefabs/SpecialEffects/Effect"+index) as GameObject) as GameObject;
		SpecialEffect effect = effectObject.GetComponent(typeof(SpecialEffect)) as SpecialEffect;
		effect.Play(this,this.transform.position, index, playerId);
	}

	/// <summary>
	/// Thresholds are strict and fires are only started, never stopped here. With max 10, 3 units
	/// inside gives 30% and starts fire25 only; 6 units gives 60% and starts fire25 and fire50.
	/// </summary>
	public virtual void updateParticlesFire()
	{
		float insidePercent = 100.0f * castleUnitsInside / castleUnitsMax;

		if (insidePercent>25)
			if (fire25)fire25.Play();

		if (insidePercent>50)
			if (fire50)fire50.Play();

		if (insidePercent>75)
			if (fire75)fire75.Play();
	}

	/// <summary>
	/// Works offline only. Example: timeNow 100 with 30 seconds sets the deadline to 130. A
	/// secondsToWin of zero or less leaves it at 0, which checkTimer reads as no countdown.
	/// </summary>
	public virtual void setTimeToWin(float timeNow,int secondsToWin)
	{
		if (!NetworkSolutionView.onlineMode)
		{
			winTimer = 0;
			if (secondsToWin>0)
				winTimer = timeNow + secondsToWin;
		}
	}

	/// <summary>
	/// Called from Update every frame for the active GUI owner, and passes the deadline to
	/// playerMain while one is set.
	/// </summary>
	void checkTimer()
	{
		if (!NetworkSolutionView.onlineMode)
		if (winTimer > 0)
		{
			playerMain.updateTimer(winTimer);
		}
	}

	/// <summary>
	/// Receives the total that unitInside has already clamped and overwrites the local count
	/// instead of adding to it, so every receiver ends with the same number. playerId and unitCost
	/// are not used here.
	/// </summary>
	[RPC]
	public virtual void unitInsideRPC(int playerId, int unitCost, int count)
	{
		castleUnitsInside = count;
		updateParticlesFire();

		playerMain.updateMinimap();
	}

	/// <summary>
	/// Only castles count entries; any other building type returns false. Example: max 10, 8
	/// inside, count 3 gives 11, which is clamped to 10. The RPC then carries 10, fireDestroy plays
	/// and the method returns true. It returns true only when the castle is full.
	/// </summary>
	public virtual bool unitInside(int playerId, int unitCost, int count)
	{
		if (insideLocked == true)
			return false;

		if (buildingType==BuildingType.Castle)
		{
			castleUnitsInside+=count;
			if (castleUnitsInside >= castleUnitsMax)
				castleUnitsInside = castleUnitsMax;

			// sync
			NSView.RPC(this, new System.Action<int, int, int>(unitInsideRPC).Method, NSTargets.All, new object[] { playerId, unitCost, castleUnitsInside });
			// Checked after the RPC so the synced count already holds the clamped total.
			if (castleUnitsInside >= castleUnitsMax)
			{
				if (fireDestroy)fireDestroy.Play();
				if (sfx != null)
					sfx.OnManual();

				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// A negative hitDamage raises lifes, but never above lifesMax. At zero or below, lifes is
	/// pinned to 0 and destroy starts the network teardown.
	/// </summary>
	protected override void OnHit(StorageUnit branchLevel, float hitDamage, string spec, float specValue)
	{
		showSpecial(spec,transform,true);
		lifes-= hitDamage;
		if (lifes>lifesMax)lifes=lifesMax;
		updateLifes();
		if (lifes<=0)
		{
			lifes=0;
			destroy();
		}
	}

	/// <summary>
	/// proc is the health percentage. Each entry whose lifes threshold is at or above proc is
	/// cross-faded in array order, and the played flag lets every entry run only once. Nothing
	/// happens without an Animation object or a crashAnimations array.
	/// </summary>
	void playCrashAnimation(float proc)
	{
		if (animationObject == null)
			return;

		if (crashAnimations == null)
			return;

		for (int i = 0, im = crashAnimations.Length; i < im; i++)
		{
			if (crashAnimations[i]!=null)
			if (proc<=crashAnimations[i].lifes)
			if (!crashAnimations[i].played)
			{
				crashAnimations[i].played = true;
				animationObject.CrossFade(crashAnimations[i].animation,0.1f,PlayMode.StopAll);
			}
		}
	}

	/// <summary>
	/// Health as a percentage, for example 30 of 120 gives 25. It drives crash animations, the
	/// turret icon bar and the owner's upgrade window.
	/// </summary>
	public override void updateLifes()
	{
		float proc = lifes*100.0f/lifesMax;

		playCrashAnimation(proc);

		if (linker != null)
			linker.setLifes(proc);

		if (playerMain)
			playerMain.turretUpgradeWindowUpdate();
	}

	/// <summary>
	/// Removes the turret icon and obstacles in every case; materialChanger must be assigned
	/// because it is called without a check. A turret with destroyObjectOnCrash false loses its
	/// UnitInstance, collider and listed parts but keeps its object. Other turrets are handed to
	/// TurretBuilding.onDestroy. Any other building type destroys its whole GameObject.
	/// </summary>
	[RPC]
	public override void destroyRPC(bool forUpgrade)
	{
		// Unity's overloaded equality reports a destroyed object as null, so an RPC that arrives
		// after the building is gone does nothing.
		if (this==null)
			return;

		if (this.gameObject!=null)
		{
			if (linker!=null)
				Destroy(linker.gameObject);

			materialChanger.destroyObstacles();

			if (buildingType==BuildingType.Turret)
			{
				if (!destroyObjectOnCrash)
				{
					Destroy((this.GetComponent(typeof(UnitInstance)) as UnitInstance));
					if (this.collider != null)this.collider.enabled = false;
					if (destroyOnCrash!=null)
					if (destroyOnCrash.Length>0)
						for (int i = 0, im = destroyOnCrash.Length; i < im; i++)
							if (destroyOnCrash[i] != null)
							Destroy(destroyOnCrash[i]);
					// Early return: the selector of a turret that stays on the map is kept.
					return;
				}
				else
				{
					(this.GetComponent(typeof(TurretBuilding)) as TurretBuilding).onDestroy(forUpgrade);
				}
			}
			else
			{
				Destroy(this.gameObject);
			}

			if (selector!=null)
				selector.destroy();
		}
	}

	public override void destroy()
	{
		destroy(false);
	}

	/// <summary>
	/// Only the client that owns playerId sends the RPC; calls made on other clients do nothing.
	/// destroy() passes false.
	/// </summary>
	public override void destroy(bool forUpgrade)
	{
		if (NetworkSolutionMain.isMe(playerId)==true)
			NSView.RPC(this, new System.Action<bool>(destroyRPC).Method, NSTargets.All, new object[] { forUpgrade });
	}

	public virtual void setProductionTime(float time)
	{
		productionTime = time;
	}

	public virtual void showSelector()
	{
		if (selector == null)
			return;

		selector.show();
	}

	public virtual void hideSelector()
	{
		if (selector == null)
			return;

		selector.hide();
	}

	/// <summary>
	/// Sizes list and currentProgress to buildingUnits, so it must run before addUnitList or
	/// getProgress. It records full health, resolves playerMain before catchBuilding, then creates
	/// a hidden selector under App.barsPanel: scaled to 0.07, turned 90 degrees about X and raised
	/// 0.5 units.
	/// </summary>
	public virtual void initBuilding()
	{
		list = new int[buildingUnits.Length];
		currentProgress = new float[buildingUnits.Length];
		unitInstance = GetComponent(typeof(UnitInstance)) as UnitInstance;
		lifesMax = lifes;

		playerMain = Players.getMain(playerId);

		catchBuilding(playerId);

		GameObject selectorObject = Instantiate(ObjectCache.getCache("Prefabs/Buildings/Main/BuildingSelector") as GameObject, this.transform.position, Quaternion.identity) as GameObject;
		selectorObject.transform.parent = App.barsPanel;
		selectorObject.transform.localScale = Vector3.one*0.07f;
		selectorObject.transform.localRotation = Quaternion.Euler(90,0,0);
		selectorObject.transform.position = selectorObject.transform.position + new Vector3(0,0.5f,0);

		selector =  selectorObject.GetComponent(typeof(BuildingSelector)) as BuildingSelector;
		selector.init();
		selector.hide(true);

		updateLifes();
	}

	public override void showTurretWindow(GameObject castObject)
	{
		EventSendMessage eventSender = this.GetComponent(typeof(EventSendMessage)) as EventSendMessage;
		if (eventSender!=null)
			eventSender.call(Vector3.zero);
	}

	/// <summary>
	/// After initBuilding, the player's building layer is applied to the whole hierarchy, then the
	/// root gets back the layer it had, so only child objects change. For turrets a level icon is
	/// placed 30 units above the building under App.barsPanel3D, with its own UIPanel removed.
	/// </summary>
	public virtual void startTurret(TurretInfo turretInfo)
	{
		initBuilding();
		LayerMask ownLayer = this.gameObject.layer;
		LayerMask playerLayer = Players.getBuildingsLayerMask(playerId);
		Misc.setLayers(this.gameObject, playerLayer);
		this.gameObject.layer = ownLayer;

		towerBranch = turretInfo.branch;
		towerLevel = turretInfo.level;

		materialChanger.initUnits(playerId, turretInfo);
		materialChanger.change(playerId);

		if (buildingType==BuildingType.Turret)
		{
			GameObject linkerObject = null;

			linkerObject = Instantiate(ObjectCache.getCache("Prefabs/Buildings/Turrets/TurretIcon") as GameObject, this.transform.position, Quaternion.Euler(-90,0,0)) as GameObject;
			linkerObject.transform.parent = App.barsPanel3D;
			UIPanel panel = linkerObject.GetComponent(typeof(UIPanel)) as UIPanel;
			Destroy(panel);
			linkerObject.transform.position = this.transform.position + new Vector3(0,30,0);
			linkerObject.transform.localScale = Vector3.one;

			linker = linkerObject.GetComponent(typeof(LinkerTurretIcon)) as LinkerTurretIcon;
			linker.init();
			linker.setReceiver(this.gameObject);
			linker.setIcon(turretInfo.icon());
			linker.setLevel(turretInfo.level);
			linker.setPlayer(playerId);

			// In a tutorial, only turrets of a Village-type village get the tutorial tag.
			if (Tutorial.instance != null)
			if (turretInfo.villageMain.type == VillageType.Village)
				linker.setReceiverTag("TutorialTurretIcon");

			linker.show();
		}
	}

	/// <summary>
	/// playerId 0 is ignored, so ownership, layer and colours stay unchanged. Any other id takes
	/// over the building and recolours it.
	/// </summary>
	public virtual void catchBuilding(int playerId)
	{
		if (playerId == 0)
			return;

		this.playerId = playerId;
		this.gameObject.layer = Players.getBuildingsLayerMask(this.playerId);

		if (materialChanger!=null)
			materialChanger.change(this.playerId);
	}

	/// <summary>
	/// A unit is enabled only if it is bought and the player can pay its cost after the
	/// "units.cost" skill adjustment; checkTowerEnabled does the same with "towers.cost".
	/// </summary>
	bool checkEnabled(UnitDataBranchItem unit)
	{
		if (unit.isBought(UnitDataBranchType.Unit) == true)
		if (playerMain.resources.canSpent(Skills.getValue(playerId,"units.cost",unit.getCost(UnitDataBranchType.Unit))) == true)
			return true;
		return false;
	}

	public virtual bool checkTowerEnabled(UnitDataBranchItem unit)
	{
		if (unit.isBought(UnitDataBranchType.Tower) == true)
		if (playerMain.resources.canSpent(Skills.getValue(playerId,"towers.cost",unit.getCost(UnitDataBranchType.Tower))) == true)
			return true;
		return false;
	}

	/// <summary>
	/// Castles initialise here; turrets do it in startTurret. Each buildingUnits entry gets a
	/// button whose index matches its slot, and unbought units are hidden. The grid is laid out
	/// once, and the upgrades panel sits 30 units above the panel's height. Each tower button is
	/// locked or unlocked by purchase. Setting started and the force flag makes the first Update
	/// refresh everything.
	/// </summary>
	public override void OnLateLoad()
	{
		if (buildingType==BuildingType.Castle)
			initBuilding();

		if (trebuchet != null)
			trebuchet.buildingMain = this;

		GameObject obj = null;
		int i;

		if (playerPanel != null)
		{
			spriteButtons = new UnitButton[buildingUnits.Length];
			BuildingUnit unit = null;

			UIGrid grid = playerPanel.GetComponent(typeof(UIGrid)) as UIGrid;

			for (i = 0; i < buildingUnits.Length; i++)
			{
				// setUiIndex ties each branch item to its slot, which addUnitList later reads back
				// through getUiIndex.
				buildingUnits[i].setUiIndex(i);
				unit = buildingUnits[i].getUnitData();

				obj = Instantiate(Resources.Load("Interface/Prefabs/PanelButton") as GameObject, Vector3.zero, Quaternion.identity) as GameObject;
				obj.transform.parent = playerPanel.transform;
				obj.name = "Button" + i;

				spriteButtons[i] = obj.GetComponent(typeof(UnitButton)) as UnitButton;
				if (spriteButtons[i] != null)
				{
					spriteButtons[i].index = i;
					spriteButtons[i].init(i, this, buildingUnits[i]);

					spriteButtons[i].setOpenCost(Skills.getValue(playerId,"units.cost",unit.upgradeCost.wood));
					spriteButtons[i].setCost(Skills.getValue(playerId,"units.cost",unit.cost.wood));

					spriteButtons[i].setIcon(unit.icon(playerId));

					// for tutorial
					if (i==0)
						spriteButtons[i].normal[0].button.gameObject.tag = "TutorialBuildUnit1";
					if (i==1)
						spriteButtons[i].normal[0].button.gameObject.tag = "TutorialBuildUnit2";

					spriteButtons[i].setProgress(getProgress(i));
					spriteButtons[i].setInactive();
				}

				obj.transform.localPosition = Vector3.zero;
				obj.transform.localRotation = Quaternion.identity;
				obj.transform.localScale = Vector3.one;

				if (!buildingUnits[i].isBought(UnitDataBranchType.Unit))
					obj.SetActive(false);

				obj = null;
			}

			grid.Reposition();
			// Disabled after one Reposition, so the layout is not redone while buttons change.
			grid.enabled = false;

			float posY = NGUIMath.CalculateRelativeWidgetBounds(playerPanel.transform).size.y + 30.0f;

			Vector3 pos = playerMain.upgradesPanel.localPosition;
			pos.y = posY;
			playerMain.upgradesPanel.localPosition = pos;

			(playerMain.upgradesPanel.GetComponentInChildren(typeof(UIButtonMessage)) as UIButtonMessage).target = this.gameObject;
		}

		if (playerTowersPanel != null)
		{
			spriteTowersButtons = new GateButton[buildingTowers.Length];
			TurretInfo unit = null;

			for (i = 0; i < buildingTowers.Length; i++)
			{
				buildingTowers[i].setUiIndex(i);
				unit = buildingTowers[i].getTowerData();

				obj = Instantiate(Resources.Load("Interface/Prefabs/PanelButtonTower") as GameObject, Vector3.zero, Quaternion.identity) as GameObject;
				obj.transform.parent = playerTowersPanel.transform;

				UIPanel panel = obj.GetComponent(typeof(UIPanel)) as UIPanel;
				Destroy(panel);

				obj.name = "Button" + i;

				spriteTowersButtons[i] = obj.GetComponent(typeof(GateButton)) as GateButton;
				if (spriteTowersButtons[i] != null)
				{
					(spriteTowersButtons[i].GetComponent(typeof(ItemWindow)) as ItemWindow).init();

					spriteTowersButtons[i].index = i;
					spriteTowersButtons[i].init(i, buildingTowers[i]);

					spriteTowersButtons[i].setCost(Skills.getValue(playerId,"towers.cost",unit.cost.wood));

					spriteTowersButtons[i].setIcon(unit.icon(playerId));
					spriteTowersButtons[i].setTitle(buildingTowers[i].title);
					spriteTowersButtons[i].setDescription(buildingTowers[i].text);

					spriteTowersButtons[i].setInactive();

					if (!buildingTowers[i].isBought(UnitDataBranchType.Tower))
						spriteTowersButtons[i].lockBuild();
					else
						spriteTowersButtons[i].unlockBuild();
				}

				obj.transform.localPosition = Vector3.zero;
				obj.transform.localRotation = Quaternion.identity;
				obj.transform.localScale = Vector3.one;
				obj = null;
			}

			ItemsWindow win = playerTowersPanel.GetComponent(typeof(ItemsWindow)) as ItemsWindow;
			win.buildingMain = this;
			win.reinit();
			// The tower window starts hidden; the true argument is passed to its hide coroutine.
			StartCoroutine(win.hide(true));
		}

		started = true;
		forceCheckUpgradesPanel = true;
	}

	public virtual void OnLoadBegin()
	{
		if (fireEnter!=null)
			fireEnter.startColor = Players.getColor(playerId);
	}

	public virtual void OnResourcesChange()
	{
		resourcesChanged = true;
	}

	/// <summary>
	/// Only deaths of units owned by this building's player force a full button refresh.
	/// </summary>
	public virtual void OnUnitDie(int ownerId,int killerId,UnitCommon unitCommon)
	{
		if (playerId!=ownerId)
			return;

		forceCheckUpgradesPanel=true;
	}

	/// <summary>
	/// Each call flips the upgrades panel between shown and hidden, then relays the layout.
	/// </summary>
	public virtual void resetBlink()
	{
		upgradesPanelStateShow = !upgradesPanelStateShow;
		refreshUpgradesPanelState();
	}

	/// <summary>
	/// Moves by panel width. Wider than 300 leaves the build panel in place and moves the top panel
	/// -90. From 200 to 300 moves build +90 and top -90. 200 or less moves build +190 and top 0.
	/// When hidden, the move is always build +200 and top 0. Tweens last 1 second, and playerPanel
	/// must exist.
	/// </summary>
	public virtual void refreshUpgradesPanelState()
	{
		isNewUpgradesBlink = false;

		forceCheckUpgradesPanel = true;

		checkUpgrades();

		foreach (UpgradesBlinkMark item in playerMain.upgradesPanel.GetComponentsInChildren(typeof(UpgradesBlinkMark)))
		{
			(item.GetComponent(typeof(UISprite)) as UISprite).enabled = false;
		}

		Bounds panelBounds = NGUIMath.CalculateRelativeWidgetBounds(playerPanel.transform);
		Transform trBuildings = playerPanel.transform.parent.transform;
		Vector3 moveBuild = Vector3.zero;
		Vector3 moveTop = new Vector3(0,-50,0);
		Vector3 buildingsPosition = trBuildings.localPosition;

		if (panelBounds.size.x>300)
		{
			moveTop.x = -90;
		}
		else
		if (panelBounds.size.x>200)
		{
			moveBuild.x = 90;
			moveTop.x = -90;
		}
		else
		{
			moveBuild.x = 190;
			moveTop.x = 0;
		}

		if (upgradesPanelStateShow == false)
		{
			moveBuild.x = 200;
			moveTop.x = 0;
		}

		trBuildings.localPosition = buildingsPosition;

		TweenPosition.Begin(trBuildings.gameObject, 1,moveBuild);
		TweenPosition.Begin(playerMain.resourcesPanelContainer.gameObject, 1,moveBuild);
		TweenPosition.Begin(playerMain.topPanel.gameObject, 1,moveTop);
	}

	public virtual bool isSpecialMagicReady(int index)
	{
		return specialMagicReady[index];
	}
	public virtual bool isSpecialMagicUsed(int index)
	{
		return (specialMagicUsed[index]>0);
	}

	/// <summary>
	/// Replaces the serialized special-magic arrays with fresh ones, so every slot starts not
	/// ready, at zero and unused.
	/// </summary>
	public override void Awake()
	{
		specialMagicReady = new bool[3];
		specialMagicValues = new float[3];
		specialMagicUsed = new int[3];
	}

	/// <summary>
	/// Skips edit mode, turrets, and buildings not yet started. A slot cools down only while it is
	/// neither ready nor used, and its fill goes from 1 to 0. For slot 2, with a 60 second
	/// cooldown, 15 seconds gives 0.75, and at 60 seconds it becomes ready.
	/// </summary>
	public override void Update()
	{
		if (!Application.isPlaying) return;
		if (buildingType==BuildingType.Turret) return;
		if (!started) return;

		updateProgress();

		int im = specialMagicValues.Length;
		for (int i = 0; i < im; i++)
		{
			if (!specialMagicReady[i] && specialMagicUsed[i]==0)
			{
				specialMagicValues[i] = specialMagicValues[i] + Time.deltaTime;
				if (specialMagicValues[i] > specialMagicMaxValues[i]) specialMagicValues[i] = specialMagicMaxValues[i];
				if (activeGUI == true) specialMagicSprites[i].fillAmount = 1.0f - specialMagicValues[i]/specialMagicMaxValues[i];
				if (specialMagicValues[i] >= specialMagicMaxValues[i])
				{
					specialMagicReady[i] = true;
					if (activeGUI == true) specialMagicSprites[i].fillAmount = 0;
				}
			}

			if (specialMagicReady[i] == true && specialMagicUsed[i] == 0 && activeGUI == true)
				specialMagicSprites[i].fillAmount = 0;
		}

		// Unowned buildings and buildings without the GUI stop here: they tick cooldowns but never
		// touch the timer or the buttons.
		if (playerId == 0)
			return;
		if (!activeGUI)
			return;

		checkTimer();
		checkUpgrades();
	}

	/// <summary>
	/// Compares raw wood, so the caller must pass any skill-adjusted price.
	/// </summary>
	public virtual bool canOpenUnit(int wood)
	{
		return (playerMain.resources.wood >= wood);
	}

	public virtual void openUnit(int wood)
	{
		playerMain.resources.spent(wood,PlayerResources.ResourceType.Wood);
	}

	/// <summary>
	/// The three window updates run on every call. The slot pass runs only when resources changed
	/// or a refresh is forced, and needs spriteButtons from OnLateLoad. A closed slot only shows
	/// its open button, active if affordable. An open slot is active, inactive or branch-limited;
	/// then come upgrades and a downgrade.
	/// </summary>
	void checkUpgrades()
	{
		playerMain.turretBuildWindowUpdate();
		playerMain.turretUpgradeWindowUpdate();
		playerMain.villageBuildWindowUpdate();

		if (resourcesChanged == false && forceCheckUpgradesPanel == false)
			return;
		resourcesChanged = false;

		int i = 0;
		BuildingUnit unit = null;

		for (i = 0; i < buildingUnits.Length; i++)
		{
			buildingUnits[i].setUiIndex(i);
			unit = buildingUnits[i].getUnitData();

			bool isOpened = true;

			if (!spriteButtons[i].isOpened())
				isOpened = false;

			if (!isOpened)
			{
				spriteButtons[i].setInactive();
				spriteButtons[i].unsetBranchLimit();
				spriteButtons[i].hideUpgrades();

				spriteButtons[i].setOpen(false);

				if (canOpenUnit(Skills.getValue(playerId,"units.cost",unit.upgradeCost.wood)) == true)
					spriteButtons[i].setOpenActive(true);
				else
					spriteButtons[i].setOpenActive(false);

				spriteButtons[i].hideDowngrade();

				continue;
			}

			spriteButtons[i].setOpen(true);

			bool isBranchLimit = false;
			if (GlobalUnitList.maxBranchLimit(buildingUnits[i],playerId)==true)
				isBranchLimit = true;

			bool unitEnabled = false;
			if (checkEnabled(buildingUnits[i]) == true)
				unitEnabled = true;

			if (isBranchLimit==false)
			{
				if (unitEnabled==false)
					spriteButtons[i].setInactive();
				else
					spriteButtons[i].setActive();
				spriteButtons[i].unsetBranchLimit();
			}
			else
			{
				spriteButtons[i].setInactive();
				spriteButtons[i].setBranchLimit();
			}

			if (upgradesPanelStateShow == true || forceCheckUpgradesPanel == true)
			{
				if (buildingUnits[i].canUpgrade(UnitDataBranchType.Unit,playerId))
				{
					// One flag per upgrade node; the nested if leaves an entry false when can is
					// false.
					bool[] upgradeAffordable = new bool[buildingUnits[i].upgrade.nodes.Length];
					bool[] bought = new bool[upgradeAffordable.Length];

					int nodeIndex = 0;

					// Upgrade buttons are created once per slot; later passes only refresh their
					// states.
					if (!spriteButtons[i].upgradesInited())
					{
						foreach (UnitDataBranchItem node in buildingUnits[i].upgrade.nodes)
						{
							spriteButtons[i].startUpgrade(nodeIndex);
							spriteButtons[i].init(nodeIndex+1,this,node);
							spriteButtons[i].setIcon(node.getIconIndex(UnitDataBranchType.Unit));
							spriteButtons[i].setCost(buildingUnits[i].upgrade.cost[nodeIndex].wood);
							spriteButtons[i].endUpgrade();
							nodeIndex++;
						}

						spriteButtons[i].setUpgradesInited(nodeIndex);
					}

					nodeIndex = 0;

					foreach (UnitDataBranchItem node in buildingUnits[i].upgrade.nodes)
					{
						if (buildingUnits[i].upgrade.can[nodeIndex] == true)
						if (playerMain.resources.canSpent(buildingUnits[i].upgrade.cost[nodeIndex]) == true)
							upgradeAffordable[nodeIndex] = true;
						else
							upgradeAffordable[nodeIndex] = false;

						bought[nodeIndex] = false;

						if (!node.isBought(UnitDataBranchType.Unit))
							bought[nodeIndex] = true;

						nodeIndex++;
					}

					spriteButtons[i].setUpgradeStates(upgradeAffordable, bought);

					spriteButtons[i].showUpgrades();

				}
				else
				{
					spriteButtons[i].hideUpgrades();
				}
			}

			// startDowngrade and endDowngrade frame every downgrade call for this slot. The
			// downgrade price is half the upgrade wood, rounded, so 90 wood gives 45.
			spriteButtons[i].startDowngrade(0);

			if (buildingUnits[i].canDowngrade == true)
			{
				if (!spriteButtons[i].downgradesInited())
				{
					UnitDataBranchItem prevNode = buildingUnits[i].getPrevNode();

					if (prevNode!=null)
					{
						PlayerResources upgradePrice = buildingUnits[i].getUpgradeCost(UnitDataBranchType.Unit,true);

						spriteButtons[i].init(i,this,prevNode);
						spriteButtons[i].setIcon(prevNode.getIconIndex(UnitDataBranchType.Unit));
						spriteButtons[i].setCost(Mathf.RoundToInt((upgradePrice.wood/2.0f)));
					}

					spriteButtons[i].setDowngradesInited();
				}

				spriteButtons[i].showDowngrade();
			}
			else
			{
				spriteButtons[i].hideDowngrade();
			}

			spriteButtons[i].endDowngrade();
		}

		forceCheckUpgradesPanel = false;
	}

	/// <summary>
	/// Returns false while an upgrade is being applied or when wood is short.
	/// </summary>
	public virtual bool checkUpgradeUnit(int wood)
	{
		if (upgradingUnit == true)
			return false;

		if (playerMain.resources.wood < wood)
			return false;

		return true;
	}

	public virtual void upgradeUnit(int buttonIndex, int wood, StorageBranch stBranch)
	{
		StartCoroutine(_upgradeUnit( buttonIndex,  wood, stBranch));
	}

	/// <summary>
	/// Holds the guard for one frame around the upgrade, then waits 0.1 seconds and relays the
	/// panel.
	/// </summary>
	IEnumerator _upgradeUnit(int buttonIndex, int wood, StorageBranch stBranch)
	{
		if (upgradingUnit == true)	yield break;

		upgradingUnit = true;

		upgradeUnitDo( buttonIndex,  wood,  stBranch);

		yield return null;

		upgradingUnit = false;

		yield return new WaitForSeconds(0.1f);

		refreshUpgradesPanelState();
	}

	public virtual PlayerResources getUpgradeCostUnitDo(StorageBranch stBranch)
	{
		return stBranch.branchItem.getUpgradeCost(UnitDataBranchType.Unit,true);
	}

	public virtual void upgradeUnitDo(int buttonIndex, int wood, StorageBranch stBranch)
	{
		upgradeUnitDo( buttonIndex,  wood,  stBranch.branchItem);
	}

	/// <summary>
	/// Does nothing when wood is short. Otherwise it puts branchItem into the slot, spends the wood
	/// passed in, and reports the "units.upgrade.cost"-adjusted upgrade cost through
	/// OnResourcesSpent. The button icon updates only when the GUI and that button exist.
	/// </summary>
	public virtual void upgradeUnitDo(int buttonIndex, int wood, UnitDataBranchItem branchItem)
	{
		PlayerResources unitUpgradeCost = branchItem.getUpgradeCost(UnitDataBranchType.Unit,true);

		if (playerMain.resources.wood >= wood)
		{
			buildingUnits[buttonIndex] = branchItem;
			BuildingUnit unitData = branchItem.getUnitData();

			playerMain.resources.spent(wood, PlayerResources.ResourceType.Wood);

			GlobalEvents.OnResourcesSpent(playerId ,Skills.getValue(playerId,"units.upgrade.cost",unitUpgradeCost));
			GlobalEvents.OnUnitUpgrade(playerId, unitData);

			if (activeGUI == true)
			if (spriteButtons!=null)
			if (spriteButtons[buttonIndex]!=null)
				StartCoroutine(spriteButtons[buttonIndex].updateNormal(buildingUnits[buttonIndex],unitData.icon(playerId)));
		}
	}

	/// <summary>
	/// The shorter overloads default to road 0, position Vector3.zero (the spawn point) and no
	/// regen.
	/// </summary>
	public virtual void buildUnit(string unitUID)
	{
		buildUnit(unitUID,0,Vector3.zero);
	}

	public virtual void buildUnit(string unitUID,int roadId, Vector3 pos)
	{
		buildUnit(unitUID,roadId,pos,false);
	}

	/// <summary>
	/// With no spawnPoint nothing is sent. Otherwise a new view ID is allocated and the spawn is
	/// sent to all targets.
	/// </summary>
	public virtual void buildUnit(string unitUID, int roadId, Vector3 pos, bool regen)
	{
		if (spawnPoint == null)
			return;

		NSView.RPC(this, new System.Action<NetworkSolutionViewID, string, int, Vector3, bool>(buildUnitRPC).Method, NSTargets.All, new object[] { NS.allocateViewID(), unitUID, roadId, pos, regen });
	}

	///--------------------

	public virtual void buildUnitWorker(string unitUID, VillageMain villageMain, Vector3 pos)
	{
		if (spawnPoint == null)
			return;

		NSView.RPC(this, new System.Action<NetworkSolutionViewID, string, NetworkSolutionViewID, Vector3, float, bool>(buildUnitWorkerRPC).Method, NSTargets.All, new object[] { NS.allocateViewID(), unitUID, villageMain.NSView.getViewID(), pos, pos.z, false });
	}

	[RPC]
	public virtual void buildUnitWorkerRPC(NetworkSolutionViewID viewID, string unitUID, NetworkSolutionViewID villageViewID, Vector3 pos, float z, bool regen)
	{
		pos.z = z;
		buildUnitRPC(viewID, unitUID, 0, pos, villageViewID, regen);
	}

	///--------------------

	[RPC]
	public virtual void buildUnitRPC(NetworkSolutionViewID viewID, string unitUID, int roadId, Vector3 pos, bool regen)
	{
		buildUnitRPC(viewID, unitUID, roadId, pos, NS.allocateViewID(), regen);
	}

	/// <summary>
	/// An unknown UID, or a unit without cost data, spawns nothing. The copy is spawned; with
	/// regen, its health regenerateCount is set to 0.
	/// </summary>
	void buildUnitRPC(NetworkSolutionViewID viewID, string unitUID, int roadId, Vector3 pos, NetworkSolutionViewID villageViewID, bool regen)
	{
		BuildingUnit unit = GlobalUnitList.getUnit(unitUID);
		if (unit == null)
			return;

		if (unit.cost == null)
			return;

		BuildingUnit unitCopy = new BuildingUnit(unit);
		unitCopy.cost = unit.cost;
		unitCopy.cost.start();

		if (regen == true)
			unitCopy.health.regenerateCount = 0;

		buildUnit(viewID, unitCopy, Vector3.zero, roadId, pos, villageViewID);
	}

	/// <summary>
	/// A position of Vector3.zero means the spawn point, so the world origin itself cannot be
	/// requested.
	/// </summary>
	void buildUnit(NetworkSolutionViewID viewID, BuildingUnit buildingUnit, Vector3 offset, int roadId, Vector3 pos,NetworkSolutionViewID villageViewID)
	{
		Vector3 spawnPos = spawnPoint.position;

		if (pos != Vector3.zero)
			spawnPos = pos;

		UnitCreator.createUnit(viewID, spawnPos, offset, roadId, playerId, buildingUnit, villageViewID);
	}

	void updateProgress()
	{
	}

	/// <summary>
	/// Takes the slot as a boxed int and returns a fraction, for example 50 percent gives 0.5.
	/// </summary>
	public virtual float getProgress(object i)
	{
		return currentProgress[(int)i]/ 100.0f;
	}

	public virtual void unitCastWorker(Transform ownerTr, StorageUnit info,VillageMain villageMain)
	{
		buildUnitWorker(GlobalUnitList.convertToUID(info.branch, info.level), villageMain, ownerTr.position);
	}

	public virtual void unitCast(Transform ownerTr, StorageUnit info)
	{
		unitCast(ownerTr.position,info);
	}

	/// <summary>
	/// Converts branch and level to a UID and spawns at the position for free, on road 0.
	/// </summary>
	public virtual void unitCast(Vector3 position, StorageUnit info)
	{
		buildUnit(GlobalUnitList.convertToUID(info.branch, info.level), 0 , position);
	}

	public virtual void unitCast(Vector3 position, StorageUnit info, float waitTime)
	{
		StartCoroutine(unitCastTimed( position,  info,  waitTime));
	}

	/// <summary>
	/// Spawns after waitTime seconds with regen set.
	/// </summary>
	IEnumerator unitCastTimed(Vector3 position, StorageUnit info, float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		buildUnit(GlobalUnitList.convertToUID(info.branch, info.level),0 , position,true);
	}

	/// <summary>
	/// Spawns only if the skill-adjusted cost can be paid; the cost is spent and reported first.
	/// </summary>
	public virtual void unitBuildCast(Vector3 position, StorageBranch info)
	{
		BuildingUnit unitData = info.branchItem.unitData;

		if (!playerMain.resources.canSpent(Skills.getValue(playerId,"units.cost",unitData.cost)))
			return;

		playerMain.resources.spent(Skills.getValue(playerId,"units.cost",unitData.cost));
		GlobalEvents.OnResourcesSpent(playerId ,Skills.getValue(playerId,"units.cost",unitData.cost));

		buildUnit(unitData.getUniqueId(),0,position);
	}

	/// <summary>
	/// Holds waitingUnitBuilding for one frame around the purchase of the branch stored on obj.
	/// </summary>
	public virtual IEnumerator addUnitList(GameObject obj)
	{
		waitingUnitBuilding = true;

		StorageBranch stBranch = obj.GetComponent(typeof(StorageBranch)) as StorageBranch;
		addUnitList(stBranch.branchItem.getBranch(), stBranch.branchItem.getLevel());
		yield return null;

		waitingUnitBuilding = false;
	}

	/// <summary>
	/// Returns false at the branch limit, when the cost cannot be paid, or while the slot is busy.
	/// Otherwise it marks the slot, pays and reports the cost, registers the build, and finishes in
	/// addUnitListEnd. The slot comes from the item's UI index, so the item must be one that
	/// OnLateLoad or checkUpgrades indexed.
	/// </summary>
	public virtual bool addUnitList(int branch, int level)
	{
		UnitDataBranchItem branchItem = GlobalUnitList.getUnitItemData(branch,level);
		BuildingUnit unit = GlobalUnitList.getUnit(branch,level);
		int unitIndex = branchItem.getUiIndex();

		if (GlobalUnitList.maxBranchLimit(branchItem, playerId)==true)
			return false;

		if (!playerMain.resources.canSpent(Skills.getValue(playerId,"units.cost",unit.cost)))
			return false;

		if (list[unitIndex] > 0)
			return false;

		list[unitIndex]++;

		playerMain.resources.spent(Skills.getValue(playerId,"units.cost",unit.cost));
		GlobalEvents.OnResourcesSpent(playerId ,Skills.getValue(playerId,"units.cost",unit.cost));
		GlobalUnitList.onUnitBuild(branchItem, playerId);

		StartCoroutine(addUnitListEnd(unitIndex,branchItem));

		return true;
	}

	/// <summary>
	/// With the GUI, the button shows a full bar for 0.5 seconds and then clears it. After one more
	/// frame the slot is freed and the unit is spawned at the spawn point.
	/// </summary>
	private IEnumerator addUnitListEnd(int unitIndex,UnitDataBranchItem branchItem)
	{
		if (activeGUI == true)
		{
			spriteButtons[unitIndex].setProgress(100.0f);
			yield return new WaitForSeconds(0.5f);
			spriteButtons[unitIndex].setProgress(0.0f);
		}

		yield return null;

		list[unitIndex]--;

		buildUnit(branchItem.getUniqueId());
	}

	/// <summary>
	/// Linear search of the slots for a matching branch and level.
	/// </summary>
	public virtual bool isUnitInList(int branch, int level)
	{
		UnitDataBranchItem branchItem;
		for (int i = 0; i < buildingUnits.Length; i++)
		{
			branchItem = buildingUnits[i];
			if (branchItem.getBranch() == branch)
			if (branchItem.getLevel() == level)
				return true;
		}
		return false;
	}
}
