/*
 * Runs one computer player. OnLoad wires up the player, the enemy, the buildings and the castle,
 * passes them to every ComputerBot on the object and only then sets activated. After that, each
 * UpdateHalf (unless the bot is stopped or paused) runs the trebuchet, switcher and special bots.
 * Every two seconds it also re-reads the army and finance priorities to choose which of those two
 * acts.
 */
using System;
using UnityEngine;

[Serializable]
public class ComputerBotMain : MonoBehaviourExtHalf {
	VillageMain castle;
	public PlayerMain playerMain;
	PlayerMain playerMainEnemy;
	int playerId;
	public BuildingMain buildingMain;
	bool activated;
	bool stopped;
	VillageMain strategyPoint;
	bool strategyPointHigh;
	ComputerBotArmy computerBotArmy;
	ComputerBotFinance computerBotFinance;
	ComputerBotTrebuchet computerBotTrebuchet;
	ComputerBotSwitcher computerBotSwitcher;
	ComputerBotSpecial computerBotSpecial;
	bool checkTime;
	/// <summary>
	/// Set in Awake, so when there are several instances, the last one to wake is the one stored.
	/// </summary>
	[NonSerialized] public static ComputerBotMain instance;
	bool trebuchetEnabled;
	bool specialEnabled;
	float nextCheckTime;
	Component[] buildPoints;

	public ComputerBotMain () {}

	public override void Awake () {
		instance = this;
	}

	public virtual void Stop () {
		stopped = true;
	}

	public virtual void Play () {
		stopped = false;
	}

	public override void OnEnable () {
		GlobalEventsExt.OnLoad += new GlobalEventsExt.OnLoadEventHandler(OnLoad);
	}

	public override void OnDisable () {
		GlobalEventsExt.OnLoad -= new GlobalEventsExt.OnLoadEventHandler(OnLoad);
	}

	public virtual void OnLoad () {
		foreach (BuildingPlace item in UnityEngine.Resources.FindObjectsOfTypeAll(typeof(BuildingPlace)) as Component[]) {
			item.computerBotMain = this;
		}

		playerMain = GetComponent(typeof(PlayerMain)) as PlayerMain;
		playerId = playerMain.playerId;
		playerMainEnemy = Players.getMain(Players.getOtherPlayerId(playerId));
		buildingMain = Players.getBuildingMain(playerId);
		castle = playerMain.mainObject.GetComponent(typeof(VillageMain)) as VillageMain;
		computerBotArmy = GetComponent(typeof(ComputerBotArmy)) as ComputerBotArmy;
		computerBotFinance = GetComponent(typeof(ComputerBotFinance)) as ComputerBotFinance;
		computerBotTrebuchet = GetComponent(typeof(ComputerBotTrebuchet)) as ComputerBotTrebuchet;
		computerBotSwitcher = GetComponent(typeof(ComputerBotSwitcher)) as ComputerBotSwitcher;
		computerBotSpecial = GetComponent(typeof(ComputerBotSpecial)) as ComputerBotSpecial;
		trebuchetEnabled = true;
		// Trebuchets stay off until the saved Level1Completed flag is nonzero, and special magic
		// stays off until Level3Completed is.
		if (PlayerPrefsExt.GetInt("Level1Completed", 0) == 0) trebuchetEnabled = false;
		specialEnabled = true;
		if (PlayerPrefsExt.GetInt("Level3Completed", 0) == 0) specialEnabled = false;

		foreach (ComputerBot item in GetComponents(typeof(ComputerBot))) {
			item.Init(playerMain, playerMainEnemy, buildingMain, castle);
		}

		// Time.time already follows timeScale, so this factor stretches the wait: at timeScale 2
		// the first check comes 10 seconds of game time after load.
		nextCheckTime = Time.time + 5f * Time.timeScale;
		activated = true;
	}

	public override void UpdateHalf () {
		if (stopped) return;
		if (activated == false) return;
		if (Time.timeScale == 0) return;
		bool priorsChecked = false;
		int armyDecision = 0;
		int financeDecision = 0;
		checkTime = false;

		if (Time.time > nextCheckTime) {
			nextCheckTime = Time.time + 2f * Time.timeScale;
			checkTime = true;
		}

		if (checkTime) {
			armyDecision = computerBotArmy.GetDecisionPrior();
			financeDecision = computerBotFinance.GetDecisionPrior();
			priorsChecked = true;
		}

		checkDecision(armyDecision, financeDecision, priorsChecked);
		checkTime = false;
	}

	public virtual void onCatchPoint (VillageMain villageMain) {}

	public virtual void pointsToBuild (Component[] points) {
		buildPoints = points;
	}

	void checkDecision (int armyDecision, int financeDecision, bool priorsChecked) {
		if (trebuchetEnabled) if (computerBotTrebuchet.DoDecision()) {}

		if (computerBotSwitcher.DoDecision()) {}
		if (specialEnabled) if (computerBotSpecial.DoDecision()) {}
		int topPrior = 0;

		if (priorsChecked) {
			topPrior = Mathf.Max(financeDecision, armyDecision);
			// When both priorities are zero on a check frame, neither finance nor army acts.
			if (topPrior == 0) return;
		}

		// Example: finance 80 and army 60 give topPrior 80, so finance acts, and only if it
		// succeeds does topPrior drop to 60 so that army acts too. Army 90 skips finance. Between
		// checks both values are 0, so finance and then army are tried on every call.
		if (topPrior == financeDecision && computerBotFinance.DoDecision()) topPrior = armyDecision;
		if (topPrior == armyDecision && computerBotArmy.DoDecision()) {}
	}
}
