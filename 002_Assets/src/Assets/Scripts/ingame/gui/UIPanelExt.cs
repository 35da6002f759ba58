/*
 * Toggles a UIPanel on the given object, doing nothing when there is none or it is already in the
 * wanted state.
 */
using UnityEngine;

public class UIPanelExt : MonoBehaviourExt
{
    public static void Hide(GameObject go) {
        UIPanel panel = getPanel(go);

        if (panel == null) return;
        if (!panel.enabled) return;
        panel.enabled = false;
    }

    public static void Show(GameObject go) {
        UIPanel panel = getPanel(go);

        if (panel == null) return;
        if (panel.enabled) return;
        panel.enabled = true;
    }

    static UIPanel getPanel(GameObject go) {
        // Only the object itself is searched, not its parents or children.
        UIPanel panel = go.GetComponent<UIPanel>();
        return panel;
    }
}
