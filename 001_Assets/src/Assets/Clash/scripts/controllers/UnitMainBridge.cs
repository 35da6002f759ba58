/*
 * Abstract contract for every kind of target: each member is abstract, so a subclass must answer
 * all of them, and callers can read a target's state and send it auras without knowing its
 * concrete type.
 */
using UnityEngine;
using System.Collections;

// What every target (unit, tower, tree) answers about itself; UnitInstance answers it from its UnitMain or BuildingMain.
[System.Serializable]
public abstract class UnitMainBridge : MonoBehaviourExt {

	public abstract Transform tr { get; }

	public abstract float lifes { get; }

	public abstract float lifesMax { get; }

	public abstract BuildingUnit getBuildingUnit();

	public abstract float getWorkerCurrentWood();

	public abstract bool isPrior();

	public abstract bool isDestroing();

	public abstract bool isFreeze();

	public abstract bool isUnit();

	public abstract bool isBuilding();

	public abstract bool isWorker();

	public abstract void updateAura(string type, float value);

	public abstract void hideAura(string type);

	public abstract void showAura(string type);

	public abstract int getOwner();

	public abstract int getBranch();

	public abstract int getLevel();

	/// <summary>
	/// This is the same kind enum UnitDataBranchItem uses to pick its unit, tower or magic data.
	/// </summary>
	public abstract UnitDataBranchType getType();

	public abstract NetworkSolutionView getNSView();

	public abstract void onCreate(int playerId);
}
