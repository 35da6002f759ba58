// A level scene "map<N>", built in code the way its Unity scene holds it: the level data (LevelInfo), the road
// (/LevelPath with its points, switchers, villages, tower places and trees), both castles with their trebuchets, both players (PlayerMain; player 2 is the computer bot, player 1 too when played as bot), the player's
// interface (castle units bar, tower and village windows, top bar, trebuchet button), the world panels found by
// tag, the units pool and the camera rig. Every level has the same plain layout; the last one adds its
// LastMapTrigger. Player 1 sits at z = 0, player 2 at z = 240; the road forks after each castle into a left way
// (past the village) and a right way.
using System.Collections.Generic;
using UnityEngine;
using B = MapBuild;

public static class MapLevel
{
    public const int PlayerLayer = 8;  // "Unit": player 1's units
    public const int Player2Layer = 9; // "Units": player 2's units (fights still tell friends by owner; the fog by layer)
    /// <summary>
    /// Both players' castles and villages share this layer. Each player's enemiesLayers includes
    /// it.
    /// </summary>
    public const int BuildingLayer = 11;

    // what the builders hand each other
    class Level
    {
        public Transform points, switchers, villages, towers;
        public List<PathPoint> pathPoints = new List<PathPoint>();
        public BuildingMain castle1, castle2;
        public VillageMain village;
        public GameObject hud;
    }

    // levelId: for what only one level has (the first level's tutorial, MapTutorial)
    public static void Build(int levelId, bool lastMap)
    {
        Level level = new Level();

        // the maps' start conditions belong to the config scene; kept from then on (MapsConfig.Start)
        if (Object.FindObjectOfType(typeof(MapsConfig)) == null) MapsConfigScene.Build();

        GameObject path = B.Obj("LevelPath", null);
        PathPoints pathPoints = B.Add<PathPoints>(path);
        level.points = B.Obj("Points", path.transform).transform;
        level.switchers = B.Obj("Switchers", path.transform).transform;
        level.villages = B.Obj("Villages", path.transform).transform;
        level.towers = B.Obj("Towers", path.transform).transform;
        pathPoints.insContainer = path;
        pathPoints.insPointsContainer = level.points.gameObject;
        pathPoints.insSwitchersContainer = level.switchers.gameObject;
        pathPoints.insVillagesContainer = level.villages.gameObject;
        pathPoints.insBotsContainer = B.Obj("Bots", path.transform);
        pathPoints.insTowersContainer = level.towers.gameObject;

        Panels();
        B.Add<UnitsPull>(B.Obj("UnitsPull", null)).items = new UnitsPull.UnitsPullItem[0];

        // The castles and the village come before the road and the places: Road links L2 to the
        // village, and the places point at these VillageMains.
        level.castle1 = Castle(level, 1, new Vector3(0, 0, 0));
        level.castle2 = Castle(level, 2, new Vector3(0, 0, 240));
        level.village = Village(level, "Village1", new Vector3(-40, 0, 120));
        Road(level);
        // This is the same list, not a copy, so N0, added later by LastMap, is in prevPoints too.
        pathPoints.prevPoints = level.pathPoints;

        // These names are what MapBot.Reserve finds by path, so renaming a place breaks the bot's
        // reservations.
        Place(level, "Place1", new Vector3(-30, 0, 105), level.village);
        Place(level, "Place2", new Vector3(-30, 0, 135), level.village);
        Place(level, "PlaceCastle1", new Vector3(15, 0, 20), level.castle1.GetComponent(typeof(VillageMain)) as VillageMain);
        Place(level, "PlaceCastle2", new Vector3(15, 0, 220), level.castle2.GetComponent(typeof(VillageMain)) as VillageMain);
        for (int i = 0; i < 3; i++)
        {
            // i = 0..2 gives village trees at z 110, 120 and 130, and castle trees at x -25, -20
            // and -15.
            Tree(level, "TreeVillage" + i, new Vector3(-60, 0, 110 + 10 * i), level.village);
            Tree(level, "TreeCastle1-" + i, new Vector3(-25 + 5 * i, 0, -15), level.castle1.GetComponent(typeof(VillageMain)) as VillageMain);
            Tree(level, "TreeCastle2-" + i, new Vector3(-25 + 5 * i, 0, 255), level.castle2.GetComponent(typeof(VillageMain)) as VillageMain);
        }

        TrebuchetPlace();
        MapTerrain.Build();
        // The HUD must exist before the players: PlayerInterface builds into it.
        level.hud = Hud(level);
        // Player 1 always gets the interface, even when played as bot. He is built before
        // MapWeapons, which looks up his "Trebuchet" button, and before player 2, who finds his
        // "TopPanel".
        Bot(Player(level, 1, false, new Color(0.2f, 0.4f, 1f, 1f), level.castle1).gameObject, false);
        MapWeapons.Build(level.hud.transform.Find("Trebuchet"), level.castle1);
        if (levelId == 1) MapTutorial.Build(level.hud.transform);
        Bot(Player(level, 2, true, new Color(1f, 0.2f, 0.2f, 1f), level.castle2).gameObject, true);
        CameraRig();
        MapFog.Level();

        // Index 0 is player 1's castle and index 1 is player 2's.
        B.Add<LevelInfo>(B.Obj("LevelInfo", null)).castles = new VillageMain[] {
            level.castle1.GetComponent(typeof(VillageMain)) as VillageMain,
            level.castle2.GetComponent(typeof(VillageMain)) as VillageMain };

        if (lastMap) LastMap(level);
        if (lastMap) MapLastMap.Build();
        InterfaceScenes.LevelSound();
    }

