/// <summary>
/// Two-step confirmation for a button: the first press opens yes and no choices, and only yes
/// forwards the button's UIButtonMessage. onDo tweens both choices out from the button's centre to
/// its upper corners and enables the lock object's collider. doYes and doNo collapse the choices
/// again and disable that collider. The show flag makes repeated opens and closes do nothing.
/// </summary>
[System.Serializable]
public class UIButtonConfirm : MonoBehaviourExt
{
    public UISprite button;
    public UnityEngine.GameObject yes;
    public UnityEngine.GameObject no;
    public UnityEngine.GameObject @lock;
    public UnityEngine.AnimationCurve curve;
    private bool show;
    public UIButtonConfirm()
    {
    }
    public override void Start()
    {
        // Both choices start collapsed at the centre with scale zero, and the lock collider is
        // off, to match show being false.
        this.yes.transform.localScale = UnityEngine.Vector3.zero;
        this.yes.transform.localPosition = UnityEngine.Vector3.zero;
        this.no.transform.localScale = UnityEngine.Vector3.zero;
        this.no.transform.localPosition = UnityEngine.Vector3.zero;
        (this.@lock.GetComponent(typeof(UnityEngine.BoxCollider)) as UnityEngine.BoxCollider).enabled = false;
        this.show = false;
        return;
    }
    public virtual void onDo(UnityEngine.GameObject castObj)
    {
        if (this.show)
        {
            return;
        }
        this.show = true;
        UnityEngine.Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(this.button.transform);
        // The widget bounds are multiplied by the button's local scale, and the choices land at
        // half that size. Bounds of 100 by 40 at scale 1 put yes at (50, 20) and no at (-50, 20).
        UnityEngine.Vector2 size = ((UnityEngine.Vector2)bounds.size);
        UnityEngine.Vector3 position = UnityEngine.Vector3.zero;
        size.x *= this.button.transform.localScale.x;
        size.y *= this.button.transform.localScale.y;
        position.x = size.x / 2f;
        position.y = size.y / 2f;
        TweenPosition.Begin(this.yes, 0.3f, position, this.curve);
        // Scale is reset to zero before tweening, so each choice grows from nothing even if a hide
        // tween was still running.
        this.yes.transform.localScale = UnityEngine.Vector3.zero;
        TweenScale.Begin(this.yes, 0.3f, UnityEngine.Vector3.one);
        position.x = (-size.x) / 2f;
        position.y = size.y / 2f;
        TweenPosition.Begin(this.no, 0.3f, position, this.curve);
        this.no.transform.localScale = UnityEngine.Vector3.zero;
        TweenScale.Begin(this.no, 0.3f, UnityEngine.Vector3.one);
        (this.@lock.GetComponent(typeof(UnityEngine.BoxCollider)) as UnityEngine.BoxCollider).enabled = true;
    }
    public virtual void doNo(UnityEngine.GameObject castObj)
    {
        this.hide();
        return;
    }
    public virtual void doYes(UnityEngine.GameObject castObj)
    {
        // hide runs before Send, so the choices start closing before the message goes out.
        this.hide();
        (this.GetComponent(typeof(UIButtonMessage)) as UIButtonMessage).Send();
    }
    private void hide()
    {
        if (!this.show)
        {
            return;
        }
        this.show = false;
        TweenPosition.Begin(this.yes, 0.3f, UnityEngine.Vector3.zero, this.curve);
        // Scale shrinks in 0.2 seconds, faster than the 0.3-second slide, so the choices vanish
        // before reaching the centre.
        TweenScale.Begin(this.yes, 0.2f, UnityEngine.Vector3.zero);
        TweenPosition.Begin(this.no, 0.3f, UnityEngine.Vector3.zero, this.curve);
        TweenScale.Begin(this.no, 0.2f, UnityEngine.Vector3.zero);
        (this.@lock.GetComponent(typeof(UnityEngine.BoxCollider)) as UnityEngine.BoxCollider).enabled = false;
    }
}
