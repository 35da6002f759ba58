/*
 * Shows the sprite while the integer preference under key is above 0 and hides it otherwise,
 * starting a new coroutine on every UpdateHalf. With softShowHide the change fades the colour's
 * alpha over 0.5 seconds. On hiding, the sprite is disabled only after a 0.7 second wait, so the
 * fade can finish.
 */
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
	
    private IEnumerator showOrHide()
    {
        Color color = Color.white;
        int val = PlayerPrefsExt.GetInt(this.key, 0);
        if (val > 0)
        {
            if (!this.uiSprite.enabled)
            {
                this.uiSprite.enabled = true;
                if (this.softShowHide)
                {
                    color.a = 1f;
                    TweenColor.Begin(base.gameObject, 0.5f, color);
                }
            }
            yield break;
        }
        else
        {
            if (this.uiSprite.enabled)
            {
                if (this.softShowHide)
                {
                    color.a = 0;
                    TweenColor.Begin(base.gameObject, 0.5f, color);
                    // The sprite stays enabled during this wait, so coroutines started in the
                    // meantime also begin a fade and wait.
                    yield return new WaitForSeconds(0.7f);
                }
                this.uiSprite.enabled = false;
            }
        }
        yield break;
    }
	
    public override void Start()
    {
        this.uiSprite = (UISprite)base.GetComponent(typeof(UISprite));
    }
	
    public override void UpdateHalf()
    {
        base.StartCoroutine(this.showOrHide());
    }
}
