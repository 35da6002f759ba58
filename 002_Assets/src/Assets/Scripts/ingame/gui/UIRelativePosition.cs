using UnityEngine;

[ExecuteInEditMode]
public class UIRelativePosition : MonoBehaviourExt {

    public Vector3 offsetPosition;

    public Vector3 originalPosition;

    public UIAnchor.Side side = UIAnchor.Side.Bottom;

    // UNITY

    public void Awake() {
        Vector3 resultPosition = originalPosition;
        correctPosition(ref resultPosition);
        resultPosition += offsetPosition;

        transform.localPosition = resultPosition;
    }


    // WORK

    void correctPosition(ref Vector3 result) {   
        float w = Screen.width/2f;
        float h = Screen.height/2f;

        switch(side)
        {
            case UIAnchor.Side.TopLeft:
                result.x -= w;
                result.y += h;
            break;
            case UIAnchor.Side.TopRight:
                result.x += w;
                result.y += h;
            break;
            case UIAnchor.Side.BottomLeft:
                result.x -= w;
                result.y -= h;
            break;
            case UIAnchor.Side.BottomRight:
                result.x += w;
                result.y -= h;
            break;
            case UIAnchor.Side.Right:
                result.x += w;
            break;
            case UIAnchor.Side.Left:
                result.x -= w;
            break;
            case UIAnchor.Side.Top:
                result.y += h;
            break;
            case UIAnchor.Side.Bottom:
                result.y -= h;
            break;
        }
    }
}
