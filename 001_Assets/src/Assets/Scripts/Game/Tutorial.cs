/*
 * Runs a step-by-step in-level tutorial in which each TutorialItem configures the tutorial window,
 * camera, game state and highlighted objects when shown, and waits for a click, a trigger or the
 * window closing before the next step. Tutorial holds the shared static state (the current item,
 * the window, player 1's main objects and an id counter) and advances through items by consecutive
 * index. TutorialTrigger and TutorialTriggerEvent call back into the current item's OnTrigger
 * after a delay. TutorialVideoViewItem drives the main camera through a static tag that both the
 * trigger and the item set or clear. Every component returns early while Tutorial.instance is
 * null, so nothing acts once the tutorial is completed or was never started.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using Object = UnityEngine.Object;
using Array = System.Array;
using UnityEngine;

[Serializable]
public class TutorialItem : IgnoreTime {

    public int index;
    public string textKey = "";
    public float paddingX;
    public GameObject[] enableObjects = null;
    public bool speedX2;
    public bool objectIs3D;
    public string centerOnTag = "";
    public bool objectWithButton = true;
    public bool objectWithCancelButton;
    public bool showBackground = true;
    public string waitForClickOnTag = "";
    public bool hide3DBars;
    public bool videoView;
    public bool videoTagsVideo;
    public string followTag = "";
    public bool followObject;
    GameObject followGO;
    public bool disableAllClicks;
    public int addWood;
    public bool castUnit;
    public App.GodMode godMode = App.GodMode.None;
    public string castTag = "";
    public int castUnitPlayer = 1;
    public int unitsCount = 1;
    public StorageUnit castObject = null;
    public bool setTrebuchetReady;
    public int setTrebuchetBulletsSlot2;
    public int setTrebuchetBulletsSlot3;
    public bool setSpecialMagicReady;
    public int specialMagicIndex;
    bool windowOpen;
    bool windowTurretOpen;
    bool turretBuilded;
    public float timeToOut = 1.0f;
    /// <summary>
    /// Number of completed clicks on the wait target needed before advancing; with the default 0 or
    /// with 1 the first click advances, with 3 the step is re-shown after the first and second
    /// clicks and advances on the third.
    /// </summary>
    public int repeatTimes;
    int repeatTimesCurrent;

    public override void OnEnable() { }

    public override void OnDisable() { }

    /// <summary>
    /// Gives the item the next sequential index; Tutorial calls this in hierarchy order, so the
    /// first child item gets 0 and is shown first. Without a running tutorial the inspector value
    /// stays.
    /// </summary>
    public virtual void Init() {

        if (Tutorial.instance == null)
        {
            return;
        }

        index = Tutorial.AllocateNewId();
    }

    public virtual void OnClickWaitTarget() {

        TutorialMessage.waitTargetCompleted = false;

        repeatTimesCurrent++;
        if (repeatTimesCurrent >= repeatTimes) {
            // Clearing the tag stops Update from polling this item again while the next step is
            // being shown.
            waitForClickOnTag = "";
            Tutorial.ShowNextItem();
        } else {
            StartCoroutine(_show());
        }
    }

    /// <summary>
    /// Only advances for a follow-object video step (turning video view off) or a tagged video step
    /// (clearing the shared tag so TutorialVideoViewItem stops moving the camera); triggers for any
    /// other step are ignored.
    /// </summary>
    public virtual void OnTrigger() {

        if (videoView && followObject) {
            videoView = false;
        } else if (videoTagsVideo) {
            TutorialVideoViewItem.currentTag = "";
            videoTagsVideo = false;
        } else {
            return;
        }

        Tutorial.ShowNextItem();
    }

    public override void Update() {

        if (Tutorial.instance == null)
        {
            return;   
        }

        if (Tutorial.lastItem == null)
        {
            return;   
        }

        // Only the step currently on screen reacts to following and clicks.
        if (Tutorial.lastItem.index != index)
        {
            return;   
        }

        if (followObject) {
            if (followGO != null) {
                // A deactivated followed object is untagged so FindWithTag will not return it
                // again, and the camera switches to the next object carrying the tag on a later
                // frame.
                if (!followGO.activeSelf) {
                    followGO.tag = "Untagged";
                    followGO = null;
                }
            }
            if (followGO == null) {
                followGO = GameObject.FindWithTag(followTag);
            } else
                App.setCameraViewTo(followGO.transform.position);
        }

        if (waitForClickOnTag != "") {
            // TutorialMessage sets the completion flag for the tag it was given in _show; both
            // must match this item's tag.
            if (waitForClickOnTag == TutorialMessage.waitTargetTag && TutorialMessage.waitTargetCompleted) {
                OnClickWaitTarget();
            }
        }
    }

    public virtual void show() {
        StartCoroutine (_show ());
    }

    /// <summary>
    /// Applies the step's settings in a fixed order and then may wait across frames for tagged
    /// objects, so the camera and click settings near the end take effect only once those objects
    /// exist.
    /// </summary>
    IEnumerator _show() {

        if (Tutorial.instance == null)
        {
            yield break;   
        }

        if (speedX2) {
            Time.timeScale = 2.0f;
        }
        else
            Time.timeScale = 1.0f;

        UIButtonMessage.tutorialWaitForClickOn = null;

        Window win = Tutorial.mainWindow;
        if (showBackground) win.showBackground();
        else
            win.hideBackground();

        if (setSpecialMagicReady) {
            BuildingMain buildingMain = Players.getBuildingMain(1);
            buildingMain.specialMagicReady[specialMagicIndex] = true;
            buildingMain.specialMagicUsed[specialMagicIndex] = 0;
        }

        win.show();


        // Mirrors the window's sprite (y rotation 180) when the first highlighted object lies to
        // its right, so the sprite faces it.
        if (win.mainSprite != null && enableObjects.Length > 0) {
            if (enableObjects[0].transform.position.x > win.mainSprite.transform.position.x) {
                Vector3 v = win.mainSprite.transform.localEulerAngles;
                v.y = 180;
                win.mainSprite.transform.localEulerAngles = v;
            } else {
                Vector3 v = win.mainSprite.transform.localEulerAngles;
                v.y = 0;
                win.mainSprite.transform.localEulerAngles = v;
            }
        }

        if (objectWithButton) Tutorial.mainWindow.mainButton.gameObject.SetActive(true);
        else
            Tutorial.mainWindow.mainButton.gameObject.SetActive(false);

        if (objectWithCancelButton) Tutorial.mainWindow.cancelButton.gameObject.SetActive(true);
        else
            Tutorial.mainWindow.cancelButton.gameObject.SetActive(false);

        TweenPosition.Begin(win.tweenObject.gameObject, 1f, new Vector3(paddingX, 0, 0));

        win.setText(Localization.instance.Get(textKey));

        // Each highlighted object is activated and, if it is a widget, faded in from transparent
        // white to opaque white over one second.
        foreach (GameObject go in enableObjects) {
            if (go != null) {
                go.SetActive(true);
                UIWidget widget = go.GetComponent(typeof(UIWidget)) as UIWidget;
                if (widget != null) {
                    Color col = Color.white;
                    col.a = 0;
                    widget.color = col;
                    TweenColor.Begin(widget.gameObject, 1f, Color.white);
                }
                widget = null;
            }
        }

        Trebuchet.addBullets(2, setTrebuchetBulletsSlot2);
        Trebuchet.addBullets(3, setTrebuchetBulletsSlot3);

        Tutorial.AddWood(addWood);

        App.pauseCamera();

        App.godMode = godMode;

        if (castUnit) {
            GameObject castTarget = GameObject.FindWithTag(castTag);
            Vector3 pos = castTarget.transform.position;
            // Casts unitsCount units at the tagged object's position, for player 1 when
            // castUnitPlayer is 1 and for the computer bot for any other value.
            for (int i = 0; i < unitsCount; i++) {
                if (castUnitPlayer == 1)
                    Tutorial.buildingMain.unitCast(pos, castObject);
                else
                    ComputerBotMain.instance.buildingMain.unitCast(pos, castObject);
            }
        }


        if (waitForClickOnTag != "") {
            TutorialMessage.waitTargetCompleted = false;
            TutorialMessage.waitTargetTag = waitForClickOnTag;
            GameObject foundGO = null;
            // Polls once per frame until an object with the tag exists; the coroutine keeps
            // waiting for as long as none is found.
            while (foundGO == null) {
                foundGO = GameObject.FindWithTag(waitForClickOnTag);
                yield return null;
            }
            UIButtonMessage.tutorialWaitForClickOn = foundGO;
        }

        GameObject centerOnTagGO = null;
        if (centerOnTag != "") {

            while (centerOnTagGO == null) {
                centerOnTagGO = GameObject.FindWithTag(centerOnTag);
                yield return null;
            }
        }

        if (setTrebuchetReady) {
            Tutorial.playerMain.trebuchetIconReloaded = false;
            Tutorial.playerMain.trebuchetIconValue = 0;
        }

        // With tag "NoTag" and the item itself as the only allowed click target, clicks elsewhere
        // are expected to go nowhere until a trigger advances the step.
        if (disableAllClicks) {
            TutorialMessage.waitTargetCompleted = false;
            TutorialMessage.waitTargetTag = "NoTag";
            UIButtonMessage.tutorialWaitForClickOn = gameObject;
        }
            
        if (videoView) {
            App.videoBuildingView();
        } else {
            App.normalView();
        }

        // Camera target priority: the centerOnTag object, then the click target, then this item's
        // own position.
        if (objectIs3D) {
            if (centerOnTagGO != null)
                App.setCameraViewTo(centerOnTagGO.transform.position, false);
            else if (UIButtonMessage.tutorialWaitForClickOn != null) {
                App.setCameraViewTo(UIButtonMessage.tutorialWaitForClickOn.transform.position, false);
            } else
                App.setCameraViewTo(transform.position, false);
        }
        // Paused again after setCameraViewTo, so the tutorial view stays fixed while the step is
        // shown.
        App.pauseCamera();

        if (hide3DBars) App.barsPanel3D.gameObject.SetActive(false);
        else
            App.barsPanel3D.gameObject.SetActive(true);

    }

    /// <summary>
    /// Reverses the fade from _show: widgets fade to transparent and are deactivated in OnFadedOut
    /// when the tween finishes; other objects are deactivated at once.
    /// </summary>
    public virtual void hide() {
        if (Tutorial.instance == null) return;
        foreach (GameObject go in enableObjects) {
            if (go != null) {
                UIWidget widget = go.GetComponent(typeof(UIWidget)) as UIWidget;
                if (widget != null) {
                    Color col = Color.white;
                    col.a = 0;
                    widget.color = Color.white;
                    TweenColor tween = TweenColor.Begin(widget.gameObject, 1f, col);
                    tween.eventReceiver = gameObject;
                    tween.callWhenFinished = "OnFadedOut";
                } else
                    go.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Called by name by the tween set up in hide; deactivates the faded object.
    /// </summary>
    void OnFadedOut(UITweener tween) {
        tween.gameObject.SetActive(false);
    }
}

[Serializable]
public class TutorialTrigger : MonoBehaviourExt {

    public float radius;
    public LayerMask mask;
    public int index;
    bool worked;
    public float timed;
    public TutorialVideoViewItem triggerVideoView;

    public override void Update() {

        if (Tutorial.instance == null)
        {
            return;   
        }

        if (worked)
        {
            return;   
        }
        
        // Physics.CheckSphere only reports overlap; hit fetches the colliders themselves when it
        // needs a unit.
        if (Physics.CheckSphere(transform.position, radius, mask)) {
            hit();
        }
    }

    public virtual void hit() {

        if (Tutorial.lastItem == null)
        {
            return;   
        }

        if (Tutorial.lastItem.index != index)
        {
            return;   
        }
            
        // Set only after the index check, so a trigger touched before its step is reached stays
        // armed.
        worked = true;

        if (triggerVideoView != null) {
            Collider[] colliders = Physics.OverlapSphere(transform.position, radius, mask);
            // The first non-worker unit inside the sphere becomes the camera target; in this
            // branch OnTrigger is not called here.
            foreach (Collider coll in colliders) {
                UnitMain unit = coll.GetComponent(typeof(UnitMain))as UnitMain;
                if (unit != null && !unit.worker) {
                    triggerVideoView.Show(unit.transform);
                    break;
                }
            }
        } else {
            var item = Tutorial.FindItem(index) as TutorialItem;
            if (item != null) {
                StartCoroutine(_hit(item));
            }
        }
    }

    IEnumerator _hit(TutorialItem item) {

        // WaitForSeconds uses scaled time, so with a speedX2 step a delay of 1 passes in half a
        // real second.
        yield return new WaitForSeconds(timed);
        item.OnTrigger();
    }
}

[Serializable]
public class TutorialTriggerEvent : MonoBehaviourExt {

    public int index;
    bool worked;
    float timed = 0.5f;

    public virtual void hit() {

        if (worked) return;
        if (Tutorial.lastItem == null || Tutorial.lastItem.index != index) return;
        
        worked = true;
        TutorialItem item = Tutorial.FindItem(index) as TutorialItem;
        if (item != null) {
            StartCoroutine(_hit(item));
        }

    }

    IEnumerator _hit(TutorialItem item) {

        yield return new WaitForSeconds(timed);
        item.OnTrigger();
    }
}

[Serializable]
public class TutorialVideoViewItem : MonoBehaviourExt {

    [NonSerialized]
    public static string currentTag;
    public string tagItem = "";
    Transform target;

    public virtual void Show(Transform tr) {
        target = tr;
        currentTag = tagItem;
    }

    public override void Update() {

        // Player camera control takes precedence; the video view applies only while control is
        // inactive.
        if (App.mainCameraMovement == null || App.mainCameraMovement.controlActive) return;

        if (currentTag != tagItem) return;

        // Places the camera at this object and aims it at the unit passed to Show, every frame
        // while the tag matches.
        App.mainCameraMovement.transform.position = transform.position;
        App.mainCameraMovement.transform.LookAt(target);
    }

    public virtual void OnDrawGizmos() {
        Gizmos.DrawSphere(transform.position, 1);
    }
}

// The in-level tutorial: its TutorialItem steps are its children, shown one after another in hierarchy order
// (the next one when the step's click or trigger is done, or when the tutorial window is closed by its button);
// the tutorial window (Window) is a child too. Player 1 is the one taught.
[Serializable]
public class Tutorial : MonoBehaviourExt {

    [NonSerialized]
    public static Tutorial instance;
    [NonSerialized]
    public static TutorialItem lastItem;
    [NonSerialized]
    public static Window mainWindow;
    [NonSerialized]
    public static PlayerMain playerMain;
    [NonSerialized]
    public static BuildingMain buildingMain;
    [NonSerialized]
    static int lastId;

    // prefs key set to 1 once the tutorial is completed ("TutorialCompleted", "TutorialCompletedLevel2" ...)
    public string completedKey = "TutorialCompleted";
    TutorialItem[] items;

    /// <summary>
    /// When the completion pref is already 1 the static state is left untouched, so OnLateLoad
    /// returns early and no step is shown.
    /// </summary>
    public override void Awake() {

        if (PlayerPrefsExt.GetInt(completedKey, 0) == 1) {
            return;
        }

        instance = this;
        lastItem = null;
        lastId = 0;
    }

    public override void OnEnable() {
        GlobalEventsExt.OnLateLoad += new GlobalEventsExt.OnLateLoadEventHandler(OnLateLoad);
    }

    public override void OnDisable() {
        GlobalEventsExt.OnLateLoad -= new GlobalEventsExt.OnLateLoadEventHandler(OnLateLoad);
    }

    void OnLateLoad() {

        if (instance != this) {
            return;
        }

        playerMain = Players.getMain(1);
        buildingMain = Players.getBuildingMain(1);

        // Takes the first Window among the children, including inactive ones; its OnHided handler
        // advances the tutorial, so closing it shows the next step.
        mainWindow = GetComponentsInChildren(typeof(Window), true)[0] as Window;
        mainWindow.OnHided = new Action(ShowNextItem);

        Component[] list = GetComponentsInChildren(typeof(TutorialItem), true);
        items = new TutorialItem[list.Length];
        for (int i = 0; i < list.Length; i++) {
            items[i] = list[i] as TutorialItem;
            items[i].Init();
        }

        ShowNextItem();
    }

    public static int AllocateNewId() {
        // Post-increment returns the current value: after Awake the calls return 0, 1, 2 ...
        return lastId++;
    }

    public static TutorialItem FindItem(int index) {
        if (instance == null) {
            return null;
        }
        // Linear search; the first item with a matching index wins.
        foreach (TutorialItem item in instance.items) {
            if (item.index == index) return item;
        }
        return null;
    }

    public static void ShowNextItem() {

        if (instance == null) {
            return;
        }

        // Starts at index 0 when nothing has been shown yet; otherwise hides the current item and
        // moves on by one. A missing next index completes the tutorial.
        int index = 0;
        if (lastItem != null) {
            index = lastItem.index + 1;
            lastItem.hide();
        }

        lastItem = FindItem(index);
        if (lastItem != null) {
            lastItem.show();
        } else {
            instance.complete();
        }
    }

    public static void AddWood(int wood) {
        // Depends on playerMain set in OnLateLoad; calls before that would find it unset.
        playerMain.resources.wood += wood;
    }

    void complete() {
        // Cleared before the window is hidden, so if hiding invokes OnHided, ShowNextItem returns
        // at once instead of running again.
        instance = null;
        PlayerPrefsExt.SetInt(completedKey, 1);
        mainWindow.hide();
        UIButtonMessage.tutorialWaitForClickOn = null;
        App.playCamera();
    }
}
