/*
 * Depth values for minimap layers, lowest first: roads, colored roads, points, switchers, castles
 * and villages, point icons and progress, towers, building places, unit arrows, units, then the
 * bar above all. Castles and villages share depth 6.
 */
using UnityEngine;

[System.Serializable]
public class Minimap  : MonoBehaviourExt {

[SerializeField]
public static int roadsDepth = 0;

public static int towersDepth = 9;

public static int roadsColoredDepth = 1;

public static int pointsDepth = 2;

public static int pointsIconDepth = 7;

public static int pointsProgressDepth = 8;

public static int castlesDepth = 6;

public static int villagesDepth = 6;

public static int unitsDepth = 15;

public static int unitsArrowsDepth = 14;

public static int switchersDepth = 4;

public static int switchersCheckedDepth = 5;

public static int buildingPlacesDepth = 10;

public static int barDepth = 120;

public static int barScaleDepth = 121;

}
