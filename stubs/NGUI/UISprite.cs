// Stand-in for NGUI's UISprite (2.6+: fillAmount on the sprite itself): a named sprite of an atlas.
using UnityEngine;

public class UISprite : UIWidget
{
	public UIAtlas atlas;
	public string spriteName;
	float mFillAmount = 1f;

	public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }

	// Pixel size of the sprite in its atlas (zero if the atlas doesn't hold it).
	public Vector2 size
	{
		get
		{
			UIAtlas.Sprite s = (atlas != null) ? atlas.GetSprite(spriteName) : null;
			return (s != null) ? s.size : Vector2.zero;
		}
	}
}
