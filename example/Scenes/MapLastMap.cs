// The last map's opening video: LastMapVideo (Intro.cs) sits inactive under /LastMapTrigger and is switched on
// once the level has loaded; it plays "LastMapVideo.mp4", then Players.afterLastMapVideo -> LastMapTrigger.Do
// removes the stone and sends the neutral camp out. No script of the game's first commit starts that video (the
// map notes: no LastMapVideo object): LevelLoadActivator below is the host's plain stand-in for that scene wiring,
// the level's counterpart of the menu's OnLoadTimedActive.
using UnityEngine;
using B = MapBuild;

public static class MapLastMap
{
    public static void Build()
    {
        GameObject trigger = GameObject.Find("/LastMapTrigger");
        GameObject video = B.Obj("LastMapVideo", trigger.transform);
        B.Add<LastMapVideo>(video);
        video.SetActive(false);
        B.Add<LevelLoadActivator>(trigger).objectToActivate = video;
    }
}

// Switches its object on when the level has loaded (GlobalEventsExt.OnLateLoad).
public class LevelLoadActivator : MonoBehaviour
{
    public GameObject objectToActivate;

    void OnEnable()
    {
        GlobalEventsExt.OnLateLoad += OnLateLoad;
    }

    void OnDisable()
    {
        GlobalEventsExt.OnLateLoad -= OnLateLoad;
    }

    void OnLateLoad()
    {
        objectToActivate.SetActive(true);
    }
}
