// Stand-in for NGUI's UIInput: an editable text shown on its label.
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public UILabel label;
	string mText = string.Empty;

	public string text
	{
		get { return mText; }
		set
		{
			mText = value ?? string.Empty;
			if (label != null) label.text = mText;
		}
	}
}
