// The prefabs a level loads through Resources.Load, each with the scripts and inspector links the game uses:
// the castle bar button (Interface/Prefabs/PanelButton), tower and village window buttons, units and their die
// prefabs, towers, bullets and the trebuchet's mark, path / village / selector widgets and the special magic
// effects. Their art is left out; paths of units, towers and magic come from the unit configuration
// (Config/UnitsList).
using System.Text.RegularExpressions;
using UnityEngine;
using B = MapBuild;

public static class MapPrefabs
{
    public static void Register()
    {
        Engine.RegisterPrefab("Interface/Prefabs/PanelButton", PanelButton);
        // Both window buttons come from one builder and differ only in the message their click
        // sends.
        Engine.RegisterPrefab("Interface/Prefabs/PanelButtonTower", () => GateButton("PanelButtonTower", "OnDo"));
        Engine.RegisterPrefab("Interface/Prefabs/PanelButtonVillage", () => GateButton("PanelButtonVillage", "OnBuildUnit"));
        Engine.RegisterPrefab("Prefabs/Buildings/Main/BuildingSelector", BuildingSelector);
        Engine.RegisterPrefab("Prefabs/Buildings/Main/BuildingEffect", () => { GameObject go = new GameObject("BuildingEffect"); B.Add<BuildingEffect>(go); return go; });
        Engine.RegisterPrefab("Prefabs/Buildings/Turrets/TurretIcon", TurretIcon);
        Engine.RegisterPrefab("Prefabs/Path/VillageIcon", VillageIcon);
        Engine.RegisterPrefab("Prefabs/Effect/VillagePoint", VillagePoint);
        Engine.RegisterPrefab("Prefabs/Path/SwitcherSpriteValue", () => Filled("SwitcherSpriteValue"));
        Engine.RegisterPrefab("Prefabs/Path/SwitcherSpriteValueChecked", () => Filled("SwitcherSpriteValueChecked"));
        Engine.RegisterPrefab("Prefabs/Units/Main/IceBlock", () => new GameObject("IceBlock"));
        foreach (string aura in new[] { "Speed", "Damage", "Shield" })
        {
            string name = "Aura" + aura;
            Engine.RegisterPrefab("Prefabs/Units/Auras/" + name, () => { GameObject go = new GameObject(name); B.Add<UnitAura>(go); return go; });
        }
        for (int i = 1; i <= 3; i++)
        {
            string name = "TrebuchetBullet" + i;
            Engine.RegisterPrefab("Prefabs/Bullets/" + name, () => Bullet(name, 10));
        }
        Engine.RegisterPrefab("Prefabs/Bullets/TrebuchetAim", () => new GameObject("TrebuchetAim"));
        Engine.RegisterPrefab("Prefabs/Bullets/TrebuchetEffect", TrebuchetEffect);
        for (int i = 0; i < 3; i++)
        {
            // Copy the loop variable first. A for loop has one shared i, so without the copy every
            // lambda would read its final value, 3, and ask for an Effect3 type.
            int index = i;
            Engine.RegisterPrefab("Prefabs/SpecialEffects/Effect" + i, () => SpecialEffect(index));
        }

        // "[units/0/1]" ... "unitData.prefabBranchIndex = 0", "unitData.prefabUnitIndex = 1"
        TextAsset config = UnityEngine.Resources.Load("Config/UnitsList") as TextAsset;
        // Both assignments must follow each other with only whitespace between them. The kind
        // comes from the first one; the second prefix is not checked. If the asset is missing,
        // config is null and reading .text throws after the fixed prefabs above are already
        // registered.
        foreach (Match m in Regex.Matches(config.text, @"(unit|tower|magic)Data\.prefabBranchIndex = (\d+)\s+\w+Data\.prefabUnitIndex = (\d+)"))
        {
            string kind = m.Groups[1].Value;
            // branch and index are declared inside the loop body, so each lambda below keeps the
            // values of its own match.
            int branch = int.Parse(m.Groups[2].Value);
            int index = int.Parse(m.Groups[3].Value);
            if (kind == "unit")
            {
                // Branch 16 always builds the boss, whatever the index, and branch 1 builds
                // archers. "units/16/0" gives the boss; "units/1/2" gives an archer at
                // Branch1/Unit2.
                Engine.RegisterPrefab("Prefabs/Units/Branch" + branch + "/Unit" + index, () => branch == 16 ? Boss() : Unit("Unit", branch == 1));
                // The die path joins with dots, not slashes: branch 2, index 3 gives
                // "DieBranch.2.3".
                Engine.RegisterPrefab("Prefabs/Units/UnitsDie/DieBranch." + branch + "." + index, () => new GameObject("Die"));
            }
            if (kind == "tower")
                Engine.RegisterPrefab("Prefabs/Buildings/Turrets/Branch" + branch + "/Turret" + index, Tower);
            if (kind == "magic")
                Engine.RegisterPrefab("Prefabs/Magic/Branch" + branch + "/Magic" + index, () => new GameObject("Magic"));
        }
    }

