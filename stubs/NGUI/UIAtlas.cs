// Stand-in for NGUI's UIAtlas: the sprites of an atlas (name and pixel size) and its replacement atlas.
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	public class Sprite
	{
		public string name;
		public Vector2 size;
	}

	public List<Sprite> spriteList = new List<Sprite>();
	UIAtlas mReplacement;

	// Like NGUI: when set, this atlas hands out the replacement's sprites.
	public UIAtlas replacement
	{
		get { return mReplacement; }
		set
		{
			UIAtlas rep = value;
			if (rep == this) rep = null;
			if (rep != null && rep.replacement == this) rep.replacement = null;
			mReplacement = rep;
		}
	}

	public Sprite GetSprite(string name)
	{
		if (mReplacement != null) return mReplacement.GetSprite(name);
		foreach (Sprite s in spriteList) if (s.name == name) return s;
		return null;
	}
}
