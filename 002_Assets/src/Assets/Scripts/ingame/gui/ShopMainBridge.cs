/*
 * Routes shop and account popups from static callers to the bridge object that last ran Awake, and
 * a subclass supplies the actual windows. Each static method does nothing while no bridge is set,
 * so calls made before then are dropped without any message. Most static calls go through a public
 * instance wrapper that forwards to the abstract window method, while the need-internet pair calls
 * the abstract methods directly.
 */
using UnityEngine;

public abstract class ShopMainBridge : MonoBehaviourExt
{
    protected abstract void showNoMoneyWindow();
    protected abstract void showNeedInternetWindow();
    protected abstract void hideNeedInternetWindow();
    protected abstract void showNeedEmailWindow();
    protected abstract void showNeedGameCenterWindow();
    protected abstract void showNameSavedWindow();
    protected abstract void showNameIncorrectWindow();
    protected abstract void showWaitingWindow();
    protected abstract void hideWaitingWindow();

    /// <summary>
    /// Every subclass instance overwrites this in Awake and nothing here resets it, so with several
    /// bridges the most recently woken one receives all calls.
    /// </summary>
    public static ShopMainBridge instanceBridge = null;

    public void Awake() {
        instanceBridge = this;
    }

    // static

    public static void ShowNoMoney() {
        if (instanceBridge != null) instanceBridge.showNoMoney();
    }

    public static void HideNeedInternet() {
        if (instanceBridge != null) instanceBridge.hideNeedInternetWindow();
    }

    public static void ShowNeedInternet() {
        if (instanceBridge != null) instanceBridge.showNeedInternetWindow();
    }

    public static void ShowNeedEmail() {
        if (instanceBridge != null) instanceBridge.showNeedEmail();
    }

    public static void ShowNeedGameCenter() {
        if (instanceBridge != null) instanceBridge.showNeedGameCenter();
    }

    public static void ShowNameIncorrect() {
        if (instanceBridge != null) instanceBridge.showNameIncorrect();
    }

    public static void ShowNameSaved() {
        if (instanceBridge != null) instanceBridge.showNameSaved();
    }

    /// <summary>
    /// Logs on every call, even when no bridge exists to show the loader.
    /// </summary>
    public static void ShowLoader() {
        Debug.Log("SHOW LOADER");
        if (instanceBridge != null) instanceBridge.showWaiting();
    }

    public static void HideLoader() {
        if (instanceBridge != null) instanceBridge.hideWaiting();
    }


    // public

    public void showNoMoney() {
        // These public wrappers let other objects reach the protected window methods on one
        // specific bridge instead of the static instance.
        showNoMoneyWindow();
    }

    public void showNeedInternet() {
        showNeedInternetWindow();
    }

    public void showNeedEmail() {
        showNeedEmailWindow();
    }

    public void showNeedGameCenter() {
        showNeedGameCenterWindow();
    }

    public void showNameSaved() {
        showNameSavedWindow();
    }

    public void showNameIncorrect() {
        showNameIncorrectWindow();
    }

    public void showWaiting() {
        showWaitingWindow();
    }

    public void hideWaiting() {
        hideWaitingWindow();
    }

}
