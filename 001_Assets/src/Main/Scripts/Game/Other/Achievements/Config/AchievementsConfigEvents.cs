/*
 * Turns gameplay events into achievement awards. Each static On... handler receives one event and,
 * for every candidate achievement id, calls Achievements.check with Achievements.playerId; when
 * that returns true, it calls Achievements.make with the same id. Most handlers do no counting of
 * their own, so any threshold suggested by an id's number is left to check and make. A few
 * per-level counters are stored through PlayerPrefsExt under the prefix
 * "Achievements.localEventsKeys.": OnLevelStart zeroes them, the build, gate and trebuchet
 * handlers raise them, and OnLevelWin, OnUpdate and OnUnitUpgrade read them. OnLevelStart
 * therefore has to run before a level's other events, or the zero tests see counts left over from
 * earlier levels.
 */
using System;
using UnityEngine;
using Boo.Lang;
using UnityScript.Lang;

/// <summary>
/// Marked serializable but declares no instance fields: every member is static, and the only state
/// it touches lives in PlayerPrefsExt and in the static fields of Achievements.
/// </summary>
[Serializable]
public class AchievementsConfigEvents : object
{
    /// <summary>
    /// The empty constructor sets nothing, so an instance carries no data; callers use the static
    /// methods directly.
    /// </summary>
    public AchievementsConfigEvents() : base()
    {
    }

    /// <summary>
    /// Reads the counter stored under "Achievements.localEventsKeys." plus key, with 0 as the
    /// fallback, so a key that was never written reads as 0. For example, getCounter("GateBuild")
    /// reads the entry "Achievements.localEventsKeys.GateBuild".
    /// </summary>
    public static int getCounter(string key)
    {
        return PlayerPrefsExt.GetInt("Achievements.localEventsKeys." + key, 0);
    }

    /// <summary>
    /// Read-modify-write increment of the same entry: a counter at 2 becomes 3, and a never-written
    /// key becomes 1 because the read falls back to 0. The prefix must match getCounter and
    /// setCounter exactly, or the three methods would touch different entries.
    /// </summary>
    public static void addCounter(string key)
    {
        PlayerPrefsExt.SetInt("Achievements.localEventsKeys." + key, PlayerPrefsExt.GetInt("Achievements.localEventsKeys." + key, 0) + 1);
    }

    /// <summary>
    /// Overwrites the counter with value; OnLevelStart calls it with 0 to clear each per-level
    /// counter.
    /// </summary>
    public static void setCounter(string key, int value)
    {
        PlayerPrefsExt.SetInt("Achievements.localEventsKeys." + key, value);
    }

    /// <summary>
    /// Called on a defeat. The three ids are offered in rising order of the number in their names,
    /// and that number is never compared here.
    /// </summary>
    public static void OnLevelDefeat()
    {
        if (Achievements.check(Achievements.playerId, "Lose5times"))
            Achievements.make(Achievements.playerId, "Lose5times");
        if (Achievements.check(Achievements.playerId, "Lose10times"))
            Achievements.make(Achievements.playerId, "Lose10times");
        if (Achievements.check(Achievements.playerId, "Lose25times"))
            Achievements.make(Achievements.playerId, "Lose25times");
    }

