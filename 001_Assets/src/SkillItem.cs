/*
 * Drives one upgradable skill row in the menu. The step count is stored in player prefs under key
 * plus ".currentValue", and every write to currentStep redraws the progress bar and icon fill.
 * Start captures the level label template and the bar's full width, then updateValues picks the
 * gold completed look or the normal look, picks the button sprite by whether level points cover
 * the cost, and fills the labels. upgradeSkill spends points through Skills and then asks the
 * container to refresh, while addValue advances the step, raises the skill-up event, plays a sound
 * for that step and clamps at maxSteps.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang.Runtime;

[System.Serializable]
public class SkillItem : MonoBehaviourExt
{
    public int maxSteps = 10;
    public float value;
    public string key = string.Empty;
    public UISlicedSprite progressSprite;
    public UILabel progressLabel;
    public UIFilledSprite iconSprite;
    public UILabel costLabel;
    public UISprite button;
    public GameObject progressIcon;
    public GameObject progressIconSlide;
    public GameObject buttonObject;
    public GameObject backIcon;
    public UIWidget headerLabel;
    public UIWidget descrLabel;
    public UISprite backAll;
    public UIAtlas atlasLang;
    public UIAtlas atlasMenu;
    private string sourceLevelLabel;
    private float progressStartX = 0;
    public SkillsContainer skillsContainer;
    private bool processingCompleted = false;

    public virtual string getTitle()
    {
        return ((UILabel)headerLabel).text;
    }

    /// <summary>
    /// The step is read from prefs on every access and is 0 for a key never written. The setter
    /// persists first and then redraws the sprites, so an expression like currentStep++ does a
    /// read, a write and a redraw.
    /// </summary>
    public virtual int currentStep {
        get { return PlayerPrefsExt.GetInt(RuntimeServices.op_Addition(key, ".currentValue"), 0); }
        set {
            PlayerPrefsExt.SetInt(RuntimeServices.op_Addition(key, ".currentValue"), value);
            updateSprites();
        }
    }

    /// <summary>
    /// The next step costs ceil((currentStep + 1) / 2). From step 0, step 1 costs 1; from step 1,
    /// step 2 costs 1; from step 2, step 3 costs 2; from step 3, step 4 costs 2.
    /// </summary>
    public virtual int currentCost {
        get {
            int nextStep = this.currentStep + 1;
            int remainder = nextStep % 2;
            return (remainder == 0) ? (nextStep / 2) : ((nextStep + 1) / 2);
        }
    }
    private void updateValueExternal()
    {
        skillsContainer.updateValueExternal();
    }

    public virtual void updateValue()
    {
        updateValues();
    }

    /// <summary>
    /// The template text and the full bar width must be captured before updateValues runs, because
    /// insertValues overwrites the label text and updateSprites overwrites the bar scale.
    /// </summary>
    public override void Start()
    {
        if (progressLabel)
        {
            sourceLevelLabel = progressLabel.text;
        }
        if (progressSprite)
        {
            progressStartX = progressSprite.transform.localScale.x;
        }

        progressLabel.depth = 1;
        headerLabel.depth = 1;
        descrLabel.depth = 1;
        updateValues();
    }

    /// <summary>
    /// The step is incremented before the range check, so a call at maxSteps stores maxSteps + 1
    /// and then writes maxSteps back, returning false. The event and the user property increment
    /// happen only for steps inside the range.
    /// </summary>
    public virtual bool addValue()
    {
        currentStep++;
        if (currentStep <= maxSteps)
        {
            GlobalEvents.OnSkillUp(key, maxSteps, currentStep);
            MEService.Service.user.properties.addValue(RuntimeServices.op_Addition(key, ".currentValue"), 1);
            if (sfx != null)
            {
                SFXEventBehaviour.SoundList.SoundFiles sound = SFXEventBehaviour.SoundList.SoundFiles.sfx_type;
                // Steps 1 to 10 each pick their own sound. Any other step keeps the default
                // sfx_type.
                switch (currentStep)
                {
                    case 1:
                        sound = SFXEventBehaviour.SoundList.SoundFiles.sfx_type;
                        break;
                    case 2:
                        sound = SFXEventBehaviour.SoundList.SoundFiles.sfx_sword;
                        break;
                    case 3:
                        sound = SFXEventBehaviour.SoundList.SoundFiles.sfx_rapier;
                        break;

                    case 4:
                        sound = SFXEventBehaviour.SoundList.SoundFiles.sfx_shovel;
                        break;
                    case 5:
                        sound = SFXEventBehaviour.SoundList.SoundFiles.sfx_tape;
                        break;
                    case 6:
                        sound = SFXEventBehaviour.SoundList.SoundFiles.sfx_press_button;
                        break;
                    case 7:
                        sound = SFXEventBehaviour.SoundList.SoundFiles.sfx_gould_lift;
                        break;
                    case 8:
                        sound = SFXEventBehaviour.SoundList.SoundFiles.sfx_eraser;
                        break;
                    case 9:
                        sound = SFXEventBehaviour.SoundList.SoundFiles.sfx_axe;
                        break;
                    case 10:
                        sound = SFXEventBehaviour.SoundList.SoundFiles.sfx_red_pencil;
                        break;
                }
                sfx.Play(sound);

                // Landing exactly on maxSteps plays the bonus sound as well as the step sound.
                if (currentStep == maxSteps)
                    sfx.Play(SFXEventBehaviour.SoundList.SoundFiles.sfx_bonus_2);
            }
            return true;
        }
        currentStep = maxSteps;
        return false;
    }

    /// <summary>
    /// The configured value is scaled by progress and rounded up. With value 25, maxSteps 10 and
    /// step 3, 7.5 becomes 8.
    /// </summary>
    public virtual int getValue()
    {
        float scaledValue = (float)currentStep * this.value / (float)maxSteps;
        return Mathf.CeilToInt(scaledValue);
    }

    public virtual float getValueProc()
    {
        // Progress as a percentage: step 5 of 10 gives 50.
        return (float)currentStep * 100f / (float)maxSteps;
    }

    public virtual void save()
    {
        // The scaled value goes to a secure key "Skills." + key + ".value", and the same number is
        // pushed into the Skills cache so both stay in step.
        PlayerPrefsExt.SetIntSecure(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Skills.", key), ".value"), getValue());
        PlayerPrefs.Save();
        Skills.updateValueKeyCache(key, getValue());
    }

    public virtual void upgradeSkill(GameObject castObject)
    {
        // Points are spent only when they cover the current cost. Skills.addValue receives this
        // item and the cost, and the container is then told to refresh.
        if (Skills.getLevelPoints() >= currentCost)
        {
            Skills.addValue(1, this, currentCost);
            updateValueExternal();
        }
    }

    /// <summary>
    /// Spawns the upgrade prefab as a child and sweeps its particle from x 360 to x -50. timer
    /// grows by the frame time each frame, so the sweep lasts about one second. The effect is then
    /// stopped and destroyed five seconds later.
    /// </summary>
    public virtual IEnumerator showEffectView()
    {
        GameObject eff = Instantiate(Resources.Load("Prefabs/UI/SkillsUpgradeView") as GameObject) as GameObject;
        eff.transform.parent = transform;
        eff.transform.localPosition = Vector3.zero;
        eff.transform.localScale = Vector3.one;
        Transform effParticle = eff.transform.Find("Effect");
        effParticle.localPosition = new Vector3(360, 0, -10);
        effParticle.particleSystem.Play();
        float timer = 0;
        while (timer < 1)
        {
            timer += Time.deltaTime / 1f;
            effParticle.localPosition = Vector3.Lerp(new Vector3(360, 0, -10), new Vector3(-50, 0, -10), timer);
            yield return null;
        }
        eff.transform.localPosition = new Vector3(0, 0, -5);
        effParticle.particleSystem.Stop();
        Destroy(eff, 5);
    }

    /// <summary>
    /// Uses the same one-second sweep as showEffectView, while a gold overlay fills from 0 to 1 in
    /// step with it. The overlay's sprite name carries the localization postfix, and the overlay is
    /// destroyed when the sweep ends.
    /// </summary>
    public virtual IEnumerator showEffectCompleted()
    {
        GameObject eff = Instantiate(Resources.Load("Prefabs/UI/SkillsUpgradeCompleted") as GameObject) as GameObject;
        eff.transform.parent = transform;
        eff.transform.localPosition = Vector3.zero;
        eff.transform.localScale = Vector3.one;
        UIFilledSprite goldProgress = eff.transform.Find("Progress").GetComponent(typeof(UIFilledSprite)) as UIFilledSprite;
        Transform effParticle = eff.transform.Find("Effect");
        goldProgress.spriteName = RuntimeServices.op_Addition("bgGold", LocalizationSystem.getPostfix());
        effParticle.localPosition = new Vector3(360, 0, -10);
        effParticle.particleSystem.Play();
        float timer = 0;
        while (timer < 1)
        {
            timer += Time.deltaTime / 1f;
            goldProgress.fillAmount = timer;
            effParticle.localPosition = Vector3.Lerp(new Vector3(360, 0, -10), new Vector3(-50, 0, -10), timer);
            yield return null;
        }
        Destroy(goldProgress.gameObject);
        eff.transform.localPosition = new Vector3(0, 0, -5);
        effParticle.particleSystem.Stop();
        goldProgress.fillAmount = 0;
        Destroy(eff, 5);
    }

    private IEnumerator changeToCompleted()
    {
        // processingCompleted blocks a second run while the animation plays, since updateValues
        // can start this coroutine again before it finishes.
        if (processingCompleted)
        {
            yield break;
        }
        costLabel.gameObject.SetActive(false);
        // The ".completed" flag is 0 until the first completion is shown, so the gold animation
        // plays once. Later calls go straight to the gold styling.
        if (PlayerPrefsExt.GetInt(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Skills.", key), ".completed"), 0) == 0)
        {
            processingCompleted = true;
            yield return StartCoroutine(showEffectCompleted());
            processingCompleted = false;
        }
        PlayerPrefsExt.SetInt(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Skills.", key), ".completed"), 1);
        headerLabel.color = new Color32(156, 106, 9, 255);
        descrLabel.color = new Color32(156, 106, 9, 255);
        progressLabel.color = new Color32(156, 106, 9, 255);
        backAll.atlas = atlasLang;
        backAll.spriteName = RuntimeServices.op_Addition("bgGold", LocalizationSystem.getPostfix());
        (headerLabel as UILabel).effectStyle = UILabel.Effect.None;
        (descrLabel as UILabel).effectStyle = UILabel.Effect.None;
        buttonObject.gameObject.SetActive(false);
        backIcon.gameObject.SetActive(false);
        progressIconSlide.gameObject.SetActive(false);
        progressIcon.gameObject.SetActive(false);
        
    }

    /// <summary>
    /// Clears the completed flag, so reaching maxSteps again replays the completion effect. It also
    /// restores the normal colors, the menu atlas background, the shadows and the hidden controls.
    /// </summary>
    private void changeToNonCompleted()
    {
        PlayerPrefsExt.SetInt(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Skills.", key), ".completed"), 0);
        costLabel.color = new Color32(241, 223, 165, 255);
        headerLabel.color = new Color32(241, 223, 165, 255);
        descrLabel.color = new Color32(241, 223, 165, 255);
        progressLabel.color = new Color32(241, 223, 165, 255);
        backAll.atlas = atlasMenu;
        backAll.spriteName = "bg";
        (costLabel as UILabel).effectStyle = UILabel.Effect.Shadow;
        (headerLabel as UILabel).effectStyle = UILabel.Effect.Shadow;
        (descrLabel as UILabel).effectStyle = UILabel.Effect.Shadow;
        costLabel.gameObject.SetActive(true);
        buttonObject.gameObject.SetActive(true);
        backIcon.gameObject.SetActive(true);
        progressIconSlide.gameObject.SetActive(true);
        progressIcon.gameObject.SetActive(true);

    }

    /// <summary>
    /// This is the full refresh: completed or normal look, button state, bar and labels.
    /// </summary>
    public virtual void updateValues()
    {
        if (currentStep >= maxSteps)
        {
            StartCoroutine(changeToCompleted());
        }
        else {
            changeToNonCompleted();
        }
        if (Skills.getLevelPoints() >= currentCost)
        {
            // The button sprite name is chosen by LocalizationSystem.getDeclination on the cost,
            // from one, few and many variants.
            button.spriteName = LocalizationSystem.getDeclination(currentCost, "buttonActiveOne", "buttonActive", "buttonActiveMany");
        }
        else {
            button.spriteName = LocalizationSystem.getDeclination(currentCost, "buttonDisabledOne", "buttonDisabled", "buttonDisabledMany");
        }
        updateSprites();
        insertValues();
    }

    private void updateSprites()
    {
        if (progressSprite)
        {
            // Bar width is proportional to progress. At 50% with a full width of 300, x becomes
            // 150.
            float x = getValueProc() / 100f * progressStartX;
            progressSprite.transform.localScale = new Vector3(x, progressSprite.transform.localScale.y, progressSprite.transform.localScale.z);
        }
        if (iconSprite)
        {
            iconSprite.fillAmount = getValueProc() / 100f;
        }
    }

    private void insertValues()
    {
        if (progressLabel)
        {
            string text = sourceLevelLabel;
            // The template from Start is reused each time. "##" becomes the current step and "$$"
            // becomes maxSteps, for example 3 and 10.
            text = text.Replace("##", currentStep.ToString());
            text = text.Replace("$$", maxSteps.ToString());
            progressLabel.text = text;
        }
        if (costLabel)
        {
            costLabel.text = currentCost.ToString();
        }
    }
}
