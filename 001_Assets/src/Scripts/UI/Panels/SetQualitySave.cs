/// <summary>
/// Backs two settings sliders, one for screen resolution and one for quality level, and shows a
/// frame-rate hint beside them. Slider moves call save or saveQuality, which start debounced
/// coroutines: only the last request within half a second is applied. The shared inProgress flag
/// keeps a resolution change and a quality change from overlapping. An applied change shows a
/// waiting window and a fade, waits, applies the setting, waits again and restores the saved time
/// scale. load maps current settings back onto the sliders, and Update refreshes the hint from
/// FPS.getValue every frame.
/// </summary>
[System.Serializable]
public class SetQualitySave : IgnoreTime
{
    public UILabel recommended;
    public UnityEngine.Color recommendedColorOK;
    public UnityEngine.Color recommendedColorDown;
    public UnityEngine.Color recommendedColorUp;
    public string key;
    public UISlider slider;
    public UISlider sliderQuality;
    private Window waitWin;
    /// <summary>
    /// Request counters are bumped on every call. After the delay, a coroutine compares its own
    /// copy to learn whether a newer request replaced it.
    /// </summary>
    private int iteration;
    private int iterationQuality;
    /// <summary>
    /// True while a setting is being applied. Both coroutines set and clear it, so each backs off
    /// while the other runs.
    /// </summary>
    private bool inProgress;
    /// <summary>
    /// Time scale captured before Transition.play forces it to 1, and restored once the change is
    /// done.
    /// </summary>
    private float lastTimeScale;
    /// <summary>
    /// Which hint is showing: 0 none, 1 ok, 2 lower, 3 higher. The label text is only rewritten
    /// when this value changes.
    /// </summary>
    private int lastIndex;
    public SetQualitySave()
    {
    }
    public override void Start()
    {
        this.load();
        return;
    }
    public override void OnEnable()
    {
        // A change that stopped before finishing leaves inProgress set and the time scale altered.
        // Re-enabling restores the saved scale and unblocks further requests.
        if (this.inProgress)
        {
            UnityEngine.Time.timeScale = this.lastTimeScale;
            this.inProgress = false;
        }
        return;
    }
    /// <summary>
    /// Resetting lastIndex forces updateRecommended to fetch the hint again in the new language,
    /// since it skips updates while the index is unchanged.
    /// </summary>
    public virtual void OnLocalize(Localization loc)
    {
        this.lastIndex = 0;
        this.updateRecommended();
        return;
    }
    public override void Update()
    {
        this.updateRecommended();
        return;
    }
    public virtual void saveQuality(float value)
    {
        this.StartCoroutine(this.setValueQuality(value));
        return;
    }
    private System.Collections.IEnumerator setValueQuality(float value)
    {
        this.iterationQuality = this.iterationQuality + 1;
        int currentIteration = this.iterationQuality;
        // The half-second unscaled wait is the debounce window. Dragging the slider starts many
        // coroutines, and only the one whose number still matches goes on.
        yield return this.StartCoroutine(this.WaitForSecondsIgnore(0.5f));
        if (this.iterationQuality != currentIteration)
        {
            yield break;
        }
        if (this.inProgress)
        {
            yield break;
        }
        this.inProgress = true;
        // The 0..1 slider maps onto quality levels 0 to 3. For example, 0.6 gives 1.8, which
        // rounds to level 2; load applies the inverse, level / 3.
        int qualityIndex = UnityEngine.Mathf.RoundToInt(value * 3f);
        if (qualityIndex != UnityEngine.QualitySettings.GetQualityLevel())
        {
            // Any waiting window left from an earlier change is destroyed first. The new window
            // destroys itself once hidden.
            if (this.waitWin != null)
            {
                this.waitWin.destroy();
            }
            this.waitWin = Windows.createWindow(Windows.Type.Waiting, new UnityScript.Lang.Array(new object[0]));
            this.waitWin.lockBackground();
            this.waitWin.setBackgroundInactive();
            this.waitWin.OnHided = waitWin.destroy;
            this.waitWin.show(1f);
            this.lastTimeScale = UnityEngine.Time.timeScale;
            Transition.play(TransitionStyle.Fade, 1f, true);
            // The setting is applied in the middle of the fade, between two half-second real-time
            // waits.
            yield return this.StartCoroutine(this.WaitForSecondsIgnore(0.5f));
            UnityEngine.QualitySettings.SetQualityLevel(qualityIndex);
            yield return this.StartCoroutine(this.WaitForSecondsIgnore(0.5f));
            UnityEngine.Time.timeScale = this.lastTimeScale;
        }
        // Cleared on both paths, including when the level already matched and nothing was shown.
        this.inProgress = false;
    }
    public virtual void save()
    {
        if (this.slider == null)
        {
            return;
        }
        this.StartCoroutine(this.setValue());
        return;
    }
    private System.Collections.IEnumerator setValue()
    {
        if (this.slider == null)
        {
            yield break;
        }
        this.iteration = this.iteration + 1;
        int currentIteration = this.iteration;
        yield return this.StartCoroutine(this.WaitForSecondsIgnore(0.5f));
        if (this.iteration != currentIteration)
        {
            yield break;
        }
        if (this.inProgress)
        {
            yield break;
        }
        this.inProgress = true;
        int width = 0;
        int height = 0;
        // Resolution only changes when the best width exceeds the minimum. Otherwise the slider
        // has no range and the request just clears inProgress.
        if (SetQuality.instance.bestQuality.width > ResolutionsExt.minWidth)
        {
            // Interpolates the width between the minimum and the best width. With a minimum of 800
            // and a best of 1920, a slider value of 0.5 gives 1360. The height comes from
            // ResolutionsExt.GetHeight for that width and the best resolution.
            width = UnityEngine.Mathf.RoundToInt(UnityEngine.Mathf.Lerp(((float)ResolutionsExt.minWidth), ((float)SetQuality.instance.bestQuality.width), this.slider.sliderValue));
            height = ResolutionsExt.GetHeight(width, SetQuality.instance.bestQuality.width, SetQuality.instance.bestQuality.height);
            // Compared with the current resolution width, so a request landing on the width
            // already in use shows no window and no fade.
            if (width != UnityEngine.Screen.currentResolution.width)
            {
                if (this.waitWin != null)
                {
                    this.waitWin.destroy();
                }
                this.waitWin = Windows.createWindow(Windows.Type.Waiting, new UnityScript.Lang.Array(new object[0]));
                this.waitWin.lockBackground();
                this.waitWin.setBackgroundInactive();
                this.waitWin.OnHided = waitWin.destroy;
                this.waitWin.show(1f);
                this.lastTimeScale = UnityEngine.Time.timeScale;
                Transition.play(TransitionStyle.Fade, 1f, true);
                yield return this.StartCoroutine(this.WaitForSecondsIgnore(0.5f));
                // The new resolution is applied as fullscreen.
                UnityEngine.Screen.SetResolution(width, height, true);
                yield return this.StartCoroutine(this.WaitForSecondsIgnore(0.5f));
                UnityEngine.Time.timeScale = this.lastTimeScale;
            }
        }
        this.inProgress = false;
    }
    private void updateRecommended()
    {
        if (this.slider == null)
        {
            return;
        }
        int fps = ((int)FPS.getValue());
        // A reading of 0 means no full second has been measured yet, or no FPS instance exists, so
        // the hint is cleared.
        if (fps == 0)
        {
            this.lastIndex = 0;
            this.recommended.text = string.Empty;
        }
        else if (fps < 25 || fps > 35)
        {
            // Hysteresis: once the ok hint is showing, it stays until the rate leaves 22..38, not
            // just 25..35. With ok showing, a rate of 23 keeps ok, while 21 switches to the lower
            // hint.
            if ((fps >= 22 && fps <= 38) && this.lastIndex == 1)
            {
                return;
            }
            if (fps < 25)
            {
                if (this.lastIndex != 2)
                {
                    this.lastIndex = 2;
                    // No lower hint is shown when the resolution slider is already at its minimum.
                    if (this.slider.sliderValue == 0f)
                    {
                        this.recommended.text = string.Empty;
                    }
                    else
                    {
                        this.recommended.text = Localization.instance.Get("Settings6RecommendedDown");
                        this.recommended.color = this.recommendedColorDown;
                    }
                }
            }
            else if (this.lastIndex != 3)
            {
                this.lastIndex = 3;
                // Likewise, no higher hint is shown when the slider is already at its maximum.
                if (this.slider.sliderValue == 1f)
                {
                    this.recommended.text = string.Empty;
                }
                else
                {
                    this.recommended.text = Localization.instance.Get("Settings6RecommendedUp");
                    this.recommended.color = this.recommendedColorUp;
                }
            }
        }
        else
        {
            if (this.lastIndex == 1)
            {
                return;
            }
            this.lastIndex = 1;
            this.recommended.text = Localization.instance.Get("Settings6RecommendedOk");
            this.recommended.color = this.recommendedColorOK;
        }
        return;
    }
    public virtual void load()
    {
        if (this.slider == null)
        {
            return;
        }
        // Places the current width within the slider range. With a minimum of 800, a best width of
        // 1920 and a current width of 1360, this gives 0.5.
        float value = ((float)(UnityEngine.Screen.currentResolution.width - ResolutionsExt.minWidth)) / ((float)(SetQuality.instance.bestQuality.width - ResolutionsExt.minWidth));
        // A best width not above the minimum leaves no usable range, so the computed value is
        // replaced and the slider is pinned to 1.
        if (SetQuality.instance.bestQuality.width <= ResolutionsExt.minWidth)
        {
            value = 1f;
        }
        this.slider.sliderValue = value;
        if (this.sliderQuality == null)
        {
            return;
        }
        int level = UnityEngine.QualitySettings.GetQualityLevel();
        // Level divided by 3 mirrors the rounding in setValueQuality, so level 2 gives about 0.67.
        value = (level != 0) ? (((float)level) / 3f) : 0f;
        this.sliderQuality.sliderValue = value;
        return;
    }
}
