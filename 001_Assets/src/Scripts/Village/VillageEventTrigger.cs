/*
 * Rotates this object toward a per-player orientation when a village is caught, blending from its
 * current angles over speed seconds.
 */
using System;
using UnityEngine;

[Serializable]
public class VillageEventTrigger : MonoBehaviourExt
{
    public Vector3 neutral;

    public Vector3 player1;

    public Vector3 player2;

    public bool start;

    private Vector3 from;

    private Vector3 to;

    private float timer;

    private float speed;

    public VillageEventTrigger()
    {
        this.speed = 1f;
    }

    /// <summary>
    /// Player ids other than 1 and 2 leave the trigger unchanged.
    /// </summary>
    public virtual void onCatch(int playerId)
    {
        if (playerId == 1)
        {
            from = transform.localEulerAngles;
            to = player1;
            start = true;
        }

        if (playerId == 2)
        {
            from = transform.localEulerAngles;
            to = player2;
            start = true;
        }
    }

    public override void Update()
    {
        if (!start) return;

        // Dividing by speed makes it the duration in seconds, so with speed 1 the turn takes one
        // second.
        timer +=  Time.deltaTime / speed;

        if (timer <= 1f)
        {
            transform.localRotation = Quaternion.Lerp(Quaternion.Euler(from), Quaternion.Euler(to), timer);
        }
        else
        {
            // Once the timer passes 1, the rotation snaps exactly onto the target and the timer
            // resets for the next catch.
            transform.localEulerAngles = to;
            timer = 0;
            start = false;
        }
    }
}
