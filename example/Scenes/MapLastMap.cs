// The last map's opening video: LastMapVideo (Intro.cs) sits inactive under /LastMapTrigger; the trigger's
// LevelLoadActivator switches it on once the level has loaded; it plays "LastMapVideo.mp4", then
// Players.afterLastMapVideo -> LastMapTrigger.Do removes the stone and sends the neutral camp's boss out.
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
