// The first level's tutorial (Tutorial, shown until pref "TutorialCompleted" is 1): its window and its steps
// (TutorialItem), one after another in this order:
//   0 welcome, +100 wood; the window's "ok" goes on
//   1 build a unit: waits for the click on the castle bar's first unit button (tagged TutorialBuildUnit1 by BuildingMain)
//   2 the camera follows that unit (tagged TutorialFirstPlayerUnit by UnitCreator); "ok" goes on
//   3 the trebuchet, reloaded at once, with 3 + 1 bullets for its paid slots: waits for the click on its button
//   4 tap the field to throw; "ok" ends the tutorial
// Texts are the Localization keys Tutorial.step0 .. Tutorial.step4.
using UnityEngine;
using B = MapBuild;

public static class MapTutorial
{
    public static void Build(Transform hud)
    {
        hud.Find("Trebuchet/Button").gameObject.tag = "TutorialTrebuchet";

        GameObject go = B.Obj("Tutorial", null);
        B.Add<Tutorial>(go).completedKey = "TutorialCompleted";
        Window(go.transform);

        TutorialItem welcome = Step(go.transform, 0);
        welcome.addWood = 100;
        TutorialItem build = Step(go.transform, 1);
        build.waitForClickOnTag = "TutorialBuildUnit1";
        build.objectWithButton = false;
        build.showBackground = false;
        TutorialItem follow = Step(go.transform, 2);
        follow.followObject = true;
        follow.followTag = "TutorialFirstPlayerUnit";
        follow.showBackground = false;
        TutorialItem trebuchet = Step(go.transform, 3);
        trebuchet.setTrebuchetReady = true;
        trebuchet.setTrebuchetBulletsSlot2 = 3;
        trebuchet.setTrebuchetBulletsSlot3 = 1;
        trebuchet.waitForClickOnTag = "TutorialTrebuchet";
        trebuchet.objectWithButton = false;
        trebuchet.showBackground = false;
        Step(go.transform, 4).showBackground = false;
    }

    static TutorialItem Step(Transform tutorial, int index)
    {
        TutorialItem item = B.Add<TutorialItem>(B.Obj("Step" + index, tutorial));
        item.textKey = "Tutorial.step" + index;
        return item;
    }

    // the tutorial's window, hidden until its first step: text, "ok" (main) and "cancel" buttons
    static void Window(Transform tutorial)
    {
        GameObject go = B.Obj("Window", tutorial);
        Window window = B.Add<Window>(go);
        window.background = B.Obj("Background", go.transform);
        window.background.SetActive(false);
        GameObject content = B.Obj("Content", go.transform);
        content.SetActive(false);
        window.tweenObject = content.transform;
        window.text = B.Label("Text", content.transform);
        window.mainButton = B.Button("ok", content.transform, go, "OnButtonClick").transform;
        window.cancelButton = B.Button("cancel", content.transform, go, "OnButtonClick").transform;
    }
}
