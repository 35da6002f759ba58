using UnityEngine;

// Marks the wood label inside a player's resources panel (PlayerMain.init looks it up by type).
[System.Serializable]
public class WoodLabelMark : MonoBehaviour
{
}
