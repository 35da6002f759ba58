/*
 * Fires the player's trebuchet at a random target once the timeout has passed and the icon has
 * reloaded. Targets are enemy units in the Attack state, which includes workers only when their
 * village holds at most 10 wood for them, plus enemy towers. Each target must also have a sphere
 * around it that touches the trebuchet-place layer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ComputerBotTrebuchet : ComputerBot {
	public float timeout;
	public int[] current;
	public int[] limits;

	public ComputerBotTrebuchet () {}

	public override void Awake () {
		// Per-index counters and caps. Index 0 has cap 0 and acts as the fallback, firing slot 1.
		current = new int[3];
		limits = new int[3];
		limits[0] = 0;

		if (NetworkSolutionView.skirmishMode) {
			limits[1] = UnityEngine.Random.Range(0, 10);
			limits[2] = UnityEngine.Random.Range(0, 10);
		} else {
			limits[1] = UnityEngine.Random.Range(5, 10);
			limits[2] = UnityEngine.Random.Range(5, 10);
		}
	}

	public override int GetDecisionPrior () {
		return 100;
	}

	public override bool DoDecision () {
		if (timeout <= Time.time) if (playerMain.trebuchetIconReloaded) {
			UnitMain item = null;
			BuildingMain tower = null;
			Vector3 target = Vector3.zero;
			List<Vector3> circles = new List<Vector3>();
			int i = 0;
			int length = 0;
			length = enemyUnits.Count;
			i = 0;

			while (i < length) {
				item = enemyUnits[i];

				if (item != null) if (item.unitMover.state == UnitMover.UnitMoverState.Attack) if (item.worker && item.workerVillage != null && item.workerVillage.getWorkerCurrentWood(item) <= 10f || item.worker == false) if (Physics.CheckSphere(item.transform.position, 10f, App.getTrebuchetPlaceLayer(true))) {
					circles.Add(item.transform.position);
				}

				i++;
			}

			length = enemyTowers.Count;
			i = 0;

			while (i < length) {
				tower = enemyTowers[i];
				if (tower != null && Physics.CheckSphere(tower.transform.position, 2f, App.getTrebuchetPlaceLayer(true))) circles.Add(tower.transform.position);
				i++;
			}

			if (circles.Count > 0) {
				target = circles[UnityEngine.Random.Range(0, circles.Count)];

				// Difficulty 0 always fires slot 1. Otherwise a random index j is counted against
				// limits[j]: with limits[1] = 6, the seventh pick of index 1 falls back to slot 1.
				// Difficulty 1 zeroes limits[2], so slot 3 always falls back.
				if (difficulty == 0) {
					fire(target, 1);
					return true;
				} else {
					if (difficulty == 1) limits[2] = 0;
					int j = UnityEngine.Random.Range(0, 3);
					current[j] = current[j] + 1;
					if (current[j] > limits[j]) j = 0;
					fire(target, j + 1);
					return true;
				}
			}
		}

		return false;
	}

	void fire (Vector3 target, int trebuchetSlotIndex) {
		playerMain.fireTrebuchetWorld(target, trebuchetSlotIndex);
	}
}
