/*
 * Works like the atlas localizer but for a UIFont: each frame, if the localization language has
 * changed since the last swap, it points the font's replacement at a prefab loaded from Resources.
 * The path also carries the size.
 */
using UnityEngine;

[AddComponentMenu("NGUI/UI/Localize Font")]
public class UILocalizeFont : MonoBehaviourExt
{
    public string prefix;
    public string[] references;
    public int size;

    string mLanguage = string.Empty;

    UIFont font;
    bool inited = false;

    public void Init() {
        if (inited) return;

        this.mLanguage = string.Empty;
        this.font = GetComponent<UIFont>();

        inited = true;
    }

    public void Update() {
        this.Init();

        if (Localization.instance != null) {
            this.OnLocalize(Localization.instance);
        }
    }

    public void OnLocalize(Localization loc) {
        this.Init();

        if (this.mLanguage != loc.currentLanguage && this.font != null) {
            // With prefix "Fonts/", reference "EN" and size 24, the path is "Fonts/EN24", so each
            // size needs its own prefab per language.
            GameObject target = Resources.Load(prefix + references[loc.currentIndex] + size.ToString()) as GameObject;
            this.font.replacement = target.GetComponent<UIFont>(); 

            this.mLanguage = loc.currentLanguage;
        }
    }
}