    // a bar part: Button (icon, cost label, progress fill; StorageBranch + StorageInt; click sends functionName
    // to target) and Disabled, in a container
    static ButtonLinks Links(Transform parent, string name, GameObject target, string functionName)
    {
        ButtonLinks links = new ButtonLinks();
        links.container = B.Obj(name, parent).transform;
        UIButtonMessage button = B.Button("Button", links.container, target, functionName);
        B.Add<StorageBranch>(button.gameObject);
        B.Add<StorageInt>(button.gameObject);
        B.Label("Cost", button.transform);
        B.Filled("Progress", button.transform);
        links.button = button.transform;
        links.disabled = B.Sprite("Disabled", links.container, "disabled").transform;
        return links;
    }

    // the castle bar button of one unit type: build it, unlock it (Open), upgrade it (Upgrade0..2), downgrade it
    static GameObject PanelButton()
    {
        GameObject go = new GameObject("PanelButton");
        B.Add<UIPanel>(go);
        UnitButton unitButton = B.Add<UnitButton>(go);
        unitButton.maxOut = B.Obj("MaxOut", go.transform).transform;
        ButtonLinks normal = Links(go.transform, "Normal", go, "addUnitList");
        // Open is a child of the root, not of Normal's container. Its button sends openUnit to the
        // same root.
        normal.openCost = B.Obj("Open", go.transform).transform;
        B.Button("Button", normal.openCost, go, "openUnit");
        B.Sprite("Disabled", normal.openCost, "disabled");
        B.Label("Cost", normal.openCost);
        unitButton.normal = new ButtonLinks[] { normal };
        // The length 3 must match the loop below and the Upgrade0..2 names.
        unitButton.upgrades = new ButtonLinks[3];
        for (int i = 0; i < 3; i++)
        {
            unitButton.upgrades[i] = Links(go.transform, "Upgrade" + i, go, "upgradeUnit");
            (unitButton.upgrades[i].button.GetComponent(typeof(StorageInt)) as StorageInt).value = i + 1;
            unitButton.upgrades[i].container.gameObject.SetActive(false);   // shown by the Upgrades panel (UnitButton.showUpgrades)
        }
        unitButton.downgrade = new ButtonLinks[] { Links(go.transform, "Downgrade", go, "downgradeUnit") };
        return go;
    }

    // a button of a radial window (tower to build or upgrade, unit to buy at a village)
    static GameObject GateButton(string name, string functionName)
    {
        GameObject go = new GameObject(name);
        B.Add<UIPanel>(go);
        ItemWindow item = B.Add<ItemWindow>(go);
        GateButton gate = B.Add<GateButton>(go);
        gate.buttons = new ButtonLinks[] { Links(go.transform, "Item", go, functionName) };
        gate.title = B.Label("Title", go.transform);
        gate.description = B.Label("Description", go.transform);
        gate.buildLock = B.Obj("Lock", go.transform);
        item.uiLight = B.Sprite("Light", go.transform, "light");
        item.uiLightSource = B.Sprite("LightSource", go.transform, "towersBackGreen");
        return go;
    }

    // the tower upgrade window's sell button (index -1)
    public static void SellButton(Transform panelUpgradesTurrets)
    {
        GameObject go = B.Obj("Sell", panelUpgradesTurrets);
        // The sell button sets -1 on both ItemWindow and GateButton so the two agree. Unlike
        // GateButton, it has no UIPanel, title or description.
        B.Add<ItemWindow>(go).index = -1;
        GateButton gate = B.Add<GateButton>(go);
        gate.index = -1;
        gate.buttons = new ButtonLinks[] { Links(go.transform, "Item", go, "OnDoSell") };
    }

