/*
 * Drives a unit that alternates between an opened and a closed mode, each with its own moving
 * speed and looping animation. Update flips the mode every openedTime seconds while the mover is
 * Moving, and starts the open or close coroutine. Each coroutine pauses the mover, plays a
 * transition clip for one second, applies the new speeds, then resumes. While closed, the unit
 * destroys one nearby non-neutral unit per frame. Attack animations start only once the mover
 * enters Attack and canAttack is true.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;

[System.Serializable]
public class UnitMetaball : MonoBehaviourExt {

	public UnitMain unitMain;
    public UnitMover unitMover;
    public float acceleration = 50;
    public float openedAnimationSpeed;
    public float closedAnimationSpeed;
    public float openedMovingSpeed;
    public float closedMovingSpeed;
    public string closeAnimation;
    public string openAnimation;
    public string closedAnimation;
    public string openedAnimation;
    public LayerMask killLayer;
    public float killInRadiusOnClosed;
    public string[] attackAnimations;
    /// <summary>
    /// Looping clip for the current mode. It stays empty until the first open or close coroutine
    /// finishes.
    /// </summary>
    private string curAnim = string.Empty;
    private float curSpeed;
    private bool opened;
    private float openedTimeCurrent;
    /// <summary>
    /// Seconds between mode flips. With 30, a unit moving continuously flips about every 30
    /// seconds.
    /// </summary>
    private float openedTime=30f;
    /// <summary>
    /// Tracks which animation set was last started, so the moving and attack clips are restarted
    /// only on a state change, not every frame.
    /// </summary>
    private UnitMover.UnitMoverState currentState = UnitMover.UnitMoverState.WaitForGroup;

    public override void Start () {
        // Setting the deadline to now makes the first Moving frame flip opened to true at once and
        // run open().
        openedTimeCurrent = Time.time;
        unitMain.metaball = this;
    }

    public override void OnDestroy()
    {
        // Runs whenever this component is destroyed, ending the game.
        Players.completeGame();
    }

	public override void Update () {

        if (unitMover.state == UnitMover.UnitMoverState.Moving)
        {
            if (currentState != UnitMover.UnitMoverState.Moving)
            {
                currentState = UnitMover.UnitMoverState.Moving;
                unitMain.resetAnimationGroup();
                unitMain.playAnimation(new string[] { curAnim }, "moving", curSpeed);
            }

            // The return below skips the kill and attack checks on the frame the mode flips.
            if (Time.time > openedTimeCurrent)
            {
                openedTimeCurrent = Time.time + openedTime;

                opened = !opened;

                if (opened == true)
                    StartCoroutine(open());
                else StartCoroutine(close());

                return;
            }

            // Kills happen only in closed mode, within killInRadiusOnClosed, and only to colliders
            // on killLayer.
            if (!opened)
            {
                var b = Physics.OverlapSphere(transform.position, killInRadiusOnClosed, killLayer);

                UnitMain unit = null;

                for (int i = 0, j = b.Length; i < j; i++)
                {

                    unit = b[i].GetComponent(typeof(UnitMain)) as UnitMain;

                    if (unit != null && unit.unit.envNeutral == true){
                        continue;
                    }

                    // Units already being destroyed are skipped. The break limits each frame to a
                    // single kill.
                    if (unit != null && !unit.destroing) {

                        unit.destroy(false);
                        break;
                    }
                }
            }
        }

        if (unitMover.state == UnitMover.UnitMoverState.Attack && unitMain.canAttack == true && currentState != UnitMover.UnitMoverState.Attack)
        {
            currentState = UnitMover.UnitMoverState.Attack;
            unitMain.resetAnimationGroup();
            unitMain.playAnimation(attackAnimations, "attack", unitMover.props.attackAnimationsSpeed);
        }
	}

    IEnumerator open()
    {
        unitMain.canAttack = false;
        unitMover.stop();
        unitMain.playAnimation(openAnimation, unitMover.props.movingAnimationsSpeed);

        // After the one-second transition clip, the opened speeds are written both to the unit's
        // movement range and, when present, to the navmesh agent.
        yield return new WaitForSeconds(1f);
        unitMain.unit.movement.speedFrom = openedMovingSpeed;
        unitMain.unit.movement.speedTo = openedMovingSpeed;

        if (unitMover.navMesh != null)
        {
            unitMover.navMesh.acceleration = acceleration;
            unitMover.navMesh.speed = openedMovingSpeed;
        }

        curAnim = openedAnimation;
        curSpeed = openedAnimationSpeed;
        unitMover.state = UnitMover.UnitMoverState.Idle;
        // Resetting this to WaitForGroup makes the next Moving frame replay the new curAnim.
        currentState = UnitMover.UnitMoverState.WaitForGroup;
        unitMain.canAttack = true;
        unitMover.play();
    }

    IEnumerator close()
    {
        unitMain.canAttack = false;
        unitMover.stop();
        unitMain.playAnimation(closeAnimation, unitMover.props.movingAnimationsSpeed);

        yield return new WaitForSeconds(1f);
        unitMain.unit.movement.speedFrom = closedMovingSpeed;
        unitMain.unit.movement.speedTo = closedMovingSpeed;

        if (unitMover.navMesh != null)
        {
            unitMover.navMesh.acceleration = acceleration;
            unitMover.navMesh.speed = closedMovingSpeed;
        }

        curAnim = closedAnimation;
        curSpeed = closedAnimationSpeed;
        unitMover.state = UnitMover.UnitMoverState.Idle;
        currentState = UnitMover.UnitMoverState.WaitForGroup;
        // canAttack stays false after closing, so the attack branch in Update cannot fire until
        // open() runs again.
        unitMain.canAttack = false;
        unitMover.play();
    }
}
