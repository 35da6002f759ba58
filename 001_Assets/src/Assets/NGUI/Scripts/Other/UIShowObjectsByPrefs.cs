/*
 * Shows or hides a set of objects depending on whether an integer preference under key equals
 * reqValue, checked on every UpdateHalf, and can tie them to a tutorial click. When
 * requireClickOnTag is set, the tagged object is looked up until found and the tag is then
 * cleared. With makeObjectsChild, the objects are also moved under the click target's parent, and
 * its MenuTutorialTrigger is moved to a child named by findTagPath. While the objects are shown,
 * the click target is handed to UIButtonMessage.tutorialWaitForClickOn once, and when that field
 * is null again reqValue becomes 2.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;
[Serializable]
public class UIShowObjectsByPrefs : UIPrefs
{
    public string key;
    public int reqValue;
    public GameObject[] showObjects;
    public GameObject requireClickOn;
    public string requireClickOnTag;
    public string findTagPath;
    public bool makeObjectsChild;
    /// <summary>
    /// Whether the current click target has already been handed to UIButtonMessage; reset to false
    /// when a new target is chosen.
    /// </summary>
    private bool clickSetup;
    public UIShowObjectsByPrefs()
    {
        this.key = string.Empty;
        this.requireClickOnTag = string.Empty;
        this.findTagPath = string.Empty;
    }
	
    public override void UpdateHalf()
    {
        this.OnPrefsUpdate();
    }
	
    protected override void OnPrefsUpdate()
    {
        // An empty key disables everything, including the click-target lookup.
        if (!string.IsNullOrEmpty(this.key))
        {
            GameObject shownObject = null;
            if (!string.IsNullOrEmpty(this.requireClickOnTag))
            {
                this.requireClickOn = GameObject.FindWithTag(this.requireClickOnTag);
                if (this.requireClickOn != null)
                {
                    // Clearing the tag makes this lookup and the reparenting below run only on the
                    // pass that finds the object.
                    this.requireClickOnTag = string.Empty;
                }
                if (this.makeObjectsChild && this.requireClickOn != null)
                {
                    GameObject clickTarget = this.requireClickOn;
                    if (!string.IsNullOrEmpty(this.findTagPath))
                    {
                        Transform tagged = clickTarget.transform.Find(this.findTagPath);
                        if (tagged != null)
                        {
                            // The trigger is rebuilt on the child with the same keys and values,
                            // the child's EventSendMessage is told to initialise it, and the
                            // original is destroyed, so only the child carries it.
                            MenuTutorialTrigger menuTutorialTrigger = (MenuTutorialTrigger)clickTarget.GetComponent(typeof(MenuTutorialTrigger));
                            if (menuTutorialTrigger != null)
                            {
                                MenuTutorialTrigger movedTrigger = (MenuTutorialTrigger)tagged.gameObject.AddComponent(typeof(MenuTutorialTrigger));
                                movedTrigger.keys = menuTutorialTrigger.keys;
                                movedTrigger.values = menuTutorialTrigger.values;
                                EventSendMessage eventSendMessage = (EventSendMessage)tagged.gameObject.GetComponent(typeof(EventSendMessage));
                                if (eventSendMessage != null)
                                {
                                    eventSendMessage.InitMenuTutorial();
                                }
                                UnityEngine.Object.Destroy(menuTutorialTrigger);
                            }
                            clickTarget = tagged.gameObject;
                        }
                    }
                    IEnumerator enumerator = this.showObjects.GetEnumerator();
                    while (enumerator.MoveNext())
                    {
                        object obj = enumerator.Current;
                        shownObject = ((GameObject)RuntimeServices.Coerce(obj, typeof(GameObject)));
                        if (shownObject != null)
                        {
                            Vector3 localPosition = shownObject.transform.localPosition;
                            Quaternion localRotation = shownObject.transform.localRotation;
                            // Setting the parent keeps the world position, so the saved local
                            // position and rotation are put back to keep the same local offsets
                            // under the new parent.
                            shownObject.transform.parent = clickTarget.transform.parent;
                            shownObject.transform.localPosition = localPosition;
                            shownObject.transform.localRotation = localRotation;
                        }
                    }
                    this.requireClickOn = clickTarget;
                    // Cleared so the loop below hands the new click target to UIButtonMessage.
                    this.clickSetup = false;
                }
            }
            IEnumerator enumerator2 = this.showObjects.GetEnumerator();
            while (enumerator2.MoveNext())
            {
                object obj2 = enumerator2.Current;
                shownObject = ((GameObject)RuntimeServices.Coerce(obj2, typeof(GameObject)));
                if (shownObject != null)
                {
                    if (PlayerPrefsExt.GetInt(this.key, 0) == this.reqValue)
                    {
                        if (!shownObject.activeSelf)
                        {
                            shownObject.SetActive(true);
                        }
                        if (this.requireClickOn != null)
                        {
                            if (!this.clickSetup)
                            {
                                UIButtonMessage.tutorialWaitForClickOn = this.requireClickOn;
                                this.clickSetup = true;
                            }
                            else if (UIButtonMessage.tutorialWaitForClickOn == null)
                            {
                                // Changed inside the loop, so any later objects in the same pass
                                // already compare against 2 and are hidden unless the stored value
                                // is 2.
                                this.reqValue = 2;
                            }
                        }
                    }
                    else if (shownObject.activeSelf)
                    {
                        shownObject.SetActive(false);
                    }
                }
            }
        }
    }
}
