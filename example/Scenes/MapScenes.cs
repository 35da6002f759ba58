// The level scenes: "map1" .. "map35" (one per level of the game, the last one is the last map) and
// "mapPreloader", which the loader loads next to a map; plus the prefabs a level loads (MapPrefabs).
// The maps' start conditions live in the config scene's MapsConfig (MapsConfigScene.Build).
using UnityEngine;

public static class MapScenes
{
    public static void Register()
    {
        for (int level = 1; level <= MapsConfigScene.LevelsCount; level++)
        {
            int levelId = level;
            Engine.RegisterScene("map" + level, () => MapLevel.Build(levelId, levelId == MapsConfigScene.LevelsCount));
        }
        Engine.RegisterScene("mapPreloader", MapPreloaderScene.Build);
        MapPrefabs.Register();
    }
}
