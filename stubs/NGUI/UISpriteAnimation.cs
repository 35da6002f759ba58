// Stand-in for NGUI's UISpriteAnimation: the game only holds a reference to it.
using UnityEngine;

public class UISpriteAnimation : MonoBehaviour
{
}
