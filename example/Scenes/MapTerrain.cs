// The level's ground on the "Terrain" layer (12): the camera drags on it (CameraMovement raycasts a finger's
// screen point onto the terrain layer to move along its path), and the walkable area units are placed on (NavMesh).
using UnityEngine;
using B = MapBuild;

public static class MapTerrain
{
    public static void Build()
    {
        GameObject go = B.Obj("Terrain", null, new Vector3(0, -0.5f, 120));   // its top at the road's height
        go.layer = 12; // Terrain
        B.Box(go, new Vector3(400, 1, 600));
    }
}
