/// <summary>
/// Measures frames per second against unscaled time while recording, and shares the count through
/// getValue. Start registers the component as the shared instance, so StartRecord and StopRecord
/// depend on that Start having run. While recording, each Update counts one frame. Once a second of
/// real time has passed, the count becomes avgFPS and both counters restart.
/// </summary>
[System.Serializable]
public class FPS : IgnoreTime
{
    [System.NonSerialized]
    private static FPS instance;
    private bool started;
    private int avgFPS;
    private int currentFPS;
    private float iTimer;
    public FPS()
    {
    }
    public static void StartRecord()
    {
        FPS.instance.start();
    }
    public static void StopRecord()
    {
        FPS.instance.stop();
    }
    public virtual void start()
    {
        this.avgFPS = 0;
        this.currentFPS = 0;
        this.iTimer = 0f;
        this.resetRealTimeDelta();
        this.started = true;
        return;
    }
    public override void stop()
    {
        this.started = false;
        return;
    }
    public static float getValue()
    {
        // Reports 0 when no instance exists, and also until the first full second has been
        // measured.
        return (FPS.instance != null) ? ((float)FPS.instance.avgFPS) : 0f;
    }
    public override void Start()
    {
        FPS.instance = this;
    }
    public override void Update()
    {
        if (!this.started)
        {
            return;
        }
        this.iTimer = this.realTimeDelta;
        // Example: 42 Updates counted before the second elapses gives avgFPS 42. The Update that
        // crosses the second is not itself counted.
        if (this.iTimer >= 1f)
        {
            this.avgFPS = this.currentFPS;
            this.currentFPS = 0;
            this.iTimer = 0f;
            this.resetRealTimeDelta();
        }
        else
        {
            this.currentFPS++;
        }
        return;
    }
}
