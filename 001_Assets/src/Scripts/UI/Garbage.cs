/// <summary>
/// Unloads texture assets at three points in the scene lifecycle. The clearReferences list is
/// unloaded when the component starts, clearOnGame when a load begins, and clearOnMenu after the
/// last menu load, with the last two driven by GlobalEventsExt events. Each list is walked in
/// order, and every entry is passed to Resources.UnloadAsset. Static helpers switch to the scene
/// named empty or run a full cleanup pass. Start also publishes the instance as gc.
/// </summary>
[System.Serializable]
public class Garbage : MonoBehaviourExt
{
    public UnityEngine.Texture[] clearReferences;
    public UnityEngine.Texture[] clearOnMenu;
    public UnityEngine.Texture[] clearOnGame;
    [System.NonSerialized]
    public static Garbage gc;
    public Garbage()
    {
    }
    public static void PreloadScene()
    {
        UnityEngine.Application.LoadLevel("empty");
    }
    /// <summary>
    /// Order matters: the object cache is reset before the managed collection and the unused-asset
    /// unload, so anything it releases is already unreferenced when those two run.
    /// </summary>
    public static void Collect()
    {
        ObjectCache.Reset();
        System.GC.Collect();
        UnityEngine.Resources.UnloadUnusedAssets();
    }
    public override void OnEnable()
    {
        GlobalEventsExt.OnLoadBegin += new GlobalEventsExt.OnLoadBeginEventHandler(this.OnLoadBegin);
        GlobalEventsExt.OnLoadMenuAfterLast += new GlobalEventsExt.OnLoadMenuAfterLastEventHandler(this.OnLoadMenuAfterLast);
        return;
    }
    /// <summary>
    /// Removes the same two handlers added in OnEnable. Delegates built from the same method and
    /// instance compare equal, so these fresh delegates remove the earlier ones and subscriptions
    /// do not pile up across enable cycles.
    /// </summary>
    public override void OnDisable()
    {
        GlobalEventsExt.OnLoadBegin -= new GlobalEventsExt.OnLoadBeginEventHandler(this.OnLoadBegin);
        GlobalEventsExt.OnLoadMenuAfterLast -= new GlobalEventsExt.OnLoadMenuAfterLastEventHandler(this.OnLoadMenuAfterLast);
        return;
    }
    public override void Start()
    {
        Garbage.gc = this;
        for (int i = 0; i < this.clearReferences.Length; i++)
        {
            // Entries that are not already a UnityEngine.Object go through the Boo runtime
            // coercion before the cast.
            object asset = this.clearReferences[i];
            if (!(asset is UnityEngine.Object))
            {
                asset = Boo.Lang.Runtime.RuntimeServices.Coerce(asset, typeof(UnityEngine.Object));
            }
            UnityEngine.Resources.UnloadAsset(((UnityEngine.Object)asset));
        }
        return;
    }
    public virtual void OnLoadBegin()
    {
        for (int i = 0; i < this.clearOnGame.Length; i++)
        {
            object asset = this.clearOnGame[i];
            if (!(asset is UnityEngine.Object))
            {
                asset = Boo.Lang.Runtime.RuntimeServices.Coerce(asset, typeof(UnityEngine.Object));
            }
            UnityEngine.Resources.UnloadAsset(((UnityEngine.Object)asset));
        }
        return;
    }
    public virtual void OnLoadMenuAfterLast()
    {
        for (int i = 0; i < this.clearOnMenu.Length; i++)
        {
            object asset = this.clearOnMenu[i];
            if (!(asset is UnityEngine.Object))
            {
                asset = Boo.Lang.Runtime.RuntimeServices.Coerce(asset, typeof(UnityEngine.Object));
            }
            UnityEngine.Resources.UnloadAsset(((UnityEngine.Object)asset));
        }
        return;
    }
}
