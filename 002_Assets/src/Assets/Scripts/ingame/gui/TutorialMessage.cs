/*
 * Holds static tutorial flags shared across the scene; ShowTutorialLock sets the lock and
 * OnClickWaitTarget marks the awaited target as completed.
 */
using UnityEngine;

public class TutorialMessage : MonoBehaviourExt {

    public static bool showTutorialLock = false;

    public static bool waitTargetCompleted = true;
    public static string waitTargetTag = string.Empty;


    public static void ShowTutorialLock() {
        showTutorialLock = true;
    }

    public static void OnClickWaitTarget() {
        waitTargetCompleted = true;
    }
}
