// Stand-in for NGUI's UIFont: a font component and its replacement font (no glyphs: UILabel measures with a fixed width).
using UnityEngine;

public class UIFont : MonoBehaviour
{
	UIFont mReplacement;

	// Like NGUI: when set, labels using this font are drawn with the replacement.
	public UIFont replacement
	{
		get { return mReplacement; }
		set
		{
			UIFont rep = value;
			if (rep == this) rep = null;
			if (rep != null && rep.replacement == this) rep.replacement = null;
			mReplacement = rep;
		}
	}
}
