// Stand-in for NGUI's UITexture: a widget drawing its material's texture.
using UnityEngine;

public class UITexture : UIWidget
{
	public Material material;
}
