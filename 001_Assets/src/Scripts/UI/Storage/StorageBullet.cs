/// <summary>
/// Shows an item's gold price, read from PlayerPrefs, in a localized label and copies the price
/// into the cost resources.
/// </summary>
[System.Serializable]
public class StorageBullet : UnityEngine.MonoBehaviour
{
    public string goldCostKey;
    public UILabel goldLabel;
    public string goldLabelLangKey;
    public PlayerResources cost;
    public int index;
    public int count;
    public StorageBullet()
    {
        this.goldCostKey = string.Empty;
        this.goldLabelLangKey = string.Empty;
    }
    /// <summary>
    /// Rebuilds the label text in the new language by running the same code as OnEnable.
    /// </summary>
    public virtual void OnLocalize(Localization loc)
    {
        this.OnEnable();
        return;
    }
    public virtual void OnEnable()
    {
        int gold = 0;
        // With no key set, neither the cost nor the label is touched.
        if (this.goldCostKey != string.Empty)
        {
            // A missing key defaults to 5 gold. In the label template, ## is replaced by the price
            // and @@ by count.
            gold = UnityEngine.PlayerPrefs.GetInt(this.goldCostKey, 5);
            this.cost.gold = gold;
            string text = Localization.instance.Get(this.goldLabelLangKey).Replace("##", gold.ToString());
            text = text.Replace("@@", this.count.ToString());
            this.goldLabel.text = text;
        }
        return;
    }
    public virtual void Main()
    {
    }
}
