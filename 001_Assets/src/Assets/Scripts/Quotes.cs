using UnityEngine;

// Quotes from Localization: "QuotesCount" of them, keys "Quote0", "Quote0.author", "Quote1", ...
public static class Quotes
{
	public static QuoteItem getQuote()
	{
		int count = 0;
		int.TryParse(Localization.instance.Get("QuotesCount"), out count);
		if (count <= 0) return new QuoteItem(string.Empty, string.Empty);
		int index = Random.Range(0, count);
		return new QuoteItem(Localization.instance.Get("Quote" + index), Localization.instance.Get("Quote" + index + ".author"));
	}
}
