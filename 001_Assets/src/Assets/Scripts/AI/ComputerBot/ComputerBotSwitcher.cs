/*
 * Re-weights every path switcher the bot owns from the current enemy and own unit lists. Returns
 * true whenever at least one switcher exists.
 */
using System;
using UnityEngine;

[Serializable]
public class ComputerBotSwitcher : ComputerBot {
	PathSwitcher[] currentSwitchers;

	public ComputerBotSwitcher () {}

	public override bool DoDecision () {
		currentSwitchers = mySwitchers;

		if (currentSwitchers != null && currentSwitchers.Length > 0) {
			int k = 0;
			int p = 0;
			float[] pathPriors = null;
			k = 0;

			while (k < currentSwitchers.Length) {
				pathPriors = new float[currentSwitchers[k].switcherPaths.Length];
				p = 0;

				while (p < currentSwitchers[k].switcherPaths.Length) {
					// Passes copies, so the call cannot change the shared unit lists.
					currentSwitchers[k].recalcSwitcherK(castle, new System.Collections.Generic.List<UnitCommon>(enemyUnits), new System.Collections.Generic.List<UnitCommon>(myUnits));
					pathPriors[p] = currentSwitchers[k].switcherPathsBotK[p];
					p++;
				}

				currentSwitchers[k].convertToPrior(pathPriors);
				k++;
			}

			return true;
		}

		return false;
	}
}