    /// <summary>
    /// Offers the win-time achievements. It first forces Achievements.playerId to 1, so every
    /// check, make and Players.getMain call below uses player 1 whatever the field held before. The
    /// assignment is left in place after the method returns, so later handlers also use 1.
    /// </summary>
    public static void OnLevelWin()
    {
        if (Achievements.playerId != 1)
            Achievements.playerId = 1;
        // The DoNotBuild and DoNotUse ids depend on counters cleared by OnLevelStart and raised by
        // OnUnitBuild, OnGateBuild and OnTrebuchetFire. A counter still at 0 means that event
        // never arrived this level. With BuildMelee at 0 and BuildArcher at 4, for example,
        // DoNotBuildMelee is offered but DoNotBuildArchers is not.
        if (getCounter("BuildMelee") == 0 && Achievements.check(Achievements.playerId, "DoNotBuildMelee"))
            Achievements.make(Achievements.playerId, "DoNotBuildMelee");
        if (getCounter("BuildArcher") == 0 && Achievements.check(Achievements.playerId, "DoNotBuildArchers"))
            Achievements.make(Achievements.playerId, "DoNotBuildArchers");
        if (getCounter("BuildSpecial") == 0 && Achievements.check(Achievements.playerId, "DoNotBuildSpecial"))
            Achievements.make(Achievements.playerId, "DoNotBuildSpecial");
        if (getCounter("BuildMagician") == 0 && Achievements.check(Achievements.playerId, "DoNotBuildMagician"))
            Achievements.make(Achievements.playerId, "DoNotBuildMagician");
        if (getCounter("BuildHunters") == 0 && Achievements.check(Achievements.playerId, "DoNotBuildHunters"))
            Achievements.make(Achievements.playerId, "DoNotBuildHunters");
        if (getCounter("BuildSiege") == 0 && Achievements.check(Achievements.playerId, "DoNotBuildSiege"))
            Achievements.make(Achievements.playerId, "DoNotBuildSiege");
        // GateBuild is raised only by OnGateBuild and TrebuchetShoot only by OnTrebuchetFire, so
        // each of these two tests reflects a single handler.
        if (getCounter("GateBuild") == 0 && Achievements.check(Achievements.playerId, "DoNotBuildGates"))
            Achievements.make(Achievements.playerId, "DoNotBuildGates");
        if (getCounter("TrebuchetShoot") == 0 && Achievements.check(Achievements.playerId, "DoNotUseTrebuchet"))
            Achievements.make(Achievements.playerId, "DoNotUseTrebuchet");
        // These compare currentLevelId for equality, so only a win on level 3, 5 or 10 itself
        // offers the matching id; a win on level 4 offers none of the three.
        if (Achievements.currentLevelId == 3 && Achievements.check(Achievements.playerId, "WinFirst3Levels"))
            Achievements.make(Achievements.playerId, "WinFirst3Levels");
        if (Achievements.currentLevelId == 5 && Achievements.check(Achievements.playerId, "WinFirst5Levels"))
            Achievements.make(Achievements.playerId, "WinFirst5Levels");
        if (Achievements.currentLevelId == 10 && Achievements.check(Achievements.playerId, "WinFirst10Levels"))
            Achievements.make(Achievements.playerId, "WinFirst10Levels");
        // Wood thresholds are cumulative: with 800 wood the 500 and 700 tests pass and the 1000
        // test does not. Players.getMain is called again for each test.
        if (Players.getMain(Achievements.playerId).resources.wood >= 500 && Achievements.check(Achievements.playerId, "Win500wood"))
            Achievements.make(Achievements.playerId, "Win500wood");
        if (Players.getMain(Achievements.playerId).resources.wood >= 700 && Achievements.check(Achievements.playerId, "Win700wood"))
            Achievements.make(Achievements.playerId, "Win700wood");
        if (Players.getMain(Achievements.playerId).resources.wood >= 1000 && Achievements.check(Achievements.playerId, "Win1000wood"))
            Achievements.make(Achievements.playerId, "Win1000wood");
        // WinForSeconds has no local condition, so every win offers it to check.
        if (Achievements.check(Achievements.playerId, "WinForSeconds"))
            Achievements.make(Achievements.playerId, "WinForSeconds");
    }

    /// <summary>
    /// Zeroes all ten per-level counters. UnitUpgrade and UnitBuild are included because
    /// OnUnitUpgrade and OnUpdate read them, even though no win test does. A key left out of this
    /// list would carry its count from one level into the next.
    /// </summary>
    public static void OnLevelStart()
    {
        setCounter("BuildMelee", 0);
        setCounter("BuildArcher", 0);
        setCounter("BuildSpecial", 0);
        setCounter("BuildMagician", 0);
        setCounter("BuildHunters", 0);
        setCounter("BuildSiege", 0);
        setCounter("UnitUpgrade", 0);
        setCounter("UnitBuild", 0);
        setCounter("GateBuild", 0);
        setCounter("TrebuchetShoot", 0);
    }

