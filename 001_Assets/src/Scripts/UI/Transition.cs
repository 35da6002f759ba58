/// <summary>
/// Plays a full-screen transition effect from a prefab under Resources/Transition named after the
/// style, and allows only one at a time through static state. play forces the time scale to 1 and
/// instantiates the prefab. With autoDestruct, it also schedules a coroutine on the instance
/// registered in Start. That coroutine fires the one-shot event halfway through and calls stop at
/// the end. stop destroys the effect a second later and sets the time scale to
/// App.currentGameSpeed.
/// </summary>
[System.Serializable]
public class Transition : IgnoreTime
{
    [System.NonSerialized]
    private static bool timerForward = true;
    [System.NonSerialized]
    private static bool stateActive;
    [System.NonSerialized]
    private static UnityEngine.GameObject transitionGO;
    [System.NonSerialized]
    private static Transition _transition;
    [System.NonSerialized]
    private static UnityEngine.ParticleSystem ps;
    [System.NonSerialized]
    private static UnityEngine.ParticleSystem.Particle[] points;
    [System.NonSerialized]
    private static bool started;
    [System.NonSerialized]
    private static float timer;
    [System.NonSerialized]
    private static float duration;
    [System.NonSerialized]
    public static System.Action @event;
    public Transition()
    {
    }
    public override void Start()
    {
        Transition._transition = this;
        return;
    }
    public static bool play(TransitionStyle style, float duration)
    {
        return Transition.play(style, duration, false);
    }
    /// <summary>
    /// Returns false without creating anything while another transition is active, but the time
    /// scale is set to 1 in either case.
    /// </summary>
    public static bool play(TransitionStyle style, float duration, bool autoDestruct)
    {
        UnityEngine.Time.timeScale = 1f;
        bool result = false;
        if (Transition.stateActive)
        {
            result = false;
        }
        else
        {
            Transition.stateActive = true;
            // The prefab path is the style's enum name appended to "Transition/".
            Transition.transitionGO = ((UnityEngine.GameObject)UnityEngine.Object.Instantiate(UnityEngine.Resources.Load(Boo.Lang.Runtime.RuntimeServices.op_Addition("Transition/", style.ToString())) as UnityEngine.GameObject, UnityEngine.Vector3.zero, UnityEngine.Quaternion.identity));
            UnityEngine.ParticleSystem p = Transition.transitionGO.GetComponentInChildren(typeof(UnityEngine.ParticleSystem)) as UnityEngine.ParticleSystem;
            if (p != null)
            {
                Transition.ps = p;
                Transition.ps.Play();
                // If the prefab has a particle system, its start lifetime is set to the transition
                // duration.
                Transition.ps.startLifetime = duration;
            }
            if (autoDestruct)
            {
                // autoStop needs the static instance set by Start, so a Transition component must
                // have started before an auto-destructing transition is played.
                Transition.autoStop(duration);
            }
            result = true;
        }
        return result;
    }
    private static void autoStop(float duration)
    {
        Transition._transition.StartCoroutine(Transition._transition.autoStopYield(duration));
        return;
    }
    /// <summary>
    /// With a duration of 1, event runs after 0.5 seconds of real time, stop runs after 1 second,
    /// and the object is destroyed 1 second later. The event is cleared after running, so it fires
    /// for one transition only.
    /// </summary>
    public virtual System.Collections.IEnumerator autoStopYield(float duration)
    {
        yield return this.StartCoroutine(this.WaitForSecondsIgnore((duration / 2f)));
        if (Transition.@event != null)
        {
            Transition.@event();
        }
        Transition.@event = null;
        yield return this.StartCoroutine(this.WaitForSecondsIgnore((duration / 2f)));
        Transition.stop();
    }
    public static void stop()
    {
        // Calling stop when nothing is active changes nothing, including the time scale.
        if (!Transition.stateActive)
        {
            return;
        }
        Transition.stateActive = false;
        Transition.started = false;
        if (Transition.transitionGO)
        {
            UnityEngine.Object.Destroy(Transition.transitionGO, 1f);
        }
        UnityEngine.Time.timeScale = App.currentGameSpeed;
    }
}
