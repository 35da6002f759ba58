/*
 * Keeps snapshot lists of the bot's own units and of enemy units and towers. Any unit death, or a
 * build by a non-bot player, starts a rebuild coroutine. Only the last coroutine started within
 * its two-second wait rescans App.unitsList. The new lists are stored here and then handed to
 * every ComputerBot in instances, so all of them read the same lists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ComputerBotEvents : ComputerBot {
	public ComputerBot[] instances;
	int refreshListIteration;

	public ComputerBotEvents () {}

	public override void OnEnable () {
		GlobalEventsExt.OnUnitBuild += new GlobalEventsExt.OnUnitBuildEventHandler(OnUnitBuild);
		GlobalEventsExt.OnUnitDie += new GlobalEventsExt.OnUnitDieEventHandler(OnUnitDie);
	}

	public override void OnDisable () {
		GlobalEventsExt.OnUnitBuild -= new GlobalEventsExt.OnUnitBuildEventHandler(OnUnitBuild);
		GlobalEventsExt.OnUnitDie -= new GlobalEventsExt.OnUnitDieEventHandler(OnUnitDie);
	}

	public virtual void OnUnitDie (int playerId, int killerId, UnitCommon unitCommon) {
		if (playerMain != null && Players.isBot(this.playerId)) {
			// The check uses this bot's own player, so any player's unit death triggers a rescan.
			StartCoroutine(refreshUnitsList(playerId));
		}
	}

	public virtual void OnUnitBuild (int playerId, UnitCommon unitCommon) {
		if (playerMain != null && Players.isBot(playerId) == false && Players.isBot(this.playerId)) {
			StartCoroutine(refreshUnitsList(playerId));
		}
	}

	void refreshInstances () {
		foreach (ComputerBot item in instances) {
			item.myUnits = myUnits;
			item.enemyUnits = enemyUnits;
			item.enemyTowers = enemyTowers;
		}
	}

	/// <summary>
	/// Debounce example: with deaths at t=0 and t=1, the first coroutine wakes at t=2, sees
	/// iteration 1 against counter 2 and quits. Only the second one rescans, at t=3.
	/// </summary>
	IEnumerator refreshUnitsList (int playerId) {
		refreshListIteration++;
		int iteration = refreshListIteration;
		yield return new WaitForSeconds(2f);
		if (iteration != refreshListIteration) yield break;

		UnitMain unit;
		BuildingMain tower;
		List<UnitMain> myUnits = new List<UnitMain>();
		List<UnitMain> enemyUnits = new List<UnitMain>();
		List<BuildingMain> enemyTowers = new List<BuildingMain>();

		foreach (UnitCommon item in App.unitsList) {
			unit = item as UnitMain;

			if (unit != null) {
				if (unit.playerId == this.playerId) {
					// Own workers are left out, but enemy workers are counted in enemyUnits.
					if (unit.worker == false) {
						myUnits.Add(unit);
					}
				} else {
					enemyUnits.Add(unit);
				}
			}

			tower = item as BuildingMain;

			if (tower != null && tower.playerId != this.playerId) {
				enemyTowers.Add(tower);
			}
		}

		// Fresh lists replace the old ones, so a holder of a previous list keeps the old snapshot.
		this.myUnits = myUnits;
		this.enemyUnits = enemyUnits;
		this.enemyTowers = enemyTowers;
		refreshInstances();
	}
}
