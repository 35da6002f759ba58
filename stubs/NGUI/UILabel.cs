// Stand-in for NGUI's UILabel: text with wrapping (lineWidth, maxLineCount) measured as NGUI does, with every glyph half as wide as a line is high.
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

public class UILabel : UIWidget
{
	public enum Effect { None, Shadow, Outline }

	const float glyphWidth = 0.5f;

	public UIFont font;
	public Effect effectStyle = Effect.None;
	public int lineWidth = 0;
	public int maxLineCount = 0;
	public bool supportEncoding = true;
	string mText = string.Empty;

	public string text { get { return mText; } set { mText = value ?? string.Empty; } }

	// Size of the printed text in units of the font size (the label's localScale), after wrapping.
	public override Vector2 relativeSize
	{
		get
		{
			if (mText.Length == 0) return new Vector2(1f, 1f);
			string s = mText.Replace("\\n", "\n");
			if (supportEncoding) s = Regex.Replace(s, @"\[[0-9a-fA-F]{6}\]|\[-\]", string.Empty);
			float scale = transform.localScale.x;
			float maxWidth = (lineWidth > 0 && scale > 0f) ? lineWidth / scale : 0f;
			int maxChars = (maxWidth > 0f) ? Mathf.Max(1, (int)(maxWidth / glyphWidth)) : int.MaxValue;

			List<string> lines = new List<string>();
			foreach (string paragraph in s.Split('\n'))
			{
				string line = string.Empty;
				foreach (string word in paragraph.Split(' '))
				{
					if (line.Length > 0 && line.Length + 1 + word.Length > maxChars)
					{
						lines.Add(line);
						line = word;
					}
					else line = (line.Length > 0) ? line + " " + word : word;
				}
				lines.Add(line);
			}
			if (maxLineCount > 0 && lines.Count > maxLineCount) lines.RemoveRange(maxLineCount, lines.Count - maxLineCount);

			int longest = 0;
			foreach (string line in lines) longest = Mathf.Max(longest, line.Length);
			return new Vector2(Mathf.Max(longest * glyphWidth, maxWidth), lines.Count);
		}
	}
}
