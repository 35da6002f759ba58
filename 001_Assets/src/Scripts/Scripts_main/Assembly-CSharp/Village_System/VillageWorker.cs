/*
 * Tracks one village worker. create asks the owning building to cast the worker unit. init then
 * binds that unit to the village in manual movement with an empty wood load, and initAfter sends
 * it toward a tree.
 */
using System;
using UnityEngine;

[Serializable]
public class VillageWorker
{
    public int playerId;

    public int woodMax;

    public float woodCurrent;

    public UnitMain unitMain;

    public bool createTimed;

    public bool createdTimed;

    public bool creating;

    public virtual void init(UnitMain unitMain, VillageMain villageMain, float time)
    {
        this.unitMain = unitMain;
        this.unitMain.unitMover.hide(time);
        this.unitMain.worker = true;
        this.unitMain.workerVillage = villageMain;
        this.unitMain.unitMover.orders.manualPoint1 = villageMain.unitPosition.position;
        this.unitMain.unitMover.state = UnitMover.UnitMoverState.Manual;
        this.woodCurrent = 0;
        this.creating = false;
    }

    public virtual void initAfter(VillageMain villageMain)
    {
        this.unitMain.unitMover.orders.moveToTreeOnStart(villageMain);
    }

    public virtual void create(VillageMain villageMain, BuildingMain buildingMain, Transform unitPosition, int workersMaxWood, StorageUnit workersUnit)
    {
        if (buildingMain == null)
            return;

        // creating stays set after a request, so repeat calls do nothing until init resets it.
        if (this.creating)
            return;

        this.playerId = buildingMain.playerId;
        this.woodMax = workersMaxWood;

        // The owner and wood cap are recorded on every machine, but only the owning player's side
        // issues the cast.
        if (!NetworkSolutionMain.isMe(this.playerId))
            return;

        this.creating = true;

        buildingMain.unitCastWorker(unitPosition, workersUnit, villageMain);
    }
}