    // world containers and 3D bars panels, found by tag (App.InitPanels)
    static void Panels()
    {
        B.Obj("UnitsPanel", null).tag = "UnitsPanel";
        B.Obj("TowersPanel", null).tag = "TowersPanel";
        GameObject bars = B.Obj("BarsPanel", null);
        bars.tag = "MinimapLineBarsPanel";
        B.Add<UIPanel>(bars);
        GameObject bars3D = B.Obj("BarsPanel3D", null);
        bars3D.tag = "MinimapLineBarsPanel3D";
        B.Add<UIPanel>(bars3D);
    }

    static PathPoint Point(Level level, string name, Vector3 position)
    {
        GameObject go = B.Obj(name, level.points, position);
        // The point goes on layer 10 before PathPoint is added.
        go.layer = 10; // PathPoint
        PathPoint point = B.Add<PathPoint>(go);
        level.pathPoints.Add(point);
        return point;
    }

    static void Link(PathPoint from, PathPoint to)
    {
        PathPoints.setConnection(from, to, false);
    }

    // P0 - P1 <(left: L1 L2 L3 past the village | right: R1 R2 R3)> P2 - P3; player 1 walks forward from P0,
    // player 2 backward from P3; each player's switcher sits at the fork after his castle.
    static void Road(Level level)
    {
        PathPoint p0 = Point(level, "P0", new Vector3(0, 0, 12));
        PathPoint p1 = Point(level, "P1", new Vector3(0, 0, 40));
        PathPoint l1 = Point(level, "L1", new Vector3(-25, 0, 80));
        PathPoint l2 = Point(level, "L2", new Vector3(-25, 0, 120));
        PathPoint l3 = Point(level, "L3", new Vector3(-25, 0, 160));
        PathPoint r1 = Point(level, "R1", new Vector3(25, 0, 80));
        PathPoint r2 = Point(level, "R2", new Vector3(25, 0, 120));
        PathPoint r3 = Point(level, "R3", new Vector3(25, 0, 160));
        PathPoint p2 = Point(level, "P2", new Vector3(0, 0, 200));
        PathPoint p3 = Point(level, "P3", new Vector3(0, 0, 228));
        foreach (PathPoint point in level.pathPoints)
        {
            // Every point starts with empty next and prev arrays before any Link is made.
            point.nextPoint = new Transform[0];
            point.prevPoint = new Transform[0];
        }
        Link(p0, p1);
        Link(p1, l1); Link(l1, l2); Link(l2, l3); Link(l3, p2);
        Link(p1, r1); Link(r1, r2); Link(r2, r3); Link(r3, p2);
        Link(p2, p3);
        // P3, player 1's end of the road, is tagged as the last point.
        p3.tag = "LastPathPoint";
        // L2, at z 120, is the stop beside the village.
        l2.village = level.village.transform;

        p1.switcher = Switcher(level, "Switcher1", 1, p1.transform.position, new PathPoint[] { l1, l2, l3 }, new PathPoint[] { r1, r2, r3 });
        // Player 2 walks backward, so his ways list their points from z 160 down to z 80.
        p2.switcher = Switcher(level, "Switcher2", 2, p2.transform.position, new PathPoint[] { l3, l2, l1 }, new PathPoint[] { r3, r2, r1 });
    }

