using UnityEngine;
using System.Collections;

// A neutral camp: when triggered (its village caught, or the last map opened) it sends its units out for the player it serves.
[System.Serializable]
public class NeutralBot : MonoBehaviourExt {
	public int playerId;
	public StorageUnit[] units;

	public virtual void SetPlayerId(int playerId) {
		this.playerId = playerId;
	}

	public virtual void OnTrigger() {
		if (!NetworkSolutionMain.isMe(playerId)) return;

		BuildingMain buildingMain = Players.getBuildingMain(playerId);
		if (buildingMain == null) return;

		foreach (StorageUnit unit in units) {
			buildingMain.unitCast(transform.position, unit);
		}
	}
}
