/// <summary>
/// Makes a target transform follow a UIFilledSprite's fill amount, also in edit mode. Either the
/// target's local x position or its local x scale tracks the fill, plus padding. The sprite is
/// looked up again on each update until one is found.
/// </summary>
[UnityEngine.ExecuteInEditMode]
[System.Serializable]
public class UIFilledAmountScale : MonoBehaviourExtHalf
{
    private UIFilledSprite uiFilledSprite;
    public UnityEngine.Transform target;
    public bool positionChange;
    public bool positionHalf;
    public float scaleMax;
    public float padding;
    public UIFilledAmountScale()
    {
    }
    public virtual void Setup()
    {
        this.uiFilledSprite = this.GetComponent(typeof(UIFilledSprite)) as UIFilledSprite;
        return;
    }
    public override void UpdateHalf()
    {
        if (this.uiFilledSprite == null)
        {
            this.Setup();
        }
        if ((this.uiFilledSprite != null) && (this.target != null))
        {
            if (this.positionChange)
            {
                // Example: a fill of 0.6 with positionHalf set gives 0.3 plus padding.
                float positionX = (this.uiFilledSprite.fillAmount / (!this.positionHalf ? 1f : 2f)) + this.padding;
                UnityEngine.Vector3 position = this.target.localPosition;
                position.x = positionX;
                this.target.localPosition = position;
            }
            else
            {
                // Works out to scaleMax times fill: scaleMax 200 at fill 0.25 gives 50 plus
                // padding. A fill of 0 makes the divisor infinite and leaves the scale at padding
                // alone.
                float scaleX = (this.scaleMax / (1f / this.uiFilledSprite.fillAmount)) + this.padding;
                UnityEngine.Vector3 scale = this.target.localScale;
                scale.x = scaleX;
                this.target.localScale = scale;
            }
        }
        return;
    }
    public override void Main()
    {
    }
}
