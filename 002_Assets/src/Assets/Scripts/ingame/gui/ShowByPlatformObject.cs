/*
 * Keeps the object only for All, AndroidOnly, iOSAndAndroid and NotPremium; every other type is
 * hidden in Awake.
 */
using UnityEngine;
using System;

public class ShowByPlatformObject : MonoBehaviourExt
{
    public enum Type
    {
        All = 0,
        iOSOnly = 1,
        AndroidOnly = 2,
        StandaloneOnly = 3,
        iOSAndAndroid = 4,
        PremiumOnly = 5,
        NotPremium = 6,
    }

    public Type type;
    public bool destroy;

    public void Awake() {
        if (type == Type.All) return;
        if (type == Type.AndroidOnly || type == Type.iOSAndAndroid) return;
        if (type == Type.NotPremium) return;

        hide();
    }

    void hide() {
        // Destroy removes the whole object at the end of the frame, while deactivating leaves it
        // in the scene so it can be re-enabled.
        if (destroy) Destroy(this.gameObject);
        else this.gameObject.SetActive(false);
    }
}
