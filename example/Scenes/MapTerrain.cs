// The level's ground on the "Terrain" layer (12): the camera drags on it (CameraMovement raycasts a finger's
// screen point onto the terrain layer to move along its path). Only the camera looks for this layer.
using UnityEngine;
using B = MapBuild;

public static class MapTerrain
{
    public static void Build()
    {
        GameObject go = B.Obj("Terrain", null, new Vector3(0, -2, 120));
        go.layer = 12; // Terrain
        B.Box(go, new Vector3(400, 1, 600));
    }
}
