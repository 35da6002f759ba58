/*
 * Scales the screen to a UI space that is always 768 units tall; a 1536x1152 screen gives getDimK
 * 1.5, width 1024 and height 768.
 */
using UnityEngine;

public static class ScreenExt {
    static float dimHeight = 768f;

    public static float uiWidth { get { return Screen.width / (Screen.height / uiHeight); } }
    public static float uiHeight { get { return dimHeight; } }

    public static float getDimK() {
        return Screen.width/uiWidth;
    }

    public static float width { get { return Screen.width / getDimK(); } }
    public static float height { get { return Screen.height / getDimK(); } }
}
