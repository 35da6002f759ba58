// The "mapPreloader" scene, loaded by Loader next to every map<N>: App (the level's layers and camera masks),
// Players with its NetworkSolutionView (finds both players and castles, then the loader starts the level), the
// level start and its start conditions (StartLevel, LevelStartConditions), the speed button x1/x2 tagged MenuSpeed and
// the pause menu (InGameSubmenu with its pause button and menu panel: main menu, restart, settings).
using UnityEngine;
using B = MapBuild;

public static class MapPreloaderScene
{
    public static void Build()
    {
        GameObject app = B.Obj("App", null);
        App settings = B.Add<App>(app);
        settings._unitLayer = "Unit";
        settings._unitLayerBitMask = 1 << MapLevel.PlayerLayer;
        settings._unitsLayer = "Unit";
        settings._unitsLayerBitMask = (1 << MapLevel.PlayerLayer) | (1 << MapLevel.Player2Layer); // all units (a village counts who is in it)
        settings.environmentLayers = (1 << 12) | (1 << 13); // Terrain, TerrainObjects
        settings._uiCameraCullingMask = 1 << 5;              // UI
        settings._uiCameraCullingMaskBuilding = 1 << 5;
        settings._uiCameraCullingMaskGameMenu = 1 << 5;
        settings.switcherLineStartColor = new Color32(255, 255, 255, 255);
        settings.switcherLineEndColor = new Color32(255, 255, 255, 0);
        B.Add<StartLevel>(app);
        B.Add<LevelStartConditions>(app);  // reads the map's start conditions (MapsConfig, started with the map)

        GameObject players = B.Obj("Players", null);
        B.View(players);
        B.Add<Players>(players);

        GameObject menu = B.Obj("InGameMenu", null);
        B.Add<InGameMenu>(menu);
        InGameSubmenu submenu = B.Add<InGameSubmenu>(menu);
        UIButtonMessage pause = B.Button("PauseButton", menu.transform, menu, "showHide");
        (pause.GetComponent(typeof(UISprite)) as UISprite).spriteName = "pause";
        GameObject panel = B.Obj("MenuPanel", menu.transform);
        TweenPosition tween = B.Add<TweenPosition>(panel);
        tween.enabled = false;
        tween.from = new Vector3(0, 800, 0);
        tween.to = Vector3.zero;
        B.Button("MainMenu", panel.transform, menu, "toMainMenu");
        B.Button("Restart", panel.transform, menu, "restartLevel");
        B.Button("Settings", panel.transform, menu, "showSettings");
        UIButtonMessage speed = B.Button("Speed", menu.transform, menu, "toggleSpeed");
        speed.gameObject.tag = "MenuSpeed";
        (speed.GetComponent(typeof(UISprite)) as UISprite).spriteName = "x1";
        submenu.items = new GameObject[] { pause.gameObject, panel };
        submenu.delays = new float[] { 0, 0 };
        submenu.delaysOut = new float[] { 0, 0 };
    }
}