    // a fork of the road for one player: one clickable sign per way (StorageInt = way index)
    static Transform Switcher(Level level, string name, int playerId, Vector3 position, PathPoint[] left, PathPoint[] right)
    {
        GameObject go = B.Obj(name, level.switchers, position);
        B.View(go);
        PathSwitcher switcher = B.Add<PathSwitcher>(go);
        switcher.playerId = playerId;
        // reverse is set only for player 2, who walks from P3 back toward P0.
        switcher.reverse = playerId == 2;
        switcher.switcherHead = B.Obj("Head", go.transform, position).transform;
        // Way 0 is the left sign (x - 8) and way 1 the right sign (x + 8). The index matches
        // switcherPoints and each sign's StorageInt value.
        switcher.switcherPaths = new Transform[] { Way(go, 0, position + new Vector3(-8, 0, 0)), Way(go, 1, position + new Vector3(8, 0, 0)) };
        // Both ways have the same priority (1 each), and both bot weights are 0.
        switcher.switcherPathsPrior = new int[] { 1, 1 };
        switcher.switcherPathsBotK = new float[] { 0, 0 };
        switcher.switcherPoints = new PathSwitcherPoints[] { Way(left), Way(right) };
        return go.transform;
    }

    static Transform Way(GameObject switcher, int index, Vector3 position)
    {
        GameObject go = B.Obj("Way" + index, switcher.transform, position);
        B.Box(go, new Vector3(6, 2, 6));
        B.Add<StorageInt>(go).value = index;
        B.Message(go, switcher, "switchElement");
        return go.transform;
    }

    static PathSwitcherPoints Way(PathPoint[] points)
    {
        PathSwitcherPoints way = new PathSwitcherPoints();
        way.points = points;
        return way;
    }

    // a castle: its building (units bar, life, trebuchet), its village part (wood income, 5 workers) and a spawn point
    static BuildingMain Castle(Level level, int playerId, Vector3 position)
    {
        GameObject go = B.Obj("Castle" + playerId, null, position);
        go.layer = BuildingLayer;
        B.Box(go, new Vector3(20, 20, 10));
        B.View(go);
        BuildingMain building = B.Building(go, BuildingType.Castle);
        building.playerId = playerId;
        building.lifes = 1000;
        building.level = 1;
        building.activeGUI = playerId == 1;
        // Player 1 faces +z and player 2 faces -z. Player 2's spawn point is therefore at z 240 -
        // 10 = 230.
        float towards = playerId == 1 ? 1 : -1;
        building.spawnPoint = B.Obj("SpawnPoint", go.transform, position + new Vector3(0, 0, 10 * towards)).transform;
        building.startingPosition = building.spawnPoint;

        VillageMain village = B.Add<VillageMain>(go);
        village.title = "Castle";
        village.text = "Castle";
        village.type = VillageType.Castle;
        village.playerId = playerId;
        // The village part shares the building's MaterialChanger.
        village.materialChanger = building.materialChanger;
        village.workersPoint = true;
        village.workersMaxWood = 10;
        village.workersUnit = new StorageUnit(0, 0, UnitDataBranchType.Unit);
        village.unitPosition = B.Obj("UnitPosition", go.transform, position + new Vector3(-15, 0, 0)).transform;
        village.miningTime = 10;
        village.miningValue = B.Resources(10, 0);

        GameObject trebuchetObject = B.Obj("Trebuchet", go.transform, position + new Vector3(8, 10, 0));
        B.View(trebuchetObject);
        Trebuchet trebuchet = B.Add<Trebuchet>(trebuchetObject);
        trebuchet.playerId = playerId;
        trebuchet.animated = false;
        trebuchet.damage = 50;
        trebuchet.destroyRadius = 10;
        trebuchet.destroyTime = 0; // bullets end on their hit
        trebuchet.bulletPoint = B.Obj("BulletPoint", trebuchetObject.transform, position + new Vector3(8, 15, 0)).transform;
        building.trebuchet = trebuchet;
        return building;
    }

