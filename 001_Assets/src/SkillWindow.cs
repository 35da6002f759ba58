/*
 * Shows a popup with a skill's level. Start finds the child parts by name under window and keeps
 * the level label template. showWindow moves the window next to the chosen SkillItem, turns it and
 * its labels around Y, shows it, and then updateValues copies the item's steps and shows or hides
 * the button by the player's level points. Enabling or disabling this component hides the window.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class SkillWindow : MonoBehaviourExt
{
    public Transform window;
    private Transform back;
    private Transform button;
    private SkillItem currentSkillItem;
    private UILabel labelHeader;
    private UILabel labelText;
    private UILabel labelLevel;
    private string sourceLevelLabel;
    private int levelCurrent = 0;
    private int levelMax = 0;

    public override void Start()
    {
        if (window)
        {
            back = window.Find("Back");
            button = window.Find("Button");
            labelHeader = window.Find("LabelHeader").GetComponent(typeof(UILabel)) as UILabel;
            labelText = window.Find("LabelText").GetComponent(typeof(UILabel)) as UILabel;
            labelLevel = window.Find("LabelLevel").GetComponent(typeof(UILabel)) as UILabel;
        }
        if (labelLevel)
        {
            sourceLevelLabel = labelLevel.text;
        }
    }

    /// <summary>
    /// The window is hidden on both enable and disable, so it only appears through showWindow.
    /// </summary>
    public override void OnEnable()
    {
        hideWindow();
    }

    public override void OnDisable()
    {
        hideWindow();
    }

    public virtual IEnumerator showWindow(GameObject castObject)
    {
        currentSkillItem = (castObject.GetComponent(typeof(SkillItem)) as SkillItem);
        // An object without a SkillItem ends the coroutine early, and the window stays hidden.
        if (!currentSkillItem)
        {
            yield break;
        }
        if (window)
        {
            window.parent = currentSkillItem.transform.parent;
            // The position is reset one frame after reparenting.
            yield return null;
            window.localPosition = Vector3.zero;
            Quaternion windowRotation = window.rotation;
            Vector3 windowEuler = windowRotation.eulerAngles;
            windowEuler.y = 180f;
            windowRotation.eulerAngles = windowEuler;
            // The window is turned 180 degrees about Y, and each label below gets the same local
            // turn. The two turns cancel, so the text faces forward in the world, and the pivots
            // switch sides to match.
            window.rotation = windowRotation;
            labelHeader.pivot = UIWidget.Pivot.TopRight;
            labelText.pivot = UIWidget.Pivot.TopRight;
            labelLevel.pivot = UIWidget.Pivot.TopLeft;
            Quaternion headerRotation = labelHeader.transform.localRotation;
            Vector3 headerEuler = headerRotation.eulerAngles;
            headerEuler.y = 180f;
            headerRotation.eulerAngles = headerEuler;
            labelHeader.transform.localRotation = headerRotation;
            Quaternion textRotation = labelText.transform.localRotation;
            Vector3 textEuler = textRotation.eulerAngles;
            textEuler.y = 180f;
            textRotation.eulerAngles = textEuler;
            labelText.transform.localRotation = textRotation;
            Quaternion levelRotation = labelLevel.transform.localRotation;
            Vector3 levelEuler = levelRotation.eulerAngles;
            levelEuler.y = 180f;
            levelRotation.eulerAngles = levelEuler;
            labelLevel.transform.localRotation = levelRotation;
            Vector3 textPosition = labelText.transform.localPosition;
            textPosition.z = 30f;
            labelText.transform.localPosition = textPosition;
            Vector3 buttonPosition = button.transform.localPosition;
            buttonPosition.z = 30f;
            button.transform.localPosition = buttonPosition;
            window.gameObject.SetActive(true);
        }
        updateValues();
    }

    private void updateValues()
    {
        levelMax = currentSkillItem.maxSteps;
        levelCurrent = currentSkillItem.currentStep;
        // Only a count of exactly zero hides the button. Any positive count shows it, even one
        // below the item's current cost.
        if (Skills.getLevelPoints() == 0)
        {
            button.gameObject.SetActive(false);
        }
        else
        {
            button.gameObject.SetActive(true);
        }
        insertValues();
    }

    private void insertValues()
    {
        if (labelLevel)
        {
            // Fills "##" with the current level and "$$" with the maximum, using the template
            // captured in Start.
            string levelText = sourceLevelLabel;
            levelText = levelText.Replace("##", levelCurrent.ToString());
            levelText = levelText.Replace("$$", levelMax.ToString());
            labelLevel.text = levelText;
        }
    }

    public virtual void hideWindow()
    {
        if (window)
        {
            window.gameObject.SetActive(false);
        }
    }
}
