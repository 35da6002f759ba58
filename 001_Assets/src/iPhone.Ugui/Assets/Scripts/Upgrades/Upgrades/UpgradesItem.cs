/*
 * Drives one side of an upgrades screen: a UI panel that switches between an expanded group of
 * labels and a collapsed one, plus a row of 3D platforms it creates and selects. init must run
 * first, because it measures both label groups to get the back panel's target scales, caches their
 * label GameObjects and records the panel's resting position. Each init3D call adds one platform
 * under main.main3d, and OnBranchSelect switches between platforms through prevIndex, recolours
 * labels and passes the chosen platform and its position to main. show and hide either animate or
 * snap between the two states, guarded by hided and inProgress, while slideOnStart and slideOnStop
 * tween the whole panel between its resting spot and an off-screen point picked by type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class UpgradesItem : MonoBehaviourExt
{
    [Serializable]
    public enum Type
    {
        Units,
        Towers,
    }

    /// <summary>
    /// Picks the off-screen side (x -800 for Units, 800 for Towers), the base height of the
    /// platforms (600 for Towers, 0 for Units) and which roll-up menu ShowEvent starts.
    /// </summary>
    public UpgradesItem.Type type;

    /// <summary>
    /// Added in full to the expanded width and as half to the collapsed width.
    /// </summary>
    public float padding;

    public Transform back;

    public Transform showItem;

    public Transform hideItem;

    public UpgradesMain main;

    /// <summary>
    /// Both sizes are filled in by init with z forced to 1; the immediate paths copy only x onto
    /// the back panel, while the tweens scale to the whole vector.
    /// </summary>
    private Vector3 showSize;

    private Vector3 hideSize;

    private Color32 showColor;

    private Color32 hideColor;

    private Color32 activeColor;

    private Color32 inactiveColor;

    private GameObject[] showWidgets;

    private GameObject[] hideWidgets;

    /// <summary>
    /// Starts false, so an animated show before any hide returns at once; it is set true only when
    /// hide finishes.
    /// </summary>
    private bool hided;

    /// <summary>
    /// Stops animated show and hide calls from overlapping; immediate calls ignore it but still
    /// reset it to false when they finish.
    /// </summary>
    private bool inProgress;

    /// <summary>
    /// Kept in the order init3D was called, and the index arguments of getNextItem, getPrevItem and
    /// OnBranchSelect refer to that order; it matches the index passed to init3D only when calls
    /// use 0, 1, 2… in sequence.
    /// </summary>
    private List<Transform> platforms;

    private Vector3 startPosition;

    /// <summary>
    /// -1 means no platform is selected yet, so the first OnBranchSelect has no previous platform
    /// to tear down.
    /// </summary>
    private int prevIndex = -1;

    /// <summary>
    /// Target saved for setPosition, which Invoke runs after the one-second slide tween to set the
    /// final position exactly.
    /// </summary>
    private Vector3 invokePos;

    public UpgradesItem()
    {
        // hideColor is white with zero alpha, so labels given it become fully transparent;
        // activeColor marks the selected branch's label.
        showColor = new Color32(255, 255, 255, 255);
        hideColor = new Color32(255, 255, 255, 0);
        activeColor = new Color32(188, 255, 0, 255);
        inactiveColor = new Color32(255, 255, 255, 255);
        platforms = new List<Transform>();
    }

    /// <summary>
    /// Must run before show, hide or OnBranchSelect, which read these sizes and arrays; for
    /// example, an expanded group 300 wide with padding 20 gives showSize.x 320, and a collapsed
    /// group 100 wide gives hideSize.x 110.
    /// </summary>
    public virtual void init()
    {
        Bounds bounds = default(Bounds);
        bounds = NGUIMath.CalculateRelativeWidgetBounds(showItem);
        showSize = bounds.size;
        showSize.x = showSize.x + padding;
        showSize.z = 1f;
        bounds = NGUIMath.CalculateRelativeWidgetBounds(hideItem);
        hideSize = bounds.size;
        hideSize.x = hideSize.x + padding / 2f;
        hideSize.z = 1f;
        // Each group is walked twice: the first pass counts the UILabels (inactive ones included,
        // because of the true flag) to size the array, and the second fills it with their
        // GameObjects.
        int count = 0;
        UILabel label = null;
        IEnumerator enumerator = showItem.GetComponentsInChildren(typeof(UILabel), true).GetEnumerator();
        while (enumerator.MoveNext())
        {
            object current = enumerator.Current;
            if (!(current is UILabel))
                current = RuntimeServices.Coerce(current, typeof(UILabel));
            label = (UILabel)current;
            count++;
        }
        showWidgets = new GameObject[count];
        count = 0;
        IEnumerator enumerator2 = showItem.GetComponentsInChildren(typeof(UILabel), true).GetEnumerator();
        while (enumerator2.MoveNext())
        {
            object current2 = enumerator2.Current;
            if (!(current2 is UILabel))
                current2 = RuntimeServices.Coerce(current2, typeof(UILabel));
            label = (UILabel)current2;
            showWidgets[count] = label.gameObject;
            count++;
        }
        count = 0;
        IEnumerator enumerator3 = hideItem.GetComponentsInChildren(typeof(UILabel), true).GetEnumerator();
        while (enumerator3.MoveNext())
        {
            object current3 = enumerator3.Current;
            if (!(current3 is UILabel))
                current3 = RuntimeServices.Coerce(current3, typeof(UILabel));
            label = (UILabel)current3;
            count++;
        }
        hideWidgets = new GameObject[count];
        count = 0;
        IEnumerator enumerator4 = hideItem.GetComponentsInChildren(typeof(UILabel), true).GetEnumerator();
        while (enumerator4.MoveNext())
        {
            object current4 = enumerator4.Current;
            if (!(current4 is UILabel))
                current4 = RuntimeServices.Coerce(current4, typeof(UILabel));
            label = (UILabel)current4;
            hideWidgets[count] = label.gameObject;
            count++;
        }
        // The resting spot that slideOnStart tweens back to and slideOnStop starts from.
        startPosition = transform.localPosition;
    }

    /// <summary>
    /// Wraps past the end: with three platforms, index 2 becomes 3, which exceeds Count-1, so
    /// platforms[0] is returned; the list must not be empty.
    /// </summary>
    public virtual UpgradesPlatform getNextItem(int index)
    {
        index++;
        return platforms.Count - 1 >= index ? platforms[index].GetComponent(typeof(UpgradesPlatform)) as UpgradesPlatform : platforms[0].GetComponent(typeof(UpgradesPlatform)) as UpgradesPlatform;
    }

    public virtual UpgradesPlatform getPrevItem(int index)
    {
        // Wraps below zero: index 0 becomes -1, so the last platform is returned.
        index--;
        return index >= 0 ? platforms[index].GetComponent(typeof(UpgradesPlatform)) as UpgradesPlatform : platforms[platforms.Count - 1].GetComponent(typeof(UpgradesPlatform)) as UpgradesPlatform;
    }

    public virtual void init3D(int index, UnitDataBranch branch)
    {
        // The prefab path is the base path with the branch type's name appended, so each branch
        // type needs its own prefab under Resources.
        GameObject platformObject = Instantiate(Resources.Load(RuntimeServices.op_Addition("Prefabs/UI/Upgrades/UpgradesPlatform", branch.type.ToString())) as GameObject) as GameObject;
        platforms.Add(platformObject.transform);
        int last = platforms.Count - 1;
        // Parented, scaled and zeroed before the per-index offset is applied, so the offsets below
        // are relative to main.main3d.
        platforms[last].parent = main.main3d;
        platforms[last].localScale = Vector3.one;
        platforms[last].localPosition = Vector3.zero;
        // Tower platforms sit 600 higher than unit ones; spread is a multiplier on x and z only,
        // currently 1.
        float baseY = 0;
        float spread = 1f;
        if (type == Type.Towers)
            baseY = 600f;
        Vector3 position = platforms[last].localPosition;
        // Indexes 0 to 5 each get a fixed slot that steps 50 lower per index; for example, Towers
        // index 2 ends at (420, 550, 100), and any other index stays at the origin.
        if (index == 0)
        {
            position.y = baseY + 50f;
        }
        if (index == 1)
        {
            position.x = 180f * spread;
            position.y = baseY;
            position.z = 200f * spread;
        }
        if (index == 2)
        {
            position.x = 420f * spread;
            position.y = baseY - 50f;
            position.z = 100f * spread;
        }
        if (index == 3)
        {
            position.x = 450f * spread;
            position.y = baseY - 100f;
            position.z = -120f * spread;
        }
        if (index == 4)
        {
            position.x = 250f * spread;
            position.y = baseY - 150f;
            position.z = -250f * spread;
        }
        if (index == 5)
        {
            position.x = -100f * spread;
            position.y = baseY - 200f;
            position.z = -120f * spread;
        }
        platforms[last].localPosition = position;
        (platforms[last].GetComponent(typeof(UpgradesPlatform)) as UpgradesPlatform).init(this, index, branch);
        platformObject = null;
    }

    /// <summary>
    /// Coroutine: tears down the previous platform, sets up and shows the new one, then colours
    /// every expanded-group label by comparing its StorageInt value with branchId. The animated
    /// path waits out the 0.3 s colour tween before handing over the platform and moving the
    /// camera. Each label needs StorageInt and UIWidget components.
    /// </summary>
    public virtual IEnumerator OnBranchSelect(int index, int branchId, bool imm)
    {
        if (prevIndex >= 0)
            (platforms[prevIndex].GetComponent(typeof(UpgradesPlatform)) as UpgradesPlatform).OnSwitchDestroy();
        (platforms[index].GetComponent(typeof(UpgradesPlatform)) as UpgradesPlatform).OnSwitchInit();
        (platforms[index].GetComponent(typeof(UpgradesPlatform)) as UpgradesPlatform).OnShow();
        // Updated before the wait, so a second call during the wait tears down this platform
        // rather than the older one.
        prevIndex = index;
        GameObject widget = null;
        IEnumerator enumerator = showWidgets.GetEnumerator();
        while (enumerator.MoveNext())
        {
            object current = enumerator.Current;
            if (!(current is GameObject))
                current = RuntimeServices.Coerce(current, typeof(GameObject));
            widget = (GameObject)current;
            if (imm)
            {
                if ((widget.GetComponent(typeof(StorageInt)) as StorageInt).value == branchId)
                    (widget.GetComponent(typeof(UIWidget)) as UIWidget).color = activeColor;
                else
                    (widget.GetComponent(typeof(UIWidget)) as UIWidget).color = inactiveColor;
            }
            else if ((widget.GetComponent(typeof(StorageInt)) as StorageInt).value == branchId)
                TweenColor.Begin(widget, 0.3f, activeColor);
            else
                TweenColor.Begin(widget, 0.3f, inactiveColor);
        }
        if (!imm)
            yield return new WaitForSeconds(0.3f);
        // main receives the new platform only after the label tween has finished.
        main.currentPlatform = platforms[index].GetComponent(typeof(UpgradesPlatform)) as UpgradesPlatform;
        main.switchCamera(platforms[index].position, imm);
    }

    public virtual void ShowEvent(GameObject castObject)
    {
        // Clicks are ignored while main is switching.
        if (main.switchInProgress)
            return;
        if (type == Type.Units)
            StartCoroutine_Auto(main.RollUpMenuUnits());
        if (type == Type.Towers)
            StartCoroutine_Auto(main.RollUpMenuTowers());
    }

    public virtual void setPosition() { transform.localPosition = invokePos; }

    /// <summary>
    /// Places the panel off-screen (left for Units, right for Towers) and tweens it to
    /// startPosition over one second; the Invoke then sets that position exactly once the tween has
    /// run.
    /// </summary>
    public virtual void slideOnStart()
    {
        Vector3 target = startPosition;
        if (type == Type.Units)
            transform.localPosition = new Vector3(-800f, -120f, 1000f);
        if (type == Type.Towers)
            transform.localPosition = new Vector3(800f, -120f, 1000f);
        TweenPosition.Begin(gameObject, 1f, target, UITweener.Method.EaseInOut);
        invokePos = target;
        Invoke("setPosition", 1f);
    }

    /// <summary>
    /// The reverse of slideOnStart: snaps to startPosition, then tweens off-screen to the side set
    /// by type.
    /// </summary>
    public virtual void slideOnStop()
    {
        Vector3 target = new Vector3();
        transform.localPosition = startPosition;
        if (type == Type.Units)
            target = new Vector3(-800f, -120f, 1000f);
        if (type == Type.Towers)
            target = new Vector3(800f, -120f, 1000f);
        TweenPosition.Begin(gameObject, 1f, target, UITweener.Method.EaseInOut);
        invokePos = target;
        Invoke("setPosition", 1f);
    }

    /// <summary>
    /// Entry point for the animated expand; runs the coroutine overload with imm false.
    /// </summary>
    public virtual void show() { StartCoroutine_Auto(show(false)); }

    /// <summary>
    /// The animated path runs only when collapsed and idle: it fades the collapsed labels out while
    /// the back widens over 0.3 s, waits, starts the expanded labels fading in and disables the
    /// collapsed group. The immediate path sets the end state directly and slides the panel in.
    /// </summary>
    public virtual IEnumerator show(bool imm)
    {
        if (!imm)
        {
            if (!hided)
                yield break;
            if (inProgress)
                yield break;
            inProgress = true;
        }
        GameObject widget = null;
        if (imm)
        {
            // Only x is changed here, so the back's y and z scale stay as they were.
            Vector3 localScale = back.localScale;
            localScale.x = showSize.x;
            back.localScale = localScale;
            showItem.gameObject.SetActive(true);
            hideItem.gameObject.SetActive(false);
            IEnumerator enumerator = hideWidgets.GetEnumerator();
            while (enumerator.MoveNext())
            {
                object current = enumerator.Current;
                if (!(current is GameObject))
                    current = RuntimeServices.Coerce(current, typeof(GameObject));
                widget = (GameObject)current;
                (widget.GetComponent(typeof(UIWidget)) as UIWidget).color = hideColor;
            }
            IEnumerator enumerator2 = showWidgets.GetEnumerator();
            while (enumerator2.MoveNext())
            {
                object current2 = enumerator2.Current;
                if (!(current2 is GameObject))
                    current2 = RuntimeServices.Coerce(current2, typeof(GameObject));
                widget = (GameObject)current2;
                (widget.GetComponent(typeof(UIWidget)) as UIWidget).color = showColor;
            }
        }
        else
        {
            showItem.gameObject.SetActive(true);
            IEnumerator enumerator3 = hideWidgets.GetEnumerator();
            while (enumerator3.MoveNext())
            {
                object current3 = enumerator3.Current;
                if (!(current3 is GameObject))
                    current3 = RuntimeServices.Coerce(current3, typeof(GameObject));
                widget = (GameObject)current3;
                TweenColor.Begin(widget, 0.3f, hideColor);
            }
            // The widen and the fade-out run at the same time; the expanded labels keep their
            // current colour until the wait ends.
            TweenScale.Begin(back.gameObject, 0.3f, showSize);
            yield return new WaitForSeconds(0.3f);
            IEnumerator enumerator4 = showWidgets.GetEnumerator();
            while (enumerator4.MoveNext())
            {
                object current4 = enumerator4.Current;
                if (!(current4 is GameObject))
                    current4 = RuntimeServices.Coerce(current4, typeof(GameObject));
                widget = (GameObject)current4;
                TweenColor.Begin(widget, 0.3f, showColor);
            }
            hideItem.gameObject.SetActive(false);
        }
        // Only the immediate path slides the panel in from off-screen.
        if (imm)
            slideOnStart();
        hided = false;
        inProgress = false;
    }

    public virtual void hide() { StartCoroutine_Auto(hide(false)); }

    /// <summary>
    /// Mirror of show: the animated path fades labels first, waits 0.3 s, then starts shrinking the
    /// back and disables the expanded group, so the shrink begins after the labels have faded.
    /// </summary>
    public virtual IEnumerator hide(bool imm)
    {
        if (!imm)
        {
            if (hided)
                yield break;
            if (inProgress)
                yield break;
            inProgress = true;
        }
        GameObject widget = null;
        if (imm)
        {
            // Only x is set, the same as in the immediate show path.
            Vector3 localScale = back.localScale;
            localScale.x = hideSize.x;
            back.localScale = localScale;
            showItem.gameObject.SetActive(false);
            hideItem.gameObject.SetActive(true);
            IEnumerator enumerator = hideWidgets.GetEnumerator();
            while (enumerator.MoveNext())
            {
                object current = enumerator.Current;
                if (!(current is GameObject))
                    current = RuntimeServices.Coerce(current, typeof(GameObject));
                widget = (GameObject)current;
                (widget.GetComponent(typeof(UIWidget)) as UIWidget).color = showColor;
            }
            IEnumerator enumerator2 = showWidgets.GetEnumerator();
            while (enumerator2.MoveNext())
            {
                object current2 = enumerator2.Current;
                if (!(current2 is GameObject))
                    current2 = RuntimeServices.Coerce(current2, typeof(GameObject));
                widget = (GameObject)current2;
                (widget.GetComponent(typeof(UIWidget)) as UIWidget).color = hideColor;
            }
        }
        else
        {
            hideItem.gameObject.SetActive(true);
            IEnumerator enumerator3 = hideWidgets.GetEnumerator();
            while (enumerator3.MoveNext())
            {
                object current3 = enumerator3.Current;
                if (!(current3 is GameObject))
                    current3 = RuntimeServices.Coerce(current3, typeof(GameObject));
                widget = (GameObject)current3;
                TweenColor.Begin(widget, 0.3f, showColor);
            }
            IEnumerator enumerator4 = showWidgets.GetEnumerator();
            while (enumerator4.MoveNext())
            {
                object current4 = enumerator4.Current;
                if (!(current4 is GameObject))
                    current4 = RuntimeServices.Coerce(current4, typeof(GameObject));
                widget = (GameObject)current4;
                TweenColor.Begin(widget, 0.3f, hideColor);
            }
            yield return new WaitForSeconds(0.3f);
            TweenScale.Begin(back.gameObject, 0.3f, hideSize);
            showItem.gameObject.SetActive(false);
        }
        // The immediate hide also calls slideOnStart, so the panel slides in to its resting spot
        // already in the collapsed state.
        if (imm)
            slideOnStart();
        // Marking the panel collapsed lets the next animated show run.
        hided = true;
        inProgress = false;
    }
}