    // a neutral village on the left way: catch it (units inside platformSize for timeToCatch s) for wood income,
    // a worker, its tower places and an upgrade
    static VillageMain Village(Level level, string name, Vector3 position)
    {
        GameObject go = B.Obj(name, level.villages, position);
        go.layer = BuildingLayer;
        B.Box(go, new Vector3(10, 10, 10));
        B.View(go);
        MaterialChanger materialChanger = B.Add<MaterialChanger>(go);
        VillageMain village = B.Add<VillageMain>(go);
        village.title = "Village ##";
        village.text = "Village.text";
        village.type = VillageType.Village;
        village.materialChanger = materialChanger;
        village.timeToCatch = 5;
        village.platformSize = 20;
        village.miningTime = 10;
        village.miningValue = B.Resources(20, 0);
        village.canUpgrade = true;
        village.maxUpgrade = 3;
        village.workersPoint = true;
        village.workersCount = 1;
        village.workersMaxWood = 10;
        village.workersUnit = new StorageUnit(0, 0, UnitDataBranchType.Unit);
        village.unitPosition = B.Obj("UnitPosition", go.transform, position + new Vector3(10, 0, 0)).transform;
        village.unitPoint = true;
        village.unitsToBuild = new StorageUnit[] { new StorageUnit(0, 0, UnitDataBranchType.Unit) };
        B.Add<VillageEventTrigger>(B.Obj("EventTrigger", go.transform, position));
        return village;
    }

    // a tower place of a village (or castle): its "place" button opens the tower window
    static void Place(Level level, string name, Vector3 position, VillageMain village)
    {
        GameObject go = B.Obj(name, level.towers, position);
        B.View(go);
        B.Box(go, new Vector3(8, 2, 8));
        BuildingPlace place = B.Add<BuildingPlace>(go);
        place.villageMain = village;
        GameObject button = B.Obj("PlaceButton", go.transform, position + new Vector3(0, 5, 0));
        B.Box(button, new Vector3(8, 8, 1));
        B.Message(button, go, "showTurretWindow");
        place.placeButton = button.transform;
    }

    static void Tree(Level level, string name, Vector3 position, VillageMain village)
    {
        GameObject go = B.Obj(name, level.towers, position);
        go.layer = 16; // WorkerTree
        B.Box(go, new Vector3(3, 10, 3));
        B.View(go);
        B.Add<NetworkSolutionMultiplayerObject>(go);
        B.Add<UnitInstance>(go).isTree = true;
        WorkerTree tree = B.Add<WorkerTree>(go);
        tree.villageMain = village;
        tree.lifesMax = 100;
        tree.lifes = 100;
    }

