/*
 * Picks a village to upgrade and turns that pick into a priority for the main bot loop.
 * GetDecisionPrior has to run first, because DoDecision acts on the currentVillage it leaves
 * behind.
 */
using System;
using UnityEngine;

[Serializable]
public class ComputerBotFinance : ComputerBot {
	public VillageMain currentVillage;
	public int cost;

	public ComputerBotFinance () {}

	public override int GetDecisionPrior () {
		int k = 0;
		int priority = 0;
		int p = 0;
		collectVillages();

		if (myVillages.Length > 0) {
			int maxLevel = 0;
			k = 0;

			while (k < myVillages.Length) {
				if (myVillages[k].level > maxLevel) {
					// A maxUpgrade of 0 counts as no cap. Only a strictly higher level replaces
					// the pick, so among equal levels the first village wins, and a level-0
					// village is never picked.
					if (myVillages[k].level < myVillages[k].maxUpgrade || myVillages[k].maxUpgrade == 0) {
						if (myVillages[k].canUpgrade) {
							VillageMain chosenVillage = myVillages[k];
							maxLevel = chosenVillage.level;
							cost = myVillages[k].getUpgradeCost();
							priority = UnityEngine.Random.Range(70, 95);
							currentVillage = chosenVillage;

							if (chosenVillage != null && myVillages != null) {
								BuildingPlace[] buildingPlaces = chosenVillage.buildingPlaces;

								if (buildingPlaces != null && buildingPlaces.Length > 0) {
									p = 0;

									while (p < buildingPlaces.Length) {
										BuildingPlace buildingPlace = buildingPlaces[p];
										// An owned place that cannot build moves the priority into
										// the 85 to 94 band.
										if (buildingPlace.playerId == playerId && buildingPlace.canBuild(playerId) == false) priority = UnityEngine.Random.Range(85, 95);
										p++;
									}
								}
							}
						}
					}
				}

				k++;
			}
		}

		return priority;
	}

	public override bool DoDecision () {
		// Succeeds when the upgrade goes through or when the village already sits at a nonzero
		// cap.
		if (currentVillage != null && currentVillage.playerId == playerId && (currentVillage.upgradeVillage() || currentVillage.level >= currentVillage.maxUpgrade && currentVillage.maxUpgrade > 0)) return true;
		return false;
	}
}
