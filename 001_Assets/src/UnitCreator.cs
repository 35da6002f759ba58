/*
 * Builds army units from the pool. Each `createUnit` overload works out a spawn position and
 * optional village or start point, then calls `createUnitRPC`. That method places and names the
 * instance, assigns its network view ID, and calls `UnitMain.reset` with an `AfterResetCallable`.
 * The callback completes creation through `AfterReset`: it runs the `onCreate` hooks, registers
 * the unit with its village, and raises `GlobalEvents.OnUnitBuild`.
 */
using UnityEngine;
using Boo.Lang;

[System.Serializable]
public class UnitCreator : MonoBehaviourExt
{
	public static void createUnitRPC(NetworkSolutionViewID viewID, BuildingUnit buildingUnit, int playerId, Vector3 pos, Quaternion rot, Transform startPoint, VillageMain villageMain) {
		// The global counter makes each name unique, for example "ArmyUnit7Player2".
		App.unitsCount++;
		UnitMain unitScript = null;
		UnitInstance unitInstance = null;
		
		GameObject newUnit = UnitsPull.Instantiate(buildingUnit.uniqueId, buildingUnit.prefabPath);
		if (newUnit != null) {
			newUnit.transform.position = pos;
			newUnit.transform.rotation = rot;
			newUnit.transform.parent = App.unitsPanel;
			newUnit.name = "ArmyUnit" + App.unitsCount + "Player" + playerId;
			
			NetworkSolutionView nSolutionView = newUnit.GetComponent(typeof(NetworkSolutionView)) as NetworkSolutionView;
			nSolutionView.setViewID(viewID);
			
			if (Tutorial.instance != null) {
				// In the tutorial, the first player's branch-0, level-0 unit is tagged so tutorial
				// steps can find it.
				if (playerId == 1 && buildingUnit.branch == 0 && buildingUnit.level == 0) newUnit.tag = "TutorialFirstPlayerUnit";
			}

			unitScript = newUnit.GetComponent(typeof(UnitMain)) as UnitMain;
			unitInstance = newUnit.GetComponent(typeof(UnitInstance)) as UnitInstance;
			
			// Creation finishes in `AfterReset` through the callback, not here.
			unitScript.reset(new AfterResetCallable(), unitScript, unitInstance, playerId, buildingUnit, villageMain, startPoint);
			
			// The pooled prefab's `UIPanel` component is removed from every new unit.
			Destroy((UIPanel)newUnit.GetComponent(typeof(UIPanel)));
		}
		newUnit = null;
	}

	/// <summary>
	/// A start point, when given, becomes the unit mover's current search point. The build event is
	/// raised last, after the unit is initialised and attached to its village.
	/// </summary>
	private static void AfterReset(UnitMain unitMain, UnitInstance unitInstance, int playerId, BuildingUnit buildingUnit, VillageMain villageMain, Transform startPoint) {
		unitMain.onCreate(playerId, buildingUnit);
		unitInstance.onCreate(playerId);
		unitMain.unitMover.lastInit();
		
		if (villageMain != null) villageMain.addWorker(unitMain);
		if (startPoint != null) unitMain.unitMover.search.currentPoint = startPoint;
		
		GlobalEvents.OnUnitBuild(playerId, unitMain as UnitCommon);
	}

	private sealed class AfterResetCallable : ICallable {
		public object Call(object[] args) {
			// Expects `args` in the order unit main, unit instance, player id, building unit,
			// village, start point. These are the values `createUnitRPC` passes to `reset` after
			// the callback.
			AfterReset((UnitMain)args[0], (UnitInstance)args[1], (int)args[2], (BuildingUnit)args[3], (VillageMain)args[4], (Transform)args[5]);
			return null;
		}
	}
	
	/// <summary>
	/// Spawns at `spawnPoint` plus `offset` and stores the offset and road on `buildingUnit`. The
	/// village is resolved from its view ID and stays null if none is found.
	/// </summary>
	public static void createUnit(NetworkSolutionViewID viewID, Vector3 spawnPoint, Vector3 offset, int roadId, int playerId, BuildingUnit buildingUnit, NetworkSolutionViewID villageViewID) {
		Vector3 pos = spawnPoint + offset;
		Quaternion rot = Quaternion.identity;
		
		buildingUnit.offset = offset;
		buildingUnit.roadId = roadId;
		VillageMain villageMain = null;
		NetworkSolutionView nSolutionView = NetworkSolutionMain.Find(villageViewID);
		if (nSolutionView != null) villageMain = nSolutionView.GetComponent(typeof(VillageMain)) as VillageMain;
		createUnitRPC(viewID, buildingUnit, playerId, pos, rot, null, villageMain);
	}

	/// <summary>
	/// Spawns exactly at a transform with zero offset and road 0. The transform is also passed on
	/// as the unit's starting search point.
	/// </summary>
	public static void createUnit(NetworkSolutionViewID viewID, Transform spawnPoint, int playerId, BuildingUnit buildingUnit) {
		Vector3 pos = spawnPoint.position;
		Quaternion rot = Quaternion.identity;
		
		buildingUnit.offset = Vector3.zero;
		buildingUnit.roadId = 0;
		
		createUnitRPC(viewID, buildingUnit, playerId, pos, rot, spawnPoint, null);
	}
}
