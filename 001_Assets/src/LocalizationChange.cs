/*
 * Greys out a language button and turns off its collider when its language and postfix already
 * match the current localization, and checks this again on Start and OnEnable. ChooseLanguage is a
 * coroutine that fades the screen and switches Localization to this button's language and postfix.
 * It then saves them to PlayerPrefs under the LastLanguage keys and hides the language window.
 * Outside the game, once the first menu load is over, it restarts the game.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class LocalizationChange : IgnoreTime
{
    public string language = string.Empty;
    public string languagePostfix = string.Empty;
    public Window langWin;
    public bool alwaysEnabled;

    public override void Start() {
        checkEnable();
    }

    public override void OnEnable() {
        checkEnable();
    }

    /// <summary>
    /// An empty current postfix counts as a match, so only a set postfix that differs keeps a
    /// same-language button enabled.
    /// </summary>
    private void checkEnable() {
        if (alwaysEnabled == true)
            enable();
        else {
            if (Localization.instance.currentLanguage == language) {
                if (Localization.instance.currentLanguagePostfix == languagePostfix || String.IsNullOrEmpty(Localization.instance.currentLanguagePostfix)== true) {
                    disable();
                    return;
                }
            }
            enable();
        }
    }

    private void enable() {
        (GetComponent(typeof(BoxCollider)) as BoxCollider).enabled = true;
        var button = GetComponent(typeof(UIButton)) as UIButton;
        (button.tweenTarget.GetComponent(typeof(UIWidget)) as UIWidget).color = Color.white;
    }

    private void disable() {
        (GetComponent(typeof(BoxCollider)) as BoxCollider).enabled = false;
        var button = GetComponent(typeof(UIButton)) as UIButton;
        (button.tweenTarget.GetComponent(typeof(UIWidget)) as UIWidget).color = button.disabledColor;
    }

    public virtual IEnumerator ChooseLanguage() {
        if (NetworkSolutionView.onlineMode)
            yield break;
        // Saved so the time scale can be put back once the language switch and its waits are done.
        var lastTimeScale = Time.timeScale;
        Transition.play(TransitionStyle.Fade, 1.0f, true);
        yield return StartCoroutine(WaitForSecondsIgnore(0.5f));
        Localization.instance.currentLanguage = language;
        Localization.instance.currentLanguagePostfix = languagePostfix;
        PlayerPrefs.Save();
        checkEnable();
        if (App.inGame == true)
            yield return StartCoroutine(WaitForSecondsIgnore(0.5f));
        Time.timeScale = lastTimeScale;
        PlayerPrefs.SetString("LastLanguage", language);
        PlayerPrefs.SetString("LastLanguagePrefix", languagePostfix);
        PlayerPrefs.Save();
        langWin.hide();
        if (App.inGame == false && LoadMenu.firstLoadMenu == false)
            MainLoader.restartGame();
    }

}
