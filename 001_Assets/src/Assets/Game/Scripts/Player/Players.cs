using UnityEngine;
using System;
using System.Collections;

// The level's two players (their PlayerMain and castle), found when the level's scenes are loaded; Loader waits
// for inited before it starts the level. Also the level's start conditions and its end, and the RPCs that
// concern a player rather than one object (tower built, special magic cast, game ended).
[System.Serializable]
public class Players : NS {
	[NonSerialized]
	public static Players _players;

	[NonSerialized]
	public static BuildingMain castle1;

	[NonSerialized]
	public static BuildingMain castle2;

	[NonSerialized]
	public static int levelTimerSeconds;

	[NonSerialized]
	public static bool waitTrebuchetTarget;

	[NonSerialized]
	public static int trebuchetSlotIndex;

	[NonSerialized]
	private static bool lastMap;

	[NonSerialized]
	private static bool gameCompleted;

	public bool test;

	[NonSerialized]
	public bool inited;

	private PlayerMain[] players;

	public override void Awake() {
		_players = this;
	}

	public override void OnEnable() {
		GlobalEventsExt.OnLoad += OnLoad;
	}

	public override void OnDisable() {
		GlobalEventsExt.OnLoad -= OnLoad;
	}

	public override void Start() {
		UnityEngine.Object[] found = FindObjectsOfType(typeof(PlayerMain));
		players = new PlayerMain[found.Length];
		for (int i = 0; i < found.Length; i++) {
			players[i] = found[i] as PlayerMain;
		}

		castle1 = null;
		castle2 = null;
		foreach (BuildingMain buildingMain in FindObjectsOfType(typeof(BuildingMain))) {
			if (buildingMain.buildingType == BuildingType.Castle) {
				if (buildingMain.playerId == 1) castle1 = buildingMain;
				if (buildingMain.playerId == 2) castle2 = buildingMain;
			}
		}

		// "Play as bot" (the level window's startSingleBot): the computer bot plays player 1, with the bot's parts his
		// object holds (its ComputerBotMain, off until then, starts them on OnLoad)
		PlayerMain first = getMain(1);
		if (first != null && PlayerPrefsExt.GetInt("PlayerAsBot", 0) == 1) {
			first.bot = true;
			(first.GetComponent(typeof(ComputerBotMain)) as ComputerBotMain).enabled = true;
		}

		foreach (PlayerMain playerMain in players) {
			playerMain.setBuildingMain(playerMain.playerId == 1 ? castle1 : castle2);
			if (playerMain.playerId == App.playerId) App.playerMain = playerMain;
			if (playerMain.bot == true) App.computerBotMain = playerMain.GetComponent(typeof(ComputerBotMain)) as ComputerBotMain;
		}

		App.InitPanels();

		waitTrebuchetTarget = false;
		gameCompleted = false;
		inited = true;
	}

	// After the players' own OnLoad (PlayerMain.OnLoad takes the trebuchet place; the map's objects are enabled
	// before this scene's) and before every OnLateLoad handler (the tutorial's first step gives wood): the players start playing.
	public override void OnLoad() {
		foreach (PlayerMain playerMain in players) {
			playerMain.init();
			playerMain.initOnPlay();
		}
	}

	public static new void Reset() {
		_players = null;
		castle1 = null;
		castle2 = null;
		levelTimerSeconds = 0;
		waitTrebuchetTarget = false;
		trebuchetSlotIndex = 0;
		lastMap = false;
		gameCompleted = false;
	}

	// From LevelInfo on the level's first load: the map's start conditions for this difficulty.
	public static void setLevelInfo(int difficulty, bool lastMap, int levelTimer, PlayerResources levelResources, int castleUnits1, int castleUnits2, UnitDataBranchItem[] units, UnitDataBranchItem[] magic, UnitDataBranchItem[] towers) {
		Players.lastMap = lastMap;
		levelTimerSeconds = levelTimer;
		Skills.OnLevelStart(levelResources);

		if (castle1 != null) castle1.castleUnitsMax = castleUnits1;
		if (castle2 != null) castle2.castleUnitsMax = castleUnits2;

		foreach (PlayerMain playerMain in _players.players) {
			if (isBot(playerMain.playerId) == true && App.isMe(playerMain.playerId) == false) {
				playerMain.resources.start(LevelStartConditions.getBotResources(difficulty));
			} else {
				playerMain.resources.start(LevelStartConditions.getPlayerResources(difficulty));
			}

			BuildingMain buildingMain = playerMain.getBuildingMain();
			if (buildingMain != null) {
				// each castle its own lists: a castle's upgrade replaces an item of its own (BuildingMain.upgradeUnitDo)
				buildingMain.buildingUnits = (UnitDataBranchItem[])units.Clone();
				buildingMain.buildingMagic = (UnitDataBranchItem[])magic.Clone();
				buildingMain.buildingTowers = (UnitDataBranchItem[])towers.Clone();
			}
		}
	}

	public static PlayerMain getMain(int playerId) {
		if (_players == null || _players.players == null) return null;
		foreach (PlayerMain playerMain in _players.players) {
			if (playerMain.playerId == playerId) return playerMain;
		}
		return null;
	}

