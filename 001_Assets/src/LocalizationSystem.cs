/*
 * Treats a notification's title and text as localization keys. While playing with a Localization
 * instance, the getters translate the stored keys; otherwise they return the raw keys. updateUI
 * copies the resolved values into the child labels named Header and Description when they exist.
 * getDeclination picks a plural form for a count.
 */
using System;
using UnityEngine;

[Serializable]
public class LocalizationSystem : NS
{
    [HideInInspector]
    public string _title;
    [HideInInspector]
    public string _text;

    override public string title {
        get {
            if (Localization.instance != null && Application.isPlaying) {
                return Localization.instance.Get(_title);
            }
            else {
                return _title;
            }
        }
        set {
            _title = value;
        }
    }
    
    override public string text {
        get {
            if (Localization.instance != null && Application.isPlaying) {
                return Localization.instance.Get(_text);
            }
            else {
                return _text;
            }
        }
        set {
            _text = value;
        }
    }
    
    override public void updateUI()
    {
        Transform part = null;
        part = this.transform.Find("Header");
        if (part) {
            UILabel label = part.GetComponent(typeof(UILabel)) as UILabel;
            if (label) label.text = title;
        }
        part = this.transform.Find("Description");
        if (part) {
            UILabel label = part.GetComponent(typeof(UILabel)) as UILabel;
            if (label) label.text = text;
        }
    }

    static public string getPostfix()  {
        return Localization.getPostfix();
    }

    /// <summary>
    /// For Russian, counts ending in 1 but not 11 take "one" (21 gives one), endings 2 to 4 outside
    /// 12 to 14 take "two" (23 gives two, 13 and 112 give many), and the rest take "many", each
    /// with the postfix appended. Other languages use "one" only for exactly 1, with no postfix.
    /// </summary>
    static public string getDeclination(int count, string one, string two, string many) {
        if (Localization.instance.currentLanguage == "Russian") {
            if (count % 10 == 1 && count % 100 != 11) {
                return one+getPostfix();
            } else {
                if (count % 10 >= 2 && count % 10 <= 4 && (count % 100 < 12 || count % 100 > 14))
                    return two+getPostfix();
                else
                    return many+getPostfix();
            }
        } else {
            if (count == 1)
                return one;
            else
                return many;
        }
    }
}