    // the ground the trebuchet aims at: a touch sends its point to the player (PlayerMain.init sets the receiver)
    static void TrebuchetPlace()
    {
        // The aiming ground sits just below y 0.
        GameObject go = B.Obj("TrebuchetPlace", null, new Vector3(0, -1, 120));
        go.tag = "TrebuchetPlace";
        go.layer = 15; // TrebuchetPlace
        // Centred at z 120, 300 deep and 200 wide, it covers x -100..100 and z -30..270, so it
        // spans both castles at z 0 and z 240.
        B.Box(go, new Vector3(200, 1, 300));
        EventSendMessage message = B.Add<EventSendMessage>(go);
        message.functionName = "OnTrebuchetPlaceTouch";
        message.sendPoint = true;
    }

    // the player's interface (UI camera tagged UICamera)
    static GameObject Hud(Level level)
    {
        GameObject root = B.Obj("UI Root", null);
        B.Add<UIRoot>(root);
        GameObject cameraObject = B.Obj("Camera", root.transform);
        cameraObject.tag = "UICamera";
        // Layer 5 is given to the UI camera's object.
        cameraObject.layer = 5;
        B.Add<Camera>(cameraObject);
        return B.Obj("HUD", cameraObject.transform);
    }

    static PlayerMain Player(Level level, int playerId, bool bot, Color color, BuildingMain castle)
    {
        GameObject go = B.Obj("Player" + playerId, null);
        PlayerMain player = B.Add<PlayerMain>(go);
        player.playerId = playerId;
        player.bot = bot;
        player.color = color;
        player.reverse = playerId == 2;
        // These names must match the layer numbers below: "Unit" is 8 and "Units" is 9.
        player.playerUnitsLayerString = playerId == 1 ? "Unit" : "Units";
        player.playerBuildingsLayerString = "Building";
        // Player 1's unit mask is 1 << 8 = 256, and player 2's is 1 << 9 = 512.
        player.playerUnitLayer = 1 << (playerId == 1 ? PlayerLayer : Player2Layer);
        player.playerUnitsLayer = 1 << (playerId == 1 ? PlayerLayer : Player2Layer);
        player.playerBuildingsLayer = 1 << BuildingLayer;
        // Player 1's enemies are 512 | 2048 = 2560: player 2's units plus every building,
        // including his own castle's layer.
        player.enemiesLayers = (1 << (playerId == 1 ? Player2Layer : PlayerLayer)) | (1 << BuildingLayer);
        player.mainObject = castle.transform;
        // The link goes both ways: the castle knows its PlayerMain, and the player knows the
        // castle.
        castle.playerMain = player;
        if (!bot) PlayerInterface(level, player, castle);
        else player.topPanel = level.hud.transform.Find("TopPanel"); // his castle icon's panel
        return player;
    }

    // castle units bar, tower build / upgrade windows, village window, top bar, resources, trebuchet button
    static void PlayerInterface(Level level, PlayerMain player, BuildingMain castle)
    {
        Transform hud = level.hud.transform;
        GameObject go = player.gameObject;

        GameObject buildings = B.Obj("Buildings", hud);
        GameObject units = B.Obj("Units", buildings.transform);
        B.Add<UIGrid>(units);
        castle.playerPanel = units;
        player.unitsObject = units.transform;
        GameObject upgrades = B.Obj("UpgradesPanel", buildings.transform);
        B.Button("Upgrades", upgrades.transform, null, "resetBlink");
        player.upgradesPanel = upgrades.transform;
        castle.playerMagicPanel = B.Obj("Magic", buildings.transform);
        castle.specialMagicSprites = new UISprite[] {
            B.Filled("Magic0", castle.playerMagicPanel.transform), B.Filled("Magic1", castle.playerMagicPanel.transform), B.Filled("Magic2", castle.playerMagicPanel.transform) };

        player.panelTurrets = Window(hud, "PanelTurrets", player, castle, false);
        castle.playerTowersPanel = player.panelTurrets.gameObject;
        player.panelUpgradesTurrets = Window(hud, "PanelUpgradesTurrets", player, castle, true);
        castle.playerTowersUpgradesPanel = player.panelUpgradesTurrets.gameObject;
        MapPrefabs.SellButton(player.panelUpgradesTurrets);
        player.panelVillages = Window(hud, "PanelVillages", player, castle, true);
        MapPrefabs.VillageInfoButton(player.panelVillages);

        GameObject container = B.Obj("ResourcesPanelContainer", hud);
        player.resourcesPanelContainer = container.transform;
        player.resourcesPanel = B.Obj("ResourcesPanel", container.transform).transform;
        B.Add<WoodLabelMark>(B.Label("Wood", player.resourcesPanel).gameObject);
        player.resourcesPanelNuts = B.Obj("Nuts", container.transform);
        B.Label("Gold", player.resourcesPanelNuts.transform);

        GameObject top = B.Obj("TopPanel", hud);
        player.topPanel = top.transform;
        UISprite road = B.Sprite("Road", top.transform, "road");
        // The road sprite is 300 wide; both castle icons ride on it.
        road.transform.localScale = new Vector3(300, 10, 1);
        CastleIcon(top.transform, 1, road);
        CastleIcon(top.transform, 2, road);

        GameObject mana = B.Obj("Trebuchet", hud);
        player.manaObject = mana.transform;
        UIFilledSprite disabled = B.Filled("Disabled", mana.transform);
        B.Add<UIButtonMessage>(disabled.gameObject);
        B.Add<UIButtonMessage>(B.Sprite("Button", mana.transform, "trebuchet").gameObject);
    }

