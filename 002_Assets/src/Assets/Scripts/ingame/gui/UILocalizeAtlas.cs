/*
 * Replaces the attached UIAtlas with a language-specific atlas prefab from Resources whenever the
 * current localization language differs from the last one applied. Update checks
 * Localization.instance every frame, and Init caches the atlas once before the first check.
 */
using UnityEngine;

[AddComponentMenu("NGUI/UI/Localize Atlas")]
public class UILocalizeAtlas : MonoBehaviourExt
{
    public string prefix;
    public string[] references;

    string mLanguage = string.Empty;

    UIAtlas atlas;
    bool inited = false;

    public void Init() {
        if (inited) return;

        this.mLanguage = string.Empty;
        this.atlas = GetComponent<UIAtlas>();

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

        if (this.mLanguage != loc.currentLanguage && this.atlas != null) {
            // The resource path is prefix followed by the entry at the language's index, so the
            // order of references must match the localization's language order.
            GameObject target = Resources.Load(prefix + references[loc.currentIndex]) as GameObject;
            this.atlas.replacement = target.GetComponent<UIAtlas>(); 

            this.mLanguage = loc.currentLanguage;
        }
    }
}