    /// <summary>
    /// Every critical hit offers all six ids with no local condition, so whether any of them is
    /// granted rests entirely on check.
    /// </summary>
    public static void OnUnitAttackCrit()
    {
        if (Achievements.check(Achievements.playerId, "Attack10Crit"))
            Achievements.make(Achievements.playerId, "Attack10Crit");
        if (Achievements.check(Achievements.playerId, "Attack20Crit"))
            Achievements.make(Achievements.playerId, "Attack20Crit");
        if (Achievements.check(Achievements.playerId, "Attack50Crit"))
            Achievements.make(Achievements.playerId, "Attack50Crit");
        if (Achievements.check(Achievements.playerId, "Attack100Crit"))
            Achievements.make(Achievements.playerId, "Attack100Crit");
        if (Achievements.check(Achievements.playerId, "Attack500Crit"))
            Achievements.make(Achievements.playerId, "Attack500Crit");
        if (Achievements.check(Achievements.playerId, "Attack1000Crit"))
            Achievements.make(Achievements.playerId, "Attack1000Crit");
    }

    /// <summary>
    /// Sorts the dying unit into one of six branch pairs: 0–1, 3–4, 6–7, 9–10, 12–13 and 15–16. The
    /// pairs do not overlap, so at most one block below runs. A branch outside them, such as 2 or
    /// 5, leaves all six flags false and the method offers nothing. unit is dereferenced at once,
    /// so a null unit throws.
    /// </summary>
    public static void OnUnitDie(BuildingUnit unit)
    {
        bool isMelee = unit.branch == 0 || unit.branch == 1;
        bool isArcher = unit.branch == 3 || unit.branch == 4;
        bool isSpecial = unit.branch == 6 || unit.branch == 7;
        bool isMagician = unit.branch == 9 || unit.branch == 10;
        bool isHunter = unit.branch == 12 || unit.branch == 13;
        bool isSiege = unit.branch == 15 || unit.branch == 16;
        // Each category block offers its five kill ids in rising order of the number in the id; no
        // kill is counted locally.
        if (isMelee)
        {
            if (Achievements.check(Achievements.playerId, "Kill50melee"))
                Achievements.make(Achievements.playerId, "Kill50melee");
            if (Achievements.check(Achievements.playerId, "Kill100melee"))
                Achievements.make(Achievements.playerId, "Kill100melee");
            if (Achievements.check(Achievements.playerId, "Kill250melee"))
                Achievements.make(Achievements.playerId, "Kill250melee");
            if (Achievements.check(Achievements.playerId, "Kill500melee"))
                Achievements.make(Achievements.playerId, "Kill500melee");
            if (Achievements.check(Achievements.playerId, "Kill1000melee"))
                Achievements.make(Achievements.playerId, "Kill1000melee");
        }
        if (isArcher)
        {
            if (Achievements.check(Achievements.playerId, "Kill50Archers"))
                Achievements.make(Achievements.playerId, "Kill50Archers");
            if (Achievements.check(Achievements.playerId, "Kill100Archers"))
                Achievements.make(Achievements.playerId, "Kill100Archers");
            if (Achievements.check(Achievements.playerId, "Kill250Archers"))
                Achievements.make(Achievements.playerId, "Kill250Archers");
            if (Achievements.check(Achievements.playerId, "Kill500Archers"))
                Achievements.make(Achievements.playerId, "Kill500Archers");
            if (Achievements.check(Achievements.playerId, "Kill1000Archers"))
                Achievements.make(Achievements.playerId, "Kill1000Archers");
        }
        if (isSpecial)
        {
            if (Achievements.check(Achievements.playerId, "Kill50Special"))
                Achievements.make(Achievements.playerId, "Kill50Special");
            if (Achievements.check(Achievements.playerId, "Kill100Special"))
                Achievements.make(Achievements.playerId, "Kill100Special");
            if (Achievements.check(Achievements.playerId, "Kill250Special"))
                Achievements.make(Achievements.playerId, "Kill250Special");
            if (Achievements.check(Achievements.playerId, "Kill500Special"))
                Achievements.make(Achievements.playerId, "Kill500Special");
            if (Achievements.check(Achievements.playerId, "Kill1000Special"))
                Achievements.make(Achievements.playerId, "Kill1000Special");
        }
        if (isMagician)
        {
            if (Achievements.check(Achievements.playerId, "Kill50magician"))
                Achievements.make(Achievements.playerId, "Kill50magician");
            if (Achievements.check(Achievements.playerId, "Kill100magician"))
                Achievements.make(Achievements.playerId, "Kill100magician");
            if (Achievements.check(Achievements.playerId, "Kill250magician"))
                Achievements.make(Achievements.playerId, "Kill250magician");
            if (Achievements.check(Achievements.playerId, "Kill500magician"))
                Achievements.make(Achievements.playerId, "Kill500magician");
            if (Achievements.check(Achievements.playerId, "Kill1000magician"))
                Achievements.make(Achievements.playerId, "Kill1000magician");
        }
        if (isHunter)
        {
            if (Achievements.check(Achievements.playerId, "Kill50Hunters"))
                Achievements.make(Achievements.playerId, "Kill50Hunters");
            if (Achievements.check(Achievements.playerId, "Kill100Hunters"))
                Achievements.make(Achievements.playerId, "Kill100Hunters");
            if (Achievements.check(Achievements.playerId, "Kill250Hunters"))
                Achievements.make(Achievements.playerId, "Kill250Hunters");
            if (Achievements.check(Achievements.playerId, "Kill500Hunters"))
                Achievements.make(Achievements.playerId, "Kill500Hunters");
            if (Achievements.check(Achievements.playerId, "Kill1000Hunters"))
                Achievements.make(Achievements.playerId, "Kill1000Hunters");
        }
        if (isSiege)
        {
            if (Achievements.check(Achievements.playerId, "Kill50Siege"))
                Achievements.make(Achievements.playerId, "Kill50Siege");
            if (Achievements.check(Achievements.playerId, "Kill100Siege"))
                Achievements.make(Achievements.playerId, "Kill100Siege");
            if (Achievements.check(Achievements.playerId, "Kill250Siege"))
                Achievements.make(Achievements.playerId, "Kill250Siege");
            if (Achievements.check(Achievements.playerId, "Kill500Siege"))
                Achievements.make(Achievements.playerId, "Kill500Siege");
            if (Achievements.check(Achievements.playerId, "Kill1000Siege"))
                Achievements.make(Achievements.playerId, "Kill1000Siege");
        }
    }

