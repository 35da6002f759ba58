// A loading tip; publish puts it in prefs "TipText" for the loader's label (UILabelFromPrefs).
public class TipItem
{
	public string text;

	public TipItem(string text)
	{
		this.text = text;
	}

	public virtual void publish()
	{
		PlayerPrefsExt.SetString("TipText", text);
		GlobalEvents.OnSetKey();
	}
}
