/*
 * Keeps pools of reusable GameObject copies keyed by a string uid, so spawning and removing units
 * switches objects on and off instead of creating and destroying them. During play, Awake stores
 * the single UnitsPull as the static instance, and the static Instantiate and Destroy look up the
 * configured entry by uid. When no entry matches, they fall back to plain Resources loading or
 * Unity destruction. Each entry wraps its copies, and a copy whose wrapper is inactive counts as
 * free. UnitsPullDestroyTimed returns a handed-out copy to its pool after a delay.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[ExecuteInEditMode]
public class UnitsPull : MonoBehaviourExt
{
    [Serializable]
    public class UnitsPullItem
    {
        [Serializable]
        public class GameObjectItem
        {
            bool _active = false;

            public GameObject gameObject;

            public GameObjectItem(GameObject gameObject) {
                this.gameObject = gameObject;
                this.active = false;
            }

            /// <summary>
            /// Setting the flag also sets the object's active state, so "in use" and "active in the
            /// scene" stay the same thing.
            /// </summary>
            public bool active { 
                get {
                    return _active;
                }
                set {
                    _active = value;
                    if (this.gameObject != null) this.gameObject.SetActive(_active);
                }
            }
        }

        public string uid;

        public int count;
        public string goPath;

        public GameObject go;
        public bool loadOnStart;
        /// <summary>
        /// The copies made for this entry. The list only grows, except when Reset empties it.
        /// </summary>
        List<GameObjectItem> items = new List<GameObjectItem> ();

        public UnitsPullItem(string uid, int count, string goPath, bool loadOnStart) {
            this.uid = uid;
            this.count = count;
            this.goPath = goPath;
            this.loadOnStart = loadOnStart;
        }

        /// <summary>
        /// Empties the list without destroying the copies it held. With preload, it then makes
        /// count inactive copies up front.
        /// </summary>
        public void Reset(bool preload) {
            if (items != null) {
                items.Clear();
            }
            else items = new List<GameObjectItem>();

            if (preload) {
                // A prefab is loaded here only when loadOnStart is set or go was assigned already.
                // Otherwise preload creates nothing, and copies are made on demand in createItem.
                if (go == null && loadOnStart) go = Resources.Load(goPath) as GameObject;
                if (go == null) return;

                GameObject unit;

                for (int i = 0; i < count; i ++) {
                    unit = Instantiate(go) as GameObject;
                    unit.transform.parent = UnitsPull.tr;
                    items.Add(new GameObjectItem(unit));
                }
            }
        }

        /// <summary>
        /// Returns the first free copy, or makes a new one when all are in use, and marks it
        /// active. With three copies where only the second is free, index 1 is handed out; with all
        /// three busy, a fourth is made at index 3.
        /// </summary>
        public GameObject GetItem() {
            int index = 0;
            bool found = false;

            for (int i = 0, l = items.Count; i < l; i ++) {
                if (!items[i].active) {
                    index = i;
                    found = true;
                    break;
                }
            }

            if (!found) index = createItem();
            return freeItem(index);
        }

        // Create new item, return item index
        int createItem() {
            // Loads the prefab on first need and throws when the path yields nothing. The static
            // fallback in Instantiate returns null instead.
            if (go == null) go = Resources.Load(goPath) as GameObject;
            if (go == null) throw new Exception("No gameObject loaded at path: " + goPath);

            // Unlike preloaded copies, this one is not parented under tr.
            GameObject item = Instantiate(go) as GameObject;
            items.Add(new GameObjectItem(item));
            return items.Count - 1;
        }

        // Return item at index and set active true
        GameObject freeItem(int index) {
            if (items.Count <= index) throw new Exception("Wrong length [" + index + "/" + items.Count + "]");

            GameObjectItem item = items[index];
            item.active = true;

            if (item.gameObject == null) return null;
            return item.gameObject;
        }

        /// <summary>
        /// Frees the copy matching unit, which also deactivates it. A unit not found in this entry
        /// is left active, but its tag is still reset.
        /// </summary>
        public void SetItem(GameObject unit) {
            unit.tag = "Untagged";
            GameObjectItem item;
            for (int i = 0, l = items.Count; i < l; i ++) {
                item = items[i];
                if (item.gameObject == unit) {
                    item.active = false;
                    break;
                }
            }
        }
    }

    public UnitsPullItem[] items;
    bool noPull = false;

    /// <summary>
    /// Shared parent for preloaded copies, set in Awake.
    /// </summary>
    public static Transform tr;

    public static UnitsPull instance;

    // UNITY

    public void OnEnable() {
        if (Application.isPlaying) return;
    }

    public void OnDisable() {
        // The static calls below all read instance, which is set only in Awake.
        instance = null;
    }

    public void Awake() {
        // ExecuteInEditMode also runs Awake in the editor. Returning here leaves instance unset
        // and makes no copies outside play mode.
        if (!Application.isPlaying) return;

        instance = this;
        tr = transform;

        noPull = false;
        // The entries start empty, so copies are made on first request unless Reset(true) is
        // called later.
        Reset(false);
    }

    // WORK

    public static void Reset(bool preload) {
        UnitsPull pool = instance;

        foreach (UnitsPull.UnitsPullItem item in pool.items) item.Reset(preload);
    }

    /// <summary>
    /// Hands out a pooled copy when an entry has this uid. Otherwise it loads objectPath and
    /// returns a fresh, unpooled copy, or null if nothing is found there.
    /// </summary>
    public static GameObject Instantiate(string uid, string objectPath) {
        UnitsPull pool = instance;

        foreach (UnitsPull.UnitsPullItem item in pool.items) {
            if (item != null && item.uid == uid) {
                return item.GetItem();
            }
        }

        GameObject go = Resources.Load(objectPath) as GameObject;
        if (go == null) return null;

        return Instantiate(go) as GameObject;
    }

    /// <summary>
    /// The loop does not stop at the first match, so every entry sharing the uid is asked to free
    /// go. Only when no entry matches is go actually destroyed.
    /// </summary>
    public static void Destroy(string uid, GameObject go) {
        bool pooled = false;
        UnitsPull pool = instance;
        foreach (UnitsPull.UnitsPullItem item in pool.items) {
            if (item != null && item.uid == uid) {
                item.SetItem(go);
                pooled = true;
            }
        }

        if (!pooled) UnityEngine.Object.Destroy(go);

    }

    /// <summary>
    /// Uses the same lookup as Destroy, but the return to the pool waits time seconds in a
    /// coroutine run on the pool component.
    /// </summary>
    public static void Destroy(string uid, GameObject go, float time) {
        bool pooled = false;
        
        UnitsPull pool = instance;
        foreach (UnitsPull.UnitsPullItem item in pool.items) {
            if (item != null && item.uid == uid) {
                pool.StartCoroutine(pool.destroyYield(item, go, time));
                pooled = true;
            }
        }

        if (!pooled) UnityEngine.Object.Destroy(go, time);
    }

    public IEnumerator destroyYield(UnitsPull.UnitsPullItem item, GameObject go, float time) {
        yield return new WaitForSeconds(time);
        item.SetItem(go);
    }
}


/// <summary>
/// Sends its own object back to the pool under uid, destroyTime seconds after each enable.
/// </summary>
public class UnitsPullDestroyTimed : MonoBehaviour {
    public string uid = string.Empty;
    public float destroyTime = 5f;
    public bool autoDestruct = true;

    // each time the pool hands it out; back in the pool, its pending return is dropped
    public void OnEnable() {
        if (!autoDestruct) return;
        destroy(destroyTime);
    }

    public void OnDisable() {
        this.CancelInvoke("_destroy");
    }

    void _destroy() {
        UnitsPull.Destroy(uid, gameObject);
    }

    /// <summary>
    /// Can also be called directly to schedule a return, and OnDisable cancels it like the
    /// automatic one.
    /// </summary>
    public void destroy(float time) {
        this.Invoke("_destroy", time);
    }


}
