using System;
using System.Collections;
using UnityEngine;
[Serializable]
public class UISpriteShowHideFromPrefs : MonoBehaviourExtHalf
{
    public string key;
    private UISprite uiSprite;
    public bool softShowHide;
    public UISpriteShowHideFromPrefs()
    {
        this.key = string.Empty;
    }
	
    private IEnumerator replace()
    {
        bool flag = true;
        global::UnityEngine.Color color = global::UnityEngine.Color.white;
        int val = PlayerPrefsExt.GetInt(this.key, 0);
        if (val > 0)
        {
            if (this.uiSprite.enabled != flag)
            {
                this.uiSprite.enabled = flag;
                if (this.softShowHide == flag)
                {
                    color.a = 1f;
                    TweenColor.Begin(base.gameObject, 0.5f, color);
                }
            }
            yield break;
        }
        else
        {
            if (this.uiSprite.enabled == flag)
            {
                if (this.softShowHide == flag)
                {
                    color.a = 0;
                    TweenColor.Begin(base.gameObject, 0.5f, color);
                    yield return new WaitForSeconds(0.7f);
                }
                this.uiSprite.enabled = false;
            }
        }
        yield break;
    }
	
    public override void Start()
    {
        this.uiSprite = (UISprite)((UISprite)base.GetComponent(typeof(UISprite)));
    }
	
    public override void UpdateHalf()
    {
        UISpriteShowHideFromPrefs uISpriteShowHideFromPrefs = this;
        base.StartCoroutine(uISpriteShowHideFromPrefs.replace());
    }
}