    static Transform Window(Transform hud, string name, PlayerMain player, BuildingMain castle, bool hasInfoButton)
    {
        GameObject go = B.Obj(name, hud);
        ItemsWindow window = B.Add<ItemsWindow>(go);
        window.colliderObject = B.Box(go, new Vector3(1, 1, 1));
        // The window's collider starts disabled.
        window.colliderObject.enabled = false;
        window.playerMain = player;
        window.buildingMain = castle;
        window.hasInfoButton = hasInfoButton;
        UIButtonMessage hide = B.Add<UIButtonMessage>(go);
        hide.functionName = "OnHide";
        return go.transform;
    }

    static void CastleIcon(Transform top, int playerId, UISprite road)
    {
        GameObject go = B.Obj("Castle" + playerId, top);
        LinkerCastleIcon icon = B.Add<LinkerCastleIcon>(go);
        icon.playerId = playerId;
        icon.road = road;
        icon.uiLabel = B.Label("Label", go.transform);
        icon.uiLabelTimer = B.Label("Timer", go.transform);
        icon.uiPoint = B.Sprite("Point", go.transform, "point");
        B.Sprite("Icon", go.transform, "castle" + playerId);
    }

    // the computer bot's brain and parts: on for player 2; on player 1 for "play as bot", its brain off until
    // Players switches it on
    static void Bot(GameObject player, bool on)
    {
        // All parts are added in both cases. Only the brain's enabled flag differs between player
        // 2 and a player 1 who may be switched to bot.
        B.Add<ComputerBotMain>(player).enabled = on;
        B.Add<ComputerBotEvents>(player);
        B.Add<ComputerBotArmy>(player);
        B.Add<ComputerBotFinance>(player);
        B.Add<ComputerBotSpecial>(player);
        B.Add<ComputerBotSwitcher>(player);
        ComputerBotTrebuchet trebuchet = B.Add<ComputerBotTrebuchet>(player);
        // current has four slots, one per entry of limits.
        trebuchet.current = new int[4];
        trebuchet.limits = new int[] { 0, 0, 3, 1 };
        MapBot.Instances(player);
    }

