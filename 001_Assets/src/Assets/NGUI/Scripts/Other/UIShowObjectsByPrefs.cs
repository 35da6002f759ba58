using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;
[Serializable]
public class UIShowObjectsByPrefs : UIPrefs
{
    public string key;
    public int reqValue;
    public global::UnityEngine.GameObject[] showObjects;
    public global::UnityEngine.GameObject requireClickOn;
    public string requireClickOnTag;
    public string findTagPath;
    public bool makeObjectsChild;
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
        bool flag = true;
        if (string.IsNullOrEmpty(this.key) != flag)
        {
            global::UnityEngine.GameObject gameObject = null;
            if (!string.IsNullOrEmpty(this.requireClickOnTag))
            {
                this.requireClickOn = global::UnityEngine.GameObject.FindWithTag(this.requireClickOnTag);
                if (this.requireClickOn != null)
                {
                    this.requireClickOnTag = string.Empty;
                }
                if (this.makeObjectsChild == flag && this.requireClickOn != null)
                {
                    global::UnityEngine.GameObject gameObject2 = this.requireClickOn;
                    if (!string.IsNullOrEmpty(this.findTagPath))
                    {
                        global::UnityEngine.Transform transform = gameObject2.transform.Find(this.findTagPath);
                        if (transform != null)
                        {
                            MenuTutorialTrigger menuTutorialTrigger = (MenuTutorialTrigger)((MenuTutorialTrigger)gameObject2.GetComponent(typeof(MenuTutorialTrigger)));
                            if (menuTutorialTrigger != null)
                            {
                                MenuTutorialTrigger menuTutorialTrigger2 = (MenuTutorialTrigger)((MenuTutorialTrigger)transform.gameObject.AddComponent(typeof(MenuTutorialTrigger)));
                                menuTutorialTrigger2.keys = menuTutorialTrigger.keys;
                                menuTutorialTrigger2.values = menuTutorialTrigger.values;
                                EventSendMessage eventSendMessage = (EventSendMessage)((EventSendMessage)transform.gameObject.GetComponent(typeof(EventSendMessage)));
                                if (eventSendMessage != null)
                                {
                                    eventSendMessage.InitMenuTutorial();
                                }
                                global::UnityEngine.Object.Destroy(menuTutorialTrigger);
                            }
                            gameObject2 = transform.gameObject;
                        }
                    }
                    IEnumerator enumerator = this.showObjects.GetEnumerator();
                    while (enumerator.MoveNext())
                    {
                        object obj = enumerator.Current;
                        gameObject = ((global::UnityEngine.GameObject)RuntimeServices.Coerce(obj, typeof(global::UnityEngine.GameObject)));
                        if (gameObject != null)
                        {
                            global::UnityEngine.Vector3 localPosition = gameObject.transform.localPosition;
                            global::UnityEngine.Quaternion localRotation = gameObject.transform.localRotation;
                            gameObject.transform.parent = gameObject2.transform.parent;
                            gameObject.transform.localPosition = localPosition;
                            gameObject.transform.localRotation = localRotation;
                        }
                    }
                    this.requireClickOn = gameObject2;
                    this.clickSetup = false;
                }
            }
            IEnumerator enumerator2 = this.showObjects.GetEnumerator();
            while (enumerator2.MoveNext())
            {
                object obj2 = enumerator2.Current;
                gameObject = ((global::UnityEngine.GameObject)RuntimeServices.Coerce(obj2, typeof(global::UnityEngine.GameObject)));
                if (gameObject != null)
                {
                    if (PlayerPrefsExt.GetInt(this.key, 0) == this.reqValue)
                    {
                        if (gameObject.activeSelf != flag)
                        {
                            gameObject.SetActive(flag);
                        }
                        if (this.requireClickOn != null)
                        {
                            if (this.clickSetup != flag)
                            {
                                UIButtonMessage.tutorialWaitForClickOn = this.requireClickOn;
                                this.clickSetup = flag;
                            }
                            else if (UIButtonMessage.tutorialWaitForClickOn == null)
                            {
                                this.reqValue = 2;
                            }
                        }
                    }
                    else if (gameObject.activeSelf)
                    {
                        gameObject.SetActive(false);
                    }
                }
            }
        }
    }
}