    // the village window's info button (index -1): village title, text, upgrade button
    public static void VillageInfoButton(Transform panelVillages)
    {
        GameObject go = B.Obj("Info", panelVillages);
        ItemWindow item = B.Add<ItemWindow>(go);
        item.index = -1;
        GateButton gate = B.Add<GateButton>(go);
        gate.index = -1;
        gate.buttons = new ButtonLinks[] { Links(go.transform, "Item", go, "ShowFullInfo") };
        LinkerVillageInfo info = B.Add<LinkerVillageInfo>(go);
        info.title = B.Label("Title", go.transform);
        info.description = B.Label("Description", go.transform);
        info.icon = B.Sprite("Icon", go.transform, "village");
        info.upgradeContainer = B.Obj("Upgrade", go.transform);
        info.upgradeButtonLabel = B.Label("ButtonLabel", info.upgradeContainer.transform);
        info.upgradeButtonLabelContent = B.Add<UIRelativeContent>(info.upgradeButtonLabel.gameObject);
        info.upgradeLabel = B.Label("Label", info.upgradeContainer.transform);
        info.buttonEnabled = B.Button("UpgradeButton", info.upgradeContainer.transform, go, "onEvent").gameObject;
        info.buttonDisabled = B.Sprite("UpgradeDisabled", info.upgradeContainer.transform, "disabled").gameObject;
    }

    static GameObject BuildingSelector()
    {
        GameObject go = new GameObject("BuildingSelector");
        BuildingSelector selector = B.Add<BuildingSelector>(go);
        selector.selector = B.Obj("Selector", go.transform);
        selector.panel = B.Add<UIPanel>(selector.selector);
        return go;
    }

    // the icon over a tower: lives, level, owner colour; a click opens the tower's upgrade window
    static GameObject TurretIcon()
    {
        GameObject go = new GameObject("TurretIcon");
        B.Add<UIPanel>(go);
        LinkerTurretIcon icon = B.Add<LinkerTurretIcon>(go);
        icon.icon = B.Sprite("Icon", go.transform, "tower");
        icon.lvlLabel = B.Add<TextMesh>(B.Obj("Level", go.transform));
        icon.lifes = B.Filled("Lifes", go.transform);
        icon.playersIcons = new UISprite[] { B.Sprite("Player1", go.transform, "player1"), B.Sprite("Player2", go.transform, "player2") };
        GameObject click = B.Obj("Click", go.transform);
        // The click box is 10 by 10 by 1, the same size for tower and village icons.
        B.Box(click, new Vector3(10, 10, 1));
        icon.eventSendMessage = B.Add<EventSendMessage>(click);
        icon.eventSendMessage.functionName = "showTurretWindow"; // to its tower, which asks its owner
        // Big is 1.5 times the normal scale of 1.
        icon.scaleFactorBig = 1.5f;
        icon.scaleFactorNormal = 1;
        return go;
    }

    // the icon over a village: catch progress of both players, mining fill and "+wood", level; a click opens
    // the village window
    static GameObject VillageIcon()
    {
        GameObject go = new GameObject("VillageIcon");
        B.Add<UIPanel>(go);
        LinkerVillageIcon icon = B.Add<LinkerVillageIcon>(go);
        icon.scaleFactorBig = 1.5f;
        icon.scaleFactorNormal = 1;
        icon.miningSprite = B.Filled("Mining", go.transform);
        icon.miningIcon = B.Obj("MiningIcon", go.transform).transform;
        icon.miningIconIcon = B.Sprite("Icon", icon.miningIcon, "wood");
        icon.icon = B.Sprite("Icon", go.transform, "village");
        icon.costLabel = B.Add<TextMesh>(B.Obj("Cost", go.transform));
        icon.lvlLabel = B.Add<TextMesh>(B.Obj("Level", go.transform));
        icon.lvlBack = B.Obj("LevelBack", go.transform);
        icon.progressSpritePlayer = new UISprite[] { B.Filled("Progress1", go.transform), B.Filled("Progress2", go.transform) };
        icon.values = new float[2];
        icon.players = new bool[5];
        GameObject click = B.Obj("Click", go.transform);
        B.Box(click, new Vector3(10, 10, 1));
        icon.eventSendMessage = B.Add<EventSendMessage>(click);
        icon.eventSendMessage.functionName = "showVillageWindow";
        return go;
    }

    static GameObject VillagePoint()
    {
        GameObject go = new GameObject("VillagePoint");
        LinkerVillageCatch point = B.Add<LinkerVillageCatch>(go);
        // Each slot of the array the component starts with gets its own colours object, so no two
        // players share one.
        for (int i = 0; i < point.players.Length; i++)
            point.players[i] = new LinkerVillageCatchColors();
        return go;
    }

    static GameObject Filled(string name)
    {
        GameObject go = new GameObject(name);
        B.Add<UIFilledSprite>(go);
        return go;
    }