    /// <summary>
    /// Uses the same branch pairs as OnUnitDie. UnitBuild is raised before the branch is examined,
    /// so even a unit whose branch falls outside every pair stops the OnUpdate zero test and still
    /// reaches the total-unit ids at the end.
    /// </summary>
    public static void OnUnitBuild(BuildingUnit unit)
    {
        bool isMelee = unit.branch == 0 || unit.branch == 1;
        bool isArcher = unit.branch == 3 || unit.branch == 4;
        bool isSpecial = unit.branch == 6 || unit.branch == 7;
        bool isMagician = unit.branch == 9 || unit.branch == 10;
        bool isHunter = unit.branch == 12 || unit.branch == 13;
        bool isSiege = unit.branch == 15 || unit.branch == 16;
        addCounter("UnitBuild");
        if (isMelee)
        {
            // Each branch has its own numbered id, 1 to 6 in the order melee, archer, special,
            // magician, hunter, siege. When check passes for that id, waitGroup is called on the
            // shared group id with 1, and the group itself is tested only at the end of the
            // method.
            if (Achievements.check(Achievements.playerId, "Build6UnitsDifferentBranches1"))
                Achievements.waitGroup(Achievements.playerId, "Build6UnitsDifferentBranchesGroup", 1);
            // The branch counter is the one OnLevelWin tests for zero. It is raised on every build
            // of this branch, whether or not any id below passes check.
            addCounter("BuildMelee");
            if (Achievements.check(Achievements.playerId, "Build50melee"))
                Achievements.make(Achievements.playerId, "Build50melee");
            if (Achievements.check(Achievements.playerId, "Build100melee"))
                Achievements.make(Achievements.playerId, "Build100melee");
            if (Achievements.check(Achievements.playerId, "Build250melee"))
                Achievements.make(Achievements.playerId, "Build250melee");
            if (Achievements.check(Achievements.playerId, "Build500melee"))
                Achievements.make(Achievements.playerId, "Build500melee");
            if (Achievements.check(Achievements.playerId, "Build1000melee"))
                Achievements.make(Achievements.playerId, "Build1000melee");
        }
        if (isArcher)
        {
            if (Achievements.check(Achievements.playerId, "Build6UnitsDifferentBranches2"))
                Achievements.waitGroup(Achievements.playerId, "Build6UnitsDifferentBranchesGroup", 1);
            // The key is the singular BuildArcher while the ids say Archers. OnLevelStart and
            // OnLevelWin use the same singular key, so renaming one without the others would split
            // the count.
            addCounter("BuildArcher");
            if (Achievements.check(Achievements.playerId, "Build50Archers"))
                Achievements.make(Achievements.playerId, "Build50Archers");
            if (Achievements.check(Achievements.playerId, "Build100Archers"))
                Achievements.make(Achievements.playerId, "Build100Archers");
            if (Achievements.check(Achievements.playerId, "Build250Archers"))
                Achievements.make(Achievements.playerId, "Build250Archers");
            if (Achievements.check(Achievements.playerId, "Build500Archers"))
                Achievements.make(Achievements.playerId, "Build500Archers");
            if (Achievements.check(Achievements.playerId, "Build1000Archers"))
                Achievements.make(Achievements.playerId, "Build1000Archers");
        }
        if (isSpecial)
        {
            if (Achievements.check(Achievements.playerId, "Build6UnitsDifferentBranches3"))
                Achievements.waitGroup(Achievements.playerId, "Build6UnitsDifferentBranchesGroup", 1);
            // BuildSpecial feeds the DoNotBuildSpecial test in OnLevelWin and is cleared by
            // OnLevelStart.
            addCounter("BuildSpecial");
            if (Achievements.check(Achievements.playerId, "Build50Special"))
                Achievements.make(Achievements.playerId, "Build50Special");
            if (Achievements.check(Achievements.playerId, "Build100Special"))
                Achievements.make(Achievements.playerId, "Build100Special");
            if (Achievements.check(Achievements.playerId, "Build250Special"))
                Achievements.make(Achievements.playerId, "Build250Special");
            if (Achievements.check(Achievements.playerId, "Build500Special"))
                Achievements.make(Achievements.playerId, "Build500Special");
            if (Achievements.check(Achievements.playerId, "Build1000Special"))
                Achievements.make(Achievements.playerId, "Build1000Special");
        }
        if (isMagician)
        {
            if (Achievements.check(Achievements.playerId, "Build6UnitsDifferentBranches4"))
                Achievements.waitGroup(Achievements.playerId, "Build6UnitsDifferentBranchesGroup", 1);
            // BuildMagician pairs with DoNotBuildMagician in OnLevelWin; its spelling must stay
            // identical in all three places.
            addCounter("BuildMagician");
            if (Achievements.check(Achievements.playerId, "Build50magician"))
                Achievements.make(Achievements.playerId, "Build50magician");
            if (Achievements.check(Achievements.playerId, "Build100magician"))
                Achievements.make(Achievements.playerId, "Build100magician");
            if (Achievements.check(Achievements.playerId, "Build250magician"))
                Achievements.make(Achievements.playerId, "Build250magician");
            if (Achievements.check(Achievements.playerId, "Build500magician"))
                Achievements.make(Achievements.playerId, "Build500magician");
            if (Achievements.check(Achievements.playerId, "Build1000magician"))
                Achievements.make(Achievements.playerId, "Build1000magician");
        }
        if (isHunter)
        {
            if (Achievements.check(Achievements.playerId, "Build6UnitsDifferentBranches5"))
                Achievements.waitGroup(Achievements.playerId, "Build6UnitsDifferentBranchesGroup", 1);
            // BuildHunters is plural, matching the key in OnLevelStart and OnLevelWin.
            addCounter("BuildHunters");
            if (Achievements.check(Achievements.playerId, "Build50Hunters"))
                Achievements.make(Achievements.playerId, "Build50Hunters");
            if (Achievements.check(Achievements.playerId, "Build100Hunters"))
                Achievements.make(Achievements.playerId, "Build100Hunters");
            if (Achievements.check(Achievements.playerId, "Build250Hunters"))
                Achievements.make(Achievements.playerId, "Build250Hunters");
            if (Achievements.check(Achievements.playerId, "Build500Hunters"))
                Achievements.make(Achievements.playerId, "Build500Hunters");
            if (Achievements.check(Achievements.playerId, "Build1000Hunters"))
                Achievements.make(Achievements.playerId, "Build1000Hunters");
        }
        if (isSiege)
        {
            if (Achievements.check(Achievements.playerId, "Build6UnitsDifferentBranches6"))
                Achievements.waitGroup(Achievements.playerId, "Build6UnitsDifferentBranchesGroup", 1);
            // BuildSiege feeds DoNotBuildSiege in OnLevelWin and is cleared with the other
            // counters at level start.
            addCounter("BuildSiege");
            if (Achievements.check(Achievements.playerId, "Build50Siege"))
                Achievements.make(Achievements.playerId, "Build50Siege");
            if (Achievements.check(Achievements.playerId, "Build100Siege"))
                Achievements.make(Achievements.playerId, "Build100Siege");
            if (Achievements.check(Achievements.playerId, "Build250Siege"))
                Achievements.make(Achievements.playerId, "Build250Siege");
            if (Achievements.check(Achievements.playerId, "Build500Siege"))
                Achievements.make(Achievements.playerId, "Build500Siege");
            if (Achievements.check(Achievements.playerId, "Build1000Siege"))
                Achievements.make(Achievements.playerId, "Build1000Siege");
        }
        // The total-unit ids are offered on every build, after the branch block, regardless of
        // branch.
        if (Achievements.check(Achievements.playerId, "Build100Units"))
            Achievements.make(Achievements.playerId, "Build100Units");
        if (Achievements.check(Achievements.playerId, "Build300Units"))
            Achievements.make(Achievements.playerId, "Build300Units");
        if (Achievements.check(Achievements.playerId, "Build500Units"))
            Achievements.make(Achievements.playerId, "Build500Units");
        if (Achievements.check(Achievements.playerId, "Build1000Units"))
            Achievements.make(Achievements.playerId, "Build1000Units");
        // This runs after all branch blocks, so a waitGroup call made during this build has
        // already happened when checkGroup runs with the same group id and 1. On success, make
        // receives the group id itself, not one of the six numbered ids.
        if (Achievements.checkGroup(Achievements.playerId, "Build6UnitsDifferentBranchesGroup", 1))
            Achievements.make(Achievements.playerId, "Build6UnitsDifferentBranchesGroup");
    }

