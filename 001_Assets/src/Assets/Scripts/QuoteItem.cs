// A quote for the end of a level; publish puts it in prefs "QuoteText" and "QuoteAuthor" for the
// win / defeat window's labels (UILabelFromPrefs).
public class QuoteItem
{
	public string text;
	public string author;

	public QuoteItem(string text, string author)
	{
		this.text = text;
		this.author = author;
	}

	public virtual void publish()
	{
		PlayerPrefsExt.SetString("QuoteText", text);
		PlayerPrefsExt.SetString("QuoteAuthor", author);
		GlobalEvents.OnSetKey();
	}
}
