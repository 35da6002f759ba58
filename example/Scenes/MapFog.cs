// Fog of war: what a level and its prefabs carry for it. The level's switch is a FOW object with
// _isEnabled (FOW.Start sets the static FOW.isEnabled; a FOWUnit, a FOW too, leaves it): fog is on in every level.
// A unit's FOWUnit (Dynamic, on its root with its collider) and a tower gun's (Static) see `range` around them;
// UnitMain.onCreate starts each (FOWUnit.init) once its owner's unit layer is set. The castles carry none: they sit on
// the one "Building" layer of both players, which FOWUnit.check (the player's unit layer mask) can't place.
// A unit's model has a Renderer for the fog to hide.
using UnityEngine;
using B = MapBuild;

public static class MapFog
{
    public const float UnitRange = 30;   // over the archers' sight (29)
    public const float TowerRange = 35;  // over the towers' sight (32)

    public static void Level()
    {
        // One switch per level, at the scene root; fog is always on.
        B.Add<FOW>(B.Obj("FOW", null))._isEnabled = true;
    }

    public static void Unit(GameObject unit, GameObject model)
    {
        // The Renderer is added before the FOWUnit, so the fog has something to hide.
        B.Add<Renderer>(model);
        Add(unit, UnitRange, FOWType.Dynamic);
    }

    public static void Tower(GameObject gun)
    {
        Add(gun, TowerRange, FOWType.Static);
    }

    static void Add(GameObject go, float range, FOWType type)
    {
        // range and type are set right after the component is added. They are in place before
        // UnitMain.onCreate calls FOWUnit.init.
        FOWUnit fowUnit = B.Add<FOWUnit>(go);
        fowUnit.range = range;
        fowUnit.type = type;
    }
}
