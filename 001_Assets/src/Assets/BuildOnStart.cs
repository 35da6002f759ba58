using UnityEngine;
using System.Collections;

// Builds a tower on its building place, free of cost, as soon as a player catches the place's village.
[System.Serializable]
public class BuildOnStart : MonoBehaviourExt {
	public int towerBranch;
	public int towerLevel;

	public virtual void onCatch(int playerId) {
		if (playerId == 0) return;
		if (!NetworkSolutionMain.isMe(playerId)) return;

		BuildingPlace place = GetComponent(typeof(BuildingPlace)) as BuildingPlace;
		Players.buildTurretRPC(playerId, NSTargets.AllInCurrentGame, NS.allocateViewID(), place.NSView.getViewID(), towerBranch, towerLevel, false);
	}
}
