/*
 * Lazily creates a shop window, locks its background, and calls App.pauseGame when it shows and
 * App.playGame when it hides.
 */
using System;
using MEService;
using UnityEngine;

[Serializable]
public class ShopWindow : MonoBehaviourExt
{
	[NonSerialized]
    private static Window window;
    public static void show()
    {

        // The static window is created on first show and reused afterward.
        if (window == null) init();
        window.lockBackground();
        window.setBackgroundInactive();
        // Plain assignment replaces earlier handlers, so repeated shows don't stack callbacks.
        window.OnHide = new OnHideWindowEventHendler(OnHide);
        window.OnShow = new OnShowWindowEventHendler(OnShow);
        window.show();
    }

    private static void init()
    {

        window = Windows.createWindow(Windows.Type.Shop);
    }

    private static void OnHide()
    {

        App.playGame();
    }

    private static void OnShow()
    {

        App.pauseGame(true, false);
    }
}
