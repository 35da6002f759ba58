/*
 * Swaps a sprite name or a texture when an integer preference under key changes. In the template
 * spriteName, "##" is replaced by the stored number. A UITexture, if present, gets the resource of
 * that name through a material created in Start and destroyed in OnDestroy; otherwise the UISprite
 * gets the name.
 */
using System;
using UnityEngine;

[Serializable]
public class UISpriteNameFromPrefs : MonoBehaviourExtHalf
{
    public string spriteName;
    public string key;

    private UISprite uiSprite;
    private UITexture uiTexture;

    public bool canBeNull;
    private Material mat;
    /// <summary>
    /// Last preference value seen; it starts at -1, so the first pass counts as a change for any
    /// stored value other than -1.
    /// </summary>
    private int oldValue;

    public UISpriteNameFromPrefs()
    {
        spriteName = string.Empty;
        key = string.Empty;
        oldValue = -1;
    }

    /// <summary>
    /// Returns an empty string when nothing changed, or when the value is 0 and canBeNull is off;
    /// in that last case the texture is also painted black. Example: "icon_##" with stored value 3
    /// gives "icon_3".
    /// </summary>
    private string changedSpriteName()
    {
        int prefValue = PlayerPrefsExt.GetInt(this.key, 0);
        string result;
        if (this.oldValue != prefValue)
        {
            if (this.uiTexture != null)
            {
                this.uiTexture.material.mainTexture = null;
            }
            this.oldValue = prefValue;
            if (prefValue != 0 || this.canBeNull)
            {
                result = this.spriteName.Replace("##", prefValue.ToString());
                return result;
            }
            if (this.uiTexture != null)
            {
                this.uiTexture.color = Color.black;
            }
        }
        result = string.Empty;
        return result;
    }

    public override void Start()
    {
        this.uiSprite = (UISprite)base.GetComponent(typeof(UISprite));
        this.uiTexture = (UITexture)base.GetComponent(typeof(UITexture));
        if (this.uiTexture != null)
        {
            // Drawn black until a name is loaded, which sets it to white.
            this.uiTexture.color = Color.black;
        }
        this.mat = new Material(Shader.Find("Unlit/Transparent Colored"));
    }

    public override void OnDestroy()
    {
        UnityEngine.Object.Destroy(this.mat);
    }

    public override void UpdateHalf()
    {
        string newName = this.changedSpriteName();	
        if (!string.IsNullOrEmpty(this.key) && newName != string.Empty)
        {
            if (this.uiTexture != null)
            {
				this.mat.mainTexture = Resources.Load(newName) as Texture;
                this.uiTexture.material = null;
                this.uiTexture.material = this.mat;
                this.uiTexture.material.mainTexture = this.mat.mainTexture;
                this.uiTexture.color = Color.white;
            }
            else
            {
                this.uiSprite.spriteName = newName;
            }
        }
    }
}