    /// <summary>
    /// Raises GateBuild first, which OnLevelWin tests for zero, then offers the five tower ids in
    /// rising order of their numbers.
    /// </summary>
    public static void OnGateBuild(TurretInfo gate)
    {
        addCounter("GateBuild");
        if (Achievements.check(Achievements.playerId, "Build10Towers"))
            Achievements.make(Achievements.playerId, "Build10Towers");
        if (Achievements.check(Achievements.playerId, "Build20Towers"))
            Achievements.make(Achievements.playerId, "Build20Towers");
        if (Achievements.check(Achievements.playerId, "Build30Towers"))
            Achievements.make(Achievements.playerId, "Build30Towers");
        if (Achievements.check(Achievements.playerId, "Build250Towers"))
            Achievements.make(Achievements.playerId, "Build250Towers");
        if (Achievements.check(Achievements.playerId, "Build500Towers"))
            Achievements.make(Achievements.playerId, "Build500Towers");
    }

    /// <summary>
    /// Only branches 3 and 4, the pair treated as archers in the other handlers, offer the shooting
    /// ids; any other branch leaves the method without effect.
    /// </summary>
    public static void OnUnitFire(BuildingUnit unit)
    {
        if (unit.branch == 3 || unit.branch == 4)
        {
            if (Achievements.check(Achievements.playerId, "Shoot100times"))
                Achievements.make(Achievements.playerId, "Shoot100times");
            if (Achievements.check(Achievements.playerId, "Shoot250times"))
                Achievements.make(Achievements.playerId, "Shoot250times");
            if (Achievements.check(Achievements.playerId, "Shoot500times"))
                Achievements.make(Achievements.playerId, "Shoot500times");
            if (Achievements.check(Achievements.playerId, "Shoot1000times"))
                Achievements.make(Achievements.playerId, "Shoot1000times");
        }
    }

