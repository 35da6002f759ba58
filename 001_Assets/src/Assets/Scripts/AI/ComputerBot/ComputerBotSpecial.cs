/*
 * Casts the three special magics from thresholds on the enemy castle icon's procValue, and may end
 * the match through App.win. Start replaces the constructor's thresholds. In skirmish games it
 * also randomizes them, along with the autoWin and castResources switches.
 */
using System;
using UnityEngine;

[Serializable]
public class ComputerBotSpecial : ComputerBot {
	float woodProc;
	float magicProc;
	bool autoWin;
	bool castResources;
	bool woodChecked;
	bool timeElapsed;
	float timeElapsedValue;

	public ComputerBotSpecial () {
		woodProc = 90f;
		magicProc = 85f;
	}

	public override void Start () {
		woodProc = 80f;
		magicProc = 85f;
		autoWin = false;
		castResources = false;

		if (NetworkSolutionView.skirmishMode) {
			woodProc = UnityEngine.Random.Range(0f, 70f);
			magicProc = UnityEngine.Random.Range(70f, 90f);
			autoWin = false;
			// Range(0, 10) > 3 holds for 4 through 9, a 60% chance for each switch.
			if (UnityEngine.Random.Range(0, 10) > 3) autoWin = true;
			if (UnityEngine.Random.Range(0, 10) > 3) castResources = true;
		}
	}

	public override bool DoDecision () {
		if (buildingMain.isSpecialMagicReady(1)) Players._players.castSpecialMagicRPCRaise(buildingMain, 1);
		// woodChecked latches, so once it is set, magic 2 only waits for readiness and for wood
		// below 100.
		if (playerMainEnemy.linkerCastleIcon.procValue >= woodProc || castResources) woodChecked = true;
		if (buildingMain.isSpecialMagicReady(2) && woodChecked && playerMain.resources.wood < 100) Players._players.castSpecialMagicRPCRaise(buildingMain, 2);

		if (buildingMain.isSpecialMagicReady(0) && playerMainEnemy.linkerCastleIcon.procValue >= magicProc) {
			Players._players.castSpecialMagicRPCRaise(buildingMain, 0);
			return true;
		}

		if (buildingMain.isSpecialMagicUsed(0) && buildingMain.isSpecialMagicUsed(1) && buildingMain.isSpecialMagicUsed(2) && autoWin) {
			if (playerMainEnemy.linkerCastleIcon.procValue >= 90f) {
				// The first time the enemy reaches 90 this arms a ten-second delay, and App.win
				// follows once that delay has passed.
				if (timeElapsed == false && timeElapsedValue == 0) timeElapsedValue = Time.time + 10f;
				if (timeElapsedValue > 0 && Time.time > timeElapsedValue) timeElapsed = true;
				if (timeElapsed) App.win();
			}

			return true;
		}

		return false;
	}
}
