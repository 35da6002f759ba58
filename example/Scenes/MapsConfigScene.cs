// The maps holder of the "config" scene (MapsConfig, kept across scenes) with one MapItemConfig per level: its
// start conditions (players' and bot's wood per difficulty, castle unit limits, level timer, bot army), the win's
// gold and gems, the last level marked lastMap. Every level has the same plain data; the map scenes (MapScenes)
// read it through Maps.
using UnityEngine;

public static class MapsConfigScene
{
    // the game's levels (MainLoader keeps the progress of Level1..Level35)
    public const int LevelsCount = 35;

    public static GameObject Build()
    {
        GameObject root = new GameObject("MapsConfig");
        MapBuild.Add<MapsConfig>(root);
        for (int level = 1; level <= LevelsCount; level++)
        {
            MapItemConfig config = MapBuild.Add<MapItemConfig>(MapBuild.Obj("Map" + level, root.transform));
            config.title = "Map" + level + ".title";
            config.text = "Map" + level + ".text";
            config.info = Item(level);
        }
        return root;
    }

    static MapItem Item(int level)
    {
        MapItem item = new MapItem();
        item.levelId = level;
        item.lastMap = level == LevelsCount;
        item.music = new string[0];

        item.resources = Empty();   // a won level's reward: gold, and gems (the player's experience)
        item.resources.easy = Reward(30, 50);
        item.resources.normal = Reward(40, 60);
        item.resources.hard = Reward(50, 70);
        item.resources.nightMare = Reward(60, 80);

        item.maxUnitsCastle1 = Units(15, 12, 10, 8);
        item.maxUnitsCastle2 = Units(10, 10, 10, 10);
        item.timer = new MapTimer();

        item.playerEasy = MapBuild.Resources(400, 0);
        item.playerNormal = MapBuild.Resources(300, 0);
        item.playerHard = MapBuild.Resources(250, 0);
        item.playerNightMare = MapBuild.Resources(200, 0);

        item.bot = Bot(200, 300, 400, 500);
        item.botPlayer = Bot(400, 300, 250, 200);
        item.skirmish = Start(500);

        item.botSkills = new MapItemBotSkills();
        item.botSkills.easy = new MapItemBotSkill[0];
        item.botSkills.normal = new MapItemBotSkill[0];
        item.botSkills.hard = new MapItemBotSkill[0];
        item.botSkills.nightMare = new MapItemBotSkill[0];
        return item;
    }

    static MapResources Empty()
    {
        return (MapResources)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(typeof(MapResources));
    }

    static PlayerResources Reward(int gold, int gems)
    {
        PlayerResources reward = MapBuild.Resources(0, gold);
        reward.defaultGems = gems;
        return reward;
    }

    static MapCastleUnits Units(int easy, int normal, int hard, int nightMare)
    {
        MapCastleUnits units = new MapCastleUnits();
        units.easy = easy;
        units.normal = normal;
        units.hard = hard;
        units.nightMare = nightMare;
        return units;
    }

    static ComputerBotPrefs Bot(int easy, int normal, int hard, int nightMare)
    {
        ComputerBotPrefs bot = new ComputerBotPrefs();
        bot.easy = Start(easy);
        bot.normal = Start(normal);
        bot.hard = Start(hard);
        bot.nightMare = Start(nightMare);
        return bot;
    }

    // a bot that may build every unit of the game
    static ComputerBotStart Start(int wood)
    {
        ComputerBotStart start = (ComputerBotStart)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(typeof(ComputerBotStart));
        start.resources = MapBuild.Resources(wood, 0);
        start.armyDefaultCanBuild = true;
        start.army = new StorageUnit[0];
        return start;
    }
}
