/// <summary>
/// Coroutine that steps a sibling UIWidget's color through the colorOverTime list over a given
/// duration, with one equal segment per color. It ends at once when there is no widget or no color.
/// </summary>
[System.Serializable]
public class TransitionItem : MonoBehaviourExt
{
    public UnityEngine.Color[] colorOverTime;
    private float duration;
    public TransitionItem()
    {
    }
    public virtual System.Collections.IEnumerator start(float duration)
    {
        this.duration = duration;
        UIWidget widget = this.GetComponent(typeof(UIWidget)) as UIWidget;
        if (!widget)
        {
            yield break;
        }
        int colors = this.colorOverTime.Length;
        float timer = 0f;
        // Each segment lasts duration divided by the color count. With four colors over 2 seconds
        // that is 0.5 seconds, giving pairs 0 to 1, 1 to 2, 2 to 3, and then color 3 held.
        float step = (this.duration / ((float)colors));
        if (colors > 0)
        {
            int from = 0;
            int to = 1;
            float stepTimer = 0f;
            while (timer < 1f)
            {
                // Both timers use scaled Time.deltaTime, so a time scale of 0 stalls the fade.
                timer += (UnityEngine.Time.deltaTime / this.duration);
                stepTimer += (UnityEngine.Time.deltaTime / step);
                if (stepTimer > 1f)
                {
                    from++;
                    to++;
                    stepTimer = 0f;
                }
                // Indices are clamped at the last color, so the final segment lerps that color to
                // itself.
                if (from >= this.colorOverTime.Length)
                {
                    from--;
                }
                if (to >= this.colorOverTime.Length)
                {
                    to--;
                }
                widget.color = UnityEngine.Color.Lerp(this.colorOverTime[from], this.colorOverTime[to], stepTimer);
                yield return null;
            }
        }
    }
}