    // the camera rig: CameraMovement moves it along the camera path (main and zoom lines); the main camera
    // (tagged MainCamera) shakes inside it; the preview flies along its Spline points before the level starts
    static void CameraRig()
    {
        // The rig starts at (0, 60, -30). This is Spline2, the preview's end, and the main line's
        // near height and z.
        GameObject rig = B.Obj("CameraRig", null, new Vector3(0, 60, -30));
        CameraMovement movement = B.Add<CameraMovement>(rig);
        GameObject shake = B.Obj("Shake", rig.transform, rig.transform.position);
        movement.cameraShake = shake.transform;
        GameObject main = B.Obj("Main Camera", shake.transform, rig.transform.position);
        main.tag = "MainCamera";
        B.Add<Camera>(main);
        B.Add<GrayscaleSaturationEffect>(main);
        B.Add<CameraEffect>(main);
        movement.bottomCamera = B.Obj("BottomCamera", rig.transform, rig.transform.position);
        B.Add<Camera>(movement.bottomCamera);
        movement.topCamera = B.Obj("TopCamera", rig.transform, rig.transform.position);
        B.Add<Camera>(movement.topCamera);

        GameObject path = B.Obj("CameraPath", null);
        path.tag = "CameraPathContainer";
        PathCamera pathCamera = B.Add<PathCamera>(path);
        pathCamera.pathMain = Line(path.transform, "Main", 60, -30, 200);
        // The zoom line is lower (35 against 60) and spans z -10..220 instead of -30..200.
        pathCamera.pathZoom = Line(path.transform, "Zoom", 35, -10, 220);

        GameObject preview = B.Obj("PreviewCamera", null);
        PreviewCamera previewCamera = B.Add<PreviewCamera>(preview);
        previewCamera.points = new Transform[] {
            B.Obj("Spline0", preview.transform, new Vector3(0, 80, 260)).transform,
            B.Obj("Spline1", preview.transform, new Vector3(-60, 70, 120)).transform,
            B.Obj("Spline2", preview.transform, new Vector3(0, 60, -30)).transform };
    }

    // 0 and 1: the near line (player 1's side, left to right), 2 and 3: the far line (right to left)
    static Transform[] Line(Transform parent, string name, float height, float near, float far)
    {
        // The order is near left, near right, far right, far left. For "Main", that is x ±40 at z
        // -30, then z 200.
        return new Transform[] {
            B.Obj(name + "0", parent, new Vector3(-40, height, near)).transform,
            B.Obj(name + "1", parent, new Vector3(40, height, near)).transform,
            B.Obj(name + "2", parent, new Vector3(40, height, far)).transform,
            B.Obj(name + "3", parent, new Vector3(-40, height, far)).transform };
    }

    // the last map: a stone blocks the neutral way of a camp (from N0 to the right way) until LastMapTrigger.Do
    // (Players.afterLastMapVideo) removes it, links N0 to R2 and sends the camp's boss out for player 2
    static void LastMap(Level level)
    {
        PathPoint n0 = Point(level, "N0", new Vector3(60, 0, 120));
        n0.neutral = true;
        // N0 starts unlinked; only LastMapTrigger links it to R2.
        n0.nextPoint = new Transform[0];
        n0.prevPoint = new Transform[0];

        GameObject go = B.Obj("LastMapTrigger", null);
        LastMapTrigger trigger = B.Add<LastMapTrigger>(go);
        trigger.metaballStone = B.Obj("MetaballStone", go.transform, new Vector3(45, 0, 120));
        LastMapTrigger.PathPointLink link = new LastMapTrigger.PathPointLink();
        link.from = n0;
        // R2 is found by name, so this must run after Road has built it.
        link.to = level.pathPoints.Find(p => p.name == "R2");
        trigger.linkPathPoints = new LastMapTrigger.PathPointLink[] { link };
        trigger.trigger = B.Add<NeutralBotTrigger>(B.Obj("NeutralBotTrigger", go.transform));
        // The camp stands on N0 and sends its unit out for player 2.
        NeutralBot camp = B.Add<NeutralBot>(B.Obj("NeutralCamp", go.transform, n0.transform.position));
        camp.playerId = 2;
        camp.units = new StorageUnit[] { new StorageUnit(16, 0, UnitDataBranchType.Unit) };   // its boss
        trigger.trigger.bots = new NeutralBot[] { camp };
    }
}