    /// <summary>
    /// Raises TrebuchetShoot before the seven ids are offered, so OnLevelWin sees a nonzero count
    /// once any shot has happened this level.
    /// </summary>
    public static void OnTrebuchetFire()
    {
        addCounter("TrebuchetShoot");
        if (Achievements.check(Achievements.playerId, "Trebuchet5Shoot"))
            Achievements.make(Achievements.playerId, "Trebuchet5Shoot");
        if (Achievements.check(Achievements.playerId, "Trebuchet25Shoot"))
            Achievements.make(Achievements.playerId, "Trebuchet25Shoot");
        if (Achievements.check(Achievements.playerId, "Trebuchet50Shoot"))
            Achievements.make(Achievements.playerId, "Trebuchet50Shoot");
        if (Achievements.check(Achievements.playerId, "Trebuchet100Shoot"))
            Achievements.make(Achievements.playerId, "Trebuchet100Shoot");
        if (Achievements.check(Achievements.playerId, "Trebuchet500Shoot"))
            Achievements.make(Achievements.playerId, "Trebuchet500Shoot");
        if (Achievements.check(Achievements.playerId, "Trebuchet1000Shoot"))
            Achievements.make(Achievements.playerId, "Trebuchet1000Shoot");
        if (Achievements.check(Achievements.playerId, "Trebuchet2000Shoot"))
            Achievements.make(Achievements.playerId, "Trebuchet2000Shoot");
    }

