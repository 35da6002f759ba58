/*
 * Holds text for the UIPrefs component on this object; it reads as empty until first set, and each
 * set makes that component refresh.
 */
using UnityEngine;

public class UILabelFromPrefsBridge : MonoBehaviourExt
{
    public enum BridgePlace
    { 
        Main,
        Append,
    }

    public BridgePlace bridgePlace;

    bool inited = false;
    string _text = string.Empty;

    public string text {
        get {
            if (!inited) return string.Empty;
            return _text;
        }
        set {
            _text = value;
            this.inited = true;
            // Throws if this object has no UIPrefs component.
            this.GetComponent<UIPrefs>().OnSetValue();
        }
    }
   
   
}