	public static int getOtherPlayerId(int playerId) {
		return playerId == 1 ? 2 : 1;
	}

	public static bool isBot(int playerId) {
		PlayerMain playerMain = getMain(playerId);
		return playerMain != null && playerMain.bot;
	}

	public static BuildingMain getBuildingMain(int playerId) {
		PlayerMain playerMain = getMain(playerId);
		return playerMain != null ? playerMain.getBuildingMain() : null;
	}

	public static bool reversePath(int playerId) {
		return getMain(playerId).getReverse();
	}

	public static Color getColor(int playerId) {
		return getMain(playerId).getColor();
	}

	// Layers of a player's objects; an object of no player (neutral) takes the level's own unit and building layers (App).
	public static LayerMask getUnitsLayerMask(int playerId) {
		PlayerMain playerMain = getMain(playerId);
		return playerMain != null ? playerMain.getUnitsLayer() : (LayerMask)App.unitsLayer;
	}

	public static LayerMask getBuildingsLayerMask(int playerId) {
		PlayerMain playerMain = getMain(playerId);
		return playerMain != null ? playerMain.getBuildingsLayer() : (LayerMask)App.buildingLayer;
	}

	public static LayerMask getUnitLayerMask(int playerId) {
		PlayerMain playerMain = getMain(playerId);
		return playerMain != null ? playerMain.getUnitLayer() : (LayerMask)App.unitLayerBitMask;
	}

	public static LayerMask getEnemiesLayerMask(int playerId) {
		PlayerMain playerMain = getMain(playerId);
		return playerMain != null ? playerMain.getEnemiesLayer() : (LayerMask)App.unitsLayerBitMask;
	}

	// A killer's bounty: the unit's die cost goes to its game resources, and to the player's own resources on its machine.
	public static void addBonus(int playerId, PlayerResources resources) {
		PlayerMain playerMain = getMain(playerId);
		if (playerMain == null) return;

		playerMain.resources.mining(resources, PlayerResourcesAddType.AddGameResources);
		if (App.isMe(playerId) == true) Skills.OnUnitDie(playerId, resources);
	}

	public static void cameraToCastle(int playerId) {
		BuildingMain buildingMain = getBuildingMain(playerId);
		if (buildingMain != null) App.setCameraViewTo(buildingMain.transform.position);
	}

	public static void StopTrebuchet() {
		waitTrebuchetTarget = false;
	}

	// A tower is built (or upgraded) on a place for a player, on every machine of the game.
	public static void buildTurretRPC(int playerId, NSTargets target, NetworkSolutionViewID newViewID, NetworkSolutionViewID placeViewID, int towerBranch, int towerIndex, bool towerUpgrade) {
		_players.NSView.RPC(_players, new Action<int, NetworkSolutionViewID, NetworkSolutionViewID, int, int, bool>(_players.buildTurret).Method, target, new object[] { playerId, newViewID, placeViewID, towerBranch, towerIndex, towerUpgrade });
	}

	[RPC]
	public virtual void buildTurret(int playerId, NetworkSolutionViewID newViewID, NetworkSolutionViewID placeViewID, int towerBranch, int towerIndex, bool towerUpgrade) {
		getMain(playerId).buildTurretRPC(newViewID, placeViewID, towerBranch, towerIndex, towerUpgrade);
	}

	// A castle casts one of its three special magics (the bot's way); it is used up until the castle gets it again.
	public virtual void castSpecialMagicRPCRaise(BuildingMain buildingMain, int index) {
		buildingMain.specialMagicReady[index] = false;
		buildingMain.specialMagicUsed[index]++;
		NSView.RPC(this, new Action<int, int>(castSpecialMagicRPC).Method, NSTargets.All, new object[] { buildingMain.playerId, index });
	}

	[RPC]
	public virtual void castSpecialMagicRPC(int playerId, int index) {
		getBuildingMain(playerId).castSpecialMagic(playerId, index);
	}

	// A unit of playerId filled the enemy castle: playerId wins.
	public static void endGame(int playerId) {
		_players.NSView.RPC(_players, new Action<int>(_players.endGameRPC).Method, NSTargets.All, new object[] { playerId });
	}

	[RPC]
	public virtual void endGameRPC(int playerId) {
		if (App.isMe(playerId) == true) {
			App.win();
		} else {
			App.defeat();
		}
	}

	// The host leaves a multiplayer game: the other player wins.
	public static void sendQuitState() {
		_players.NSView.RPC(_players, new Action(_players.quitStateRPC).Method, NSTargets.Others, new object[0]);
	}

	[RPC]
	public virtual void quitStateRPC() {
		App.win();
	}

	// Last map: its video over, the way for the neutral bots is opened (LastMapTrigger).
	public static void afterLastMapVideo() {
		LastMapTrigger.Do();
	}

	// Last map: its boss is destroyed; the game's last video is played, then the level is won.
	public static void completeGame() {
		if (lastMap == false || gameCompleted == true || App.inGame == false || App.isGameEnds() == true) return;
		gameCompleted = true;

		GameObject video = new GameObject("LastGameVideo");
		video.AddComponent(typeof(LastGameVideo));
	}

	public static void afterLastGameVideo() {
		App.win();
	}
}
