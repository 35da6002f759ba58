/*
 * Runs a choppable tree that holds at most one worker unit at a time. A unit claims the tree
 * through a networked init RPC, which also orders it to walk there. The claiming unit's hits drain
 * the tree's lives, and each hit reports how much damage was actually absorbed. When the lives run
 * out, a die RPC plays a coroutine on every client: the tree tips over, sinks, slowly regrows and
 * then becomes available again.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class WorkerTree : NS {
    private Transform tr;
    private float speed = 1;

    private float relifeSpeed = 10;

    public State state;

    public float lifesMax;
    public float lifes;

    public VillageMain villageMain;

    public UnitMain unitMain;

    private float initY;

    public override void Awake() {
        tr = transform;
        initY = tr.localPosition.y;
    }

    [System.Serializable]
    public enum State {
        New,
        Dead
    }

    public override void resetWorker() {
        unitMain = null;
    }

    private UnitMain initingUnitMain = null;
    private bool initing = false;

    /// <summary>
    /// The initing flag blocks a second request until initRPC confirms a unit. It is cleared only
    /// when no pending unit is recorded.
    /// </summary>
    public override void init(UnitMain unitMain){
        if(initingUnitMain == null)initing = false;
        if(initing)return;

        initing         = true;
        initingUnitMain = unitMain;
        NSView.RPC(this as MonoBehaviour, new System.Action<NetworkSolutionViewID>(initRPC).Method, NSTargets.All, new object[] { unitMain.NSView.getViewID() });
    }

    [RPC]
    public override void initRPC(NetworkSolutionViewID viewID) {
        NetworkSolutionView nsView = NetworkSolutionMain.Find(viewID) as NetworkSolutionView;

        if (nsView != null) {
            UnitMain unit = nsView.GetComponentInChildren(typeof(UnitMain)) as UnitMain;
            if (unit != null) {
                unitMain = unit;
                unitMain.unitMover.orders.moveToTree(tr);
                initingUnitMain = null;
                initing = false;
            }
        }

    }

    public override bool canCatch(UnitMain unitMain) {
        // A tree is catchable while alive and either free or already held by the same unit.
        return state != State.Dead && (this.unitMain == null || this.unitMain == unitMain);
    }

    public override bool canHit(UnitMain unitMain) {
        if (state == State.Dead)return false;
        if (this.unitMain != unitMain)return false;
        return true; 
    }

    /// <summary>
    /// Returns the damage absorbed, capped at the remaining lives; for example, 3 lives hit for 5
    /// returns 3 and triggers death.
    /// </summary>
    public override float hit(float damage) {
        if (canHit(unitMain) == false)return 0;

        float damageBack = damage;
        lifes -= damage;
        
        if (lifes <= 0) {
            damageBack += lifes;
            lifes = 0;
            die();
            return damageBack;
        }
        return damageBack;
    }

    private void die() {
        NSView.RPC(this as MonoBehaviour, new System.Func<IEnumerator>(dieRPC).Method, NSTargets.All, new object[0]);
    }

    [RPC]
    public override IEnumerator dieRPC() {
        state = State.Dead;

        // rotate timer pass
        float timer = 0;
        while (timer <= 1) {
            timer += Time.deltaTime / speed;
            tr.localEulerAngles = new Vector3(Mathf.Lerp(0, 60, timer),
                            tr.localEulerAngles.y, tr.localEulerAngles.z);

            yield return null;
        }

        yield return new WaitForSeconds(1);

        //pre reposition
        tr.localPosition    = new Vector3(tr.localPosition.x,
                initY - 10, tr.localPosition.z);

        tr.localEulerAngles = new Vector3(0, tr.localEulerAngles.y, tr.localEulerAngles.z);

        // get up
        timer = 0;
        while (timer <= 1) {
            timer += Time.deltaTime / relifeSpeed;
            tr.localPosition = new Vector3(tr.localPosition.x,
                Mathf.Lerp(initY - 10 , initY, timer),
                tr.localPosition.z);
            yield return null;
        }


        lifes = lifesMax;
        state = State.New;
    }

}
