/*
 * Attaches one map's MapItem settings to a localized config component.
 */
using UnityEngine;

[System.Serializable]
public class MapItemConfig  : LocalizationSystem {

[SerializeField]
public MapItem info;

}
