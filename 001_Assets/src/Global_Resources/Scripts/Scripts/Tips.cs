using UnityEngine;

// Loading tips from Localization: "TipsCount" of them, keys "Tip0", "Tip1", ...
public static class Tips
{
	public static TipItem getTip()
	{
		int count = 0;
		int.TryParse(Localization.instance.Get("TipsCount"), out count);
		if (count <= 0) return new TipItem(string.Empty);
		return new TipItem(Localization.instance.Get("Tip" + Random.Range(0, count)));
	}
}