    /// <summary>
    /// Matches the purchase amount exactly: value 50 offers only Buy50nuts, and an amount not in
    /// the list, such as 100, offers nothing.
    /// </summary>
    public static void OnShopBuy(int currentValue, int value)
    {
        if (value == 20 && Achievements.check(Achievements.playerId, "Buy20nuts"))
            Achievements.make(Achievements.playerId, "Buy20nuts");
        if (value == 50 && Achievements.check(Achievements.playerId, "Buy50nuts"))
            Achievements.make(Achievements.playerId, "Buy50nuts");
        if (value == 120 && Achievements.check(Achievements.playerId, "Buy120nuts"))
            Achievements.make(Achievements.playerId, "Buy120nuts");
        if (value == 300 && Achievements.check(Achievements.playerId, "Buy300nuts"))
            Achievements.make(Achievements.playerId, "Buy300nuts");
    }

    /// <summary>
    /// Acts only when a skill reaches its final step: with maxSteps 10, a call with step 9 returns
    /// at once, while step 10 offers all four ids.
    /// </summary>
    public static void OnSkillUp(int maxSteps, int step)
    {
        if (maxSteps != step)
            return;
        if (Achievements.check(Achievements.playerId, "5skillsUpTo10"))
            Achievements.make(Achievements.playerId, "5skillsUpTo10");
        if (Achievements.check(Achievements.playerId, "10skillsUpTo10"))
            Achievements.make(Achievements.playerId, "10skillsUpTo10");
        if (Achievements.check(Achievements.playerId, "15skillsUpTo10"))
            Achievements.make(Achievements.playerId, "15skillsUpTo10");
        if (Achievements.check(Achievements.playerId, "20skillsUpTo10"))
            Achievements.make(Achievements.playerId, "20skillsUpTo10");
    }

    /// <summary>
    /// Tests the running total in currentValue, not the amount just gained. Thresholds are
    /// cumulative: a total of 120 passes 10, 50 and 100 but not 300, and each passing id still goes
    /// through check.
    /// </summary>
    public static void OnGetNuts(int currentValue, int value)
    {
        if (currentValue >= 10 && Achievements.check(Achievements.playerId, "Get10nuts"))
            Achievements.make(Achievements.playerId, "Get10nuts");
        if (currentValue >= 50 && Achievements.check(Achievements.playerId, "Get50nuts"))
            Achievements.make(Achievements.playerId, "Get50nuts");
        if (currentValue >= 100 && Achievements.check(Achievements.playerId, "Get100nuts"))
            Achievements.make(Achievements.playerId, "Get100nuts");
        if (currentValue >= 300 && Achievements.check(Achievements.playerId, "Get300nuts"))
            Achievements.make(Achievements.playerId, "Get300nuts");
    }