    static GameObject Bullet(string name, float destroyRadius)
    {
        GameObject go = new GameObject(name);
        Bullet bullet = B.Add<Bullet>(go);
        bullet.destroyRadius = destroyRadius;
        // The curve is 0 at the start, 0.3 at the half and 0 again at the end.
        bullet.curve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 0.3f), new Keyframe(1, 0));
        bullet.@object = B.Obj("Object", go.transform).transform;
        return go;
    }

    // a unit: UnitMain + UnitMover (walks with a NavMeshAgent from path point to path point) + UnitInstance,
    // its network view, collider and lives bar; archers (branch 1) keep their range. Its model (mainObject) plays the clips
    // UnitMover asks for (idle, walk, attack); the attack clip's events "reload" and "hit" reach the unit through
    // UnitAnimationEvent, so units fight and workers chop on the "hit" event (fireAccordingAnimation, its default)
    static GameObject Unit(string name, bool archer)
    {
        GameObject go = new GameObject(name);
        B.Box(go, new Vector3(2, 4, 2));
        B.Add<NetworkSolutionView>(go);
        MaterialChanger materialChanger = B.Add<MaterialChanger>(go);
        UnitMain unit = B.Add<UnitMain>(go);
        UnitMover mover = B.Add<UnitMover>(go);
        // UnitInstance takes its player id from this UnitMain, so it must point at the unit added
        // just above.
        B.Add<UnitInstance>(go).getPlayerIdUnitMain = unit;
        unit.type = UnitMain.Type.Unit;
        unit.canAttack = true;
        unit.unitMover = mover;
        unit.materialChanger = materialChanger;
        unit.isArcher = archer;
        mover.main = unit;
        GameObject model = B.Obj("Model", go.transform);
        Animation animation = B.Add<Animation>(model);
        // idle becomes the default clip. walk and attack are only added.
        animation.clip = Clip(animation, "idle", 1f);
        Clip(animation, "walk", 1f);
        AnimationClip attack = Clip(animation, "attack", 1f); // made for attack speed 1: one swing a second
        attack.AddEvent(new AnimationEvent { time = 0.2f, functionName = "reload" });
        attack.AddEvent(new AnimationEvent { time = 0.5f, functionName = "hit" });
        // Unity delivers animation events to components on the GameObject that holds the
        // Animation. UnitAnimationEvent must sit on the model, not on the unit root.
        B.Add<UnitAnimationEvent>(model).unitMover = mover;
        unit.mainObject = new Transform[] { model.transform };
        MapFog.Unit(go, model);
        GameObject bar = B.Obj("Bar", go.transform);
        unit.bar = B.Add<UnitBar>(bar);
        unit.bar.go = bar;
        unit.bar.barScale = B.Add<tk2dSprite>(B.Obj("Scale", bar.transform));
        materialChanger.animations = new Animation[] { animation };
        // These names must match the clip names added above. Renaming a clip without changing them
        // leaves UnitMover asking for a clip the model lacks.
        mover.props.idleAnimations = new string[] { "idle" };
        mover.props.movingAnimations = new string[] { "walk" };
        mover.props.attackAnimations = new string[] { "attack" };
        mover.props.attackAnimationsSpeed = 1;
        // The mask keeps both players' layers.
        mover.unitLayerMask = (1 << MapLevel.PlayerLayer) | (1 << MapLevel.Player2Layer); // the units' layers, as the prefab holds them before lastInit (a new unit's auras take them; they keep to their owner's units)
        mover.movementType = UnitMover.UnitMoverMovementType.NavMeshAgent;
        mover.pathfindingType = UnitMover.PathfindingType.Native;
        return go;
    }

    // the last map's boss (units/16/0): a unit rolling closed (slow, crushing the player's units in its way) and
    // opening (fast, fighting) in turns (UnitMetaball); its end completes the game
    static GameObject Boss()
    {
        // The boss is a plain non-archer unit with UnitMetaball added on top.
        GameObject go = Unit("Boss", false);
        UnitMetaball metaball = B.Add<UnitMetaball>(go);
        // Unit always adds a UnitMain, so this cast is not null.
        metaball.unitMain = go.GetComponent(typeof(UnitMain)) as UnitMain;
        metaball.unitMover = metaball.unitMain.unitMover;
        // The boss model has one idle and one walk clip, so the open and close transitions share
        // idle, and both rolling states share walk.
        metaball.openAnimation = metaball.closeAnimation = "idle";
        metaball.openedAnimation = metaball.closedAnimation = "walk";
        metaball.attackAnimations = new string[] { "attack" };
        metaball.openedAnimationSpeed = metaball.closedAnimationSpeed = 1;
        // Opened moves at 4 and closed at 2, twice as fast, as the comment above describes.
        metaball.openedMovingSpeed = 4;
        metaball.closedMovingSpeed = 2;
        // Only PlayerLayer is crushed, while the unit mask above covers both players' layers.
        metaball.killLayer = 1 << MapLevel.PlayerLayer;
        metaball.killInRadiusOnClosed = 3;
        return go;
    }

    public static AnimationClip Clip(Animation animation, string name, float length)
    {
        AnimationClip clip = new AnimationClip();
        clip.name = name;
        // Holding m_Enabled at 1 changes nothing visible, but the curve gives the clip its length.
        // Events added later, such as attack's at 0.2 and 0.5, must fall within that length.
        clip.SetCurve("", typeof(Animation), "m_Enabled", new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(length, 1f)));
        animation.AddClip(clip, name);
        return clip;
    }

    // a tower: rises on its place (TurretBuilding), a building of its owner (BuildingMain, type Turret) with a
    // gun (UnitMain of type Tower, hits on its timer); a click on it opens its upgrade window
    static GameObject Tower()
    {
        GameObject go = new GameObject("Turret");
        B.Box(go, new Vector3(8, 15, 8));
        B.Add<NetworkSolutionView>(go);
        B.Add<EventSendMessage>(go).functionName = "showTurretUpgradeWindow";
        B.Building(go, BuildingType.Turret);
        B.Add<TurretBuilding>(go);

        // The gun is a separate child with its own network view and UnitMain. The root carries the
        // building side.
        GameObject gunObject = B.Obj("Gun", go.transform);
        B.Add<NetworkSolutionView>(gunObject);
        UnitMain gun = B.Add<UnitMain>(gunObject);
        UnitMover mover = B.Add<UnitMover>(gunObject);
        gun.type = UnitMain.Type.Tower;
        gun.canAttack = true;
        // isArcher keeps the gun's range, like the archers of branch 1.
        gun.isArcher = true;
        gun.fireAccordingAnimation = false; // a gun fires on its timer: UnitMain.hit raises OnGateFire and opens the gate only there, and UnitMover plays no clip for a gun (no movement, currentSpeed 0)
        gun.fireSpeed = 1;
        gun.unitMover = mover;
        mover.main = gun;
        // With no movement, a gun never walks. Its mover only hosts the gun.
        mover.movementType = UnitMover.UnitMoverMovementType.None;
        mover.pathfindingType = UnitMover.PathfindingType.Native;
        MapFog.Tower(gunObject);
        return go;
    }

    // special magic 0: destroy enemy units in a radius, 1: give resources, 2: raise units
    static GameObject SpecialEffect(int index)
    {
        GameObject go = new GameObject("Effect" + index);
        SpecialEffect effect = B.Add<SpecialEffect>(go);
        // global:: is needed because, inside this class, SpecialEffect in an expression means the
        // method of that name, not the type. Index 0 gives Destroy, 1 gives Mining, and any other
        // index (here 2) gives Create.
        effect.type = index == 0 ? global::SpecialEffect.Type.Destroy : index == 1 ? global::SpecialEffect.Type.Mining : global::SpecialEffect.Type.Create;
        effect.radius = 20;
        effect.playTime = 1;
        effect.destroyTime = 10;
        effect.resources = B.Resources(100, 0);
        effect.createUnitsCount = 3;
        effect.createUnit = new StorageUnit(0, 0, UnitDataBranchType.Unit);
        // Only the Create effect needs a puff object, so the other two types leave
        // particleInstance unset.
        if (effect.type == global::SpecialEffect.Type.Create)
        {
            // it raises units near the road, each with a puff of its particleInstance (SpecialEffect.generateUnit)
            effect.particleInstance = B.Obj("Puff", go.transform);
            B.Add<ParticleSystem>(effect.particleInstance);
        }
        return go;
    }

    // the mark a trebuchet stone leaves where it lands: Trebuchet.hit resets its tweens, Trebuchet.OnHit plays its
    // sound (SFXEvent, manual), tweens and particles
    static GameObject TrebuchetEffect()
    {
        GameObject go = new GameObject("TrebuchetEffect");
        // ManualEvent keeps the sound silent until Trebuchet.OnHit raises it.
        B.Add<SFXEvent>(go).onEvent = SFXEventBehaviour.Events.ManualEvent;
        B.Add<ParticleSystem>(go);
        TweenScale tween = B.Add<TweenScale>(go);
        // Kept off so the mark does not grow on spawn. When played, it scales from zero to full
        // size.
        tween.enabled = false;
        tween.from = Vector3.zero;
        tween.to = Vector3.one;
        return go;
    }
}
