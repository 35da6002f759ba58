/*
 * Subscribes to the global key-set event only while enabled, so subclasses refresh in
 * OnPrefsUpdate on every key change or direct OnSetValue call.
 */
using UnityEngine;

public abstract class UIPrefs : MonoBehaviourExtHalf
{
    public void OnEnable() {
        GlobalEventsExt.OnSetKey += prefsUpdate;
    }
    public void OnDisable() {
        GlobalEventsExt.OnSetKey -= prefsUpdate;
    }

    public void OnSetValue() {
        prefsUpdate();
    }

    protected abstract void OnPrefsUpdate();

    protected void prefsUpdate() {
        this.OnPrefsUpdate();
    }
}
