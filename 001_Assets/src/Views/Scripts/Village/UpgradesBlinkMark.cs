using UnityEngine;

// Marks the blinking sprites of a player's upgrades panel: BuildingMain turns them off when it refreshes the panel.
[System.Serializable]
public class UpgradesBlinkMark : MonoBehaviour
{
}
