// Stand-in for NGUI's UIRoot: marks the top of a UI hierarchy (nothing to scale here).
using UnityEngine;

public class UIRoot : MonoBehaviour
{
}
