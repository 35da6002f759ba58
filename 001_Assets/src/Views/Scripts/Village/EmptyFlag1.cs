using UnityEngine;

// Marks the objects of a player's upgrades panel that BuildingMain looks up by type.
[System.Serializable]
public class EmptyFlag1 : MonoBehaviour
{
}
