/*
 * Places its object once, when it wakes, at a stored position shifted toward a chosen screen side
 * or corner, then adds a fixed offset. ExecuteInEditMode makes this also run in the editor.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UIRelativePosition : MonoBehaviourExt {

    public Vector3 offsetPosition;

    public Vector3 originalPosition;

    public UIAnchor.Side side = UIAnchor.Side.Bottom;

    // UNITY

    public void Awake() {
        // The position is worked out only in Awake, so it uses the screen size at that moment and
        // does not follow later resizes.
        Vector3 resultPosition = originalPosition;
        correctPosition(ref resultPosition);
        resultPosition += offsetPosition;

        transform.localPosition = resultPosition;
    }


    // WORK

    void correctPosition(ref Vector3 result) {   
        float halfWidth = Screen.width/2f;
        float halfHeight = Screen.height/2f;

        switch(side)
        {
            case UIAnchor.Side.TopLeft:
                result.x -= halfWidth;
                result.y += halfHeight;
            break;
            case UIAnchor.Side.TopRight:
                result.x += halfWidth;
                result.y += halfHeight;
            break;
            case UIAnchor.Side.BottomLeft:
                result.x -= halfWidth;
                result.y -= halfHeight;
            break;
            case UIAnchor.Side.BottomRight:
                result.x += halfWidth;
                result.y -= halfHeight;
            break;
            case UIAnchor.Side.Right:
                result.x += halfWidth;
            break;
            case UIAnchor.Side.Left:
                result.x -= halfWidth;
            break;
            case UIAnchor.Side.Top:
                result.y += halfHeight;
            break;
            case UIAnchor.Side.Bottom:
                result.y -= halfHeight;
            break;
        }
    }
}
