/// <summary>
/// Keeps a sibling UICheckbox in step with an integer stored under key through PlayerPrefsExt.
/// Start loads it, with a missing key meaning unchecked, and OnActivate writes 1 or 0. Both do
/// nothing when no checkbox was found.
/// </summary>
[System.Serializable]
public class UICheckboxValueFromPrefs : MonoBehaviourExt
{
    public string key;
    private UICheckbox checkbox;
    public UICheckboxValueFromPrefs()
    {
    }
    public override void Start()
    {
        this.checkbox = this.GetComponent(typeof(UICheckbox)) as UICheckbox;
        this.load();
    }
    public virtual void OnActivate()
    {
        if (!this.checkbox)
        {
            return;
        }
        PlayerPrefsExt.SetInt(this.key, this.checkbox.isChecked ? 1 : 0);
    }
    public virtual void load()
    {
        if (!this.checkbox)
        {
            return;
        }
        this.checkbox.isChecked = PlayerPrefsExt.GetInt(this.key, 0) == 1;
    }
}
