// Stand-in for 2D Toolkit's tk2dSprite: a component holding the sprite's scale (the unit health bars set it).
using UnityEngine;

public class tk2dSprite : MonoBehaviour
{
	public Vector3 scale = Vector3.one;
}