    /// <summary>
    /// Same cumulative pattern on the player level: level 12 passes the 5 and 10 tests and fails
    /// the rest.
    /// </summary>
    public static void OnLevelUp(int currentLevel)
    {
        if (currentLevel >= 5 && Achievements.check(Achievements.playerId, "LevelUp5"))
            Achievements.make(Achievements.playerId, "LevelUp5");
        if (currentLevel >= 10 && Achievements.check(Achievements.playerId, "LevelUp10"))
            Achievements.make(Achievements.playerId, "LevelUp10");
        if (currentLevel >= 15 && Achievements.check(Achievements.playerId, "LevelUp15"))
            Achievements.make(Achievements.playerId, "LevelUp15");
        if (currentLevel >= 20 && Achievements.check(Achievements.playerId, "LevelUp20"))
            Achievements.make(Achievements.playerId, "LevelUp20");
        if (currentLevel >= 25 && Achievements.check(Achievements.playerId, "LevelUp25"))
            Achievements.make(Achievements.playerId, "LevelUp25");
    }

    /// <summary>
    /// Each test needs the elapsed value at or past its mark and no unit built since OnLevelStart.
    /// At 50 with UnitBuild still 0, the 30 and 45 ids are offered. A single build raises UnitBuild
    /// and stops all three for the rest of the level. getCounter is read again for each test.
    /// </summary>
    public static void OnUpdate(int timeFromLevelStart)
    {
        if (timeFromLevelStart >= 30 && getCounter("UnitBuild") == 0 && Achievements.check(Achievements.playerId, "DoNotBuild30Sec"))
            Achievements.make(Achievements.playerId, "DoNotBuild30Sec");
        if (timeFromLevelStart >= 45 && getCounter("UnitBuild") == 0 && Achievements.check(Achievements.playerId, "DoNotBuild45Sec"))
            Achievements.make(Achievements.playerId, "DoNotBuild45Sec");
        if (timeFromLevelStart >= 60 && getCounter("UnitBuild") == 0 && Achievements.check(Achievements.playerId, "DoNotBuild60Sec"))
            Achievements.make(Achievements.playerId, "DoNotBuild60Sec");
    }

    /// <summary>
    /// UnitUpgrade counts only upgrades whose resulting unit has level 5, yet the three threshold
    /// tests run on every call. After the third such upgrade in a level the counter is 3, so only
    /// the 2 test passes. OnLevelStart clears the counter, so it tallies one level at a time.
    /// </summary>
    public static void OnUnitUpgrade(BuildingUnit toUnit)
    {
        if (toUnit.level == 5)
            addCounter("UnitUpgrade");
        if (getCounter("UnitUpgrade") >= 2 && Achievements.check(Achievements.playerId, "Upgrade2UnitsTo6Level"))
            Achievements.make(Achievements.playerId, "Upgrade2UnitsTo6Level");
        if (getCounter("UnitUpgrade") >= 4 && Achievements.check(Achievements.playerId, "Upgrade4UnitsTo6Level"))
            Achievements.make(Achievements.playerId, "Upgrade4UnitsTo6Level");
        if (getCounter("UnitUpgrade") >= 6 && Achievements.check(Achievements.playerId, "Upgrade6UnitsTo6Level"))
            Achievements.make(Achievements.playerId, "Upgrade6UnitsTo6Level");
    }

    /// <summary>
    /// Only an upgrade that lands exactly on level 4 offers the id; every other level does nothing.
    /// </summary>
    public static void OnGateUpgrade(TurretInfo toGate)
    {
        if (toGate.level == 4 && Achievements.check(Achievements.playerId, "UpgradeTowerTo5Level"))
            Achievements.make(Achievements.playerId, "UpgradeTowerTo5Level");
    }
}
