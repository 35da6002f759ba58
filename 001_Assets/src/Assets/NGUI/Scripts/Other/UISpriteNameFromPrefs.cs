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
    private int oldValue;

    public UISpriteNameFromPrefs()
    {
        spriteName = string.Empty;
        key = string.Empty;
        oldValue = -1;
    }

    private string replace()
    {
        bool flag = true;
        int @int = PlayerPrefsExt.GetInt(this.key, 0);
        string result;
        if (this.oldValue != @int)
        {
            if (this.uiTexture != null)
            {
                this.uiTexture.material.mainTexture = null;
            }
            this.oldValue = @int;
            if (@int != 0 || this.canBeNull == flag)
            {
                result = this.spriteName.Replace("##", @int.ToString());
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
        this.uiSprite = (UISprite)((UISprite)base.GetComponent(typeof(UISprite)));
        this.uiTexture = (UITexture)((UITexture)base.GetComponent(typeof(UITexture)));
        if (this.uiTexture != null)
        {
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
        UISpriteNameFromPrefs uISpriteNameFromPrefs = this;
        string text = uISpriteNameFromPrefs.replace();	
        if (!string.IsNullOrEmpty(this.key) && text != string.Empty)
        {
            if (this.uiTexture != null)
            {
				this.mat.mainTexture = Resources.Load(text) as Texture;
                this.uiTexture.material = null;
                this.uiTexture.material = this.mat;
                this.uiTexture.material.mainTexture = this.mat.mainTexture;
                this.uiTexture.color = Color.white;
            }
            else
            {
                this.uiSprite.spriteName = text;
            }
        }
    }
}
