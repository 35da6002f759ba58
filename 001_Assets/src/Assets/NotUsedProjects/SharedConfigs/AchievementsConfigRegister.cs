/*
 * Builds the game's achievement catalogue in one static Register method, which makes one call per
 * achievement on the Achievements class. Each call passes a scope (Local or Global), a repeat
 * kind, a counter kind, a string key and an integer. The repeat kind is Once for every entry, and
 * the counter kind is Normal for every entry but one. A single registerGroup call comes first and
 * is followed by six entries whose keys share its prefix. The class keeps no state of its own, so
 * nothing is registered until some caller invokes Register.
 */
using UnityEngine;
/// <summary>
/// Marked serializable and explicitly derived from object, but it declares no instance fields, so a
/// serialized instance carries no data; the static Register method is its only member.
/// </summary>
[System.Serializable]public class AchievementsConfigRegister : object
{
    /// <summary>
    /// Static and parameterless, so it runs without an instance. Its calls execute strictly in the
    /// order written, so registerGroup is always called before the six entries that share its key
    /// prefix.
    /// </summary>
    static public void  Register (){
		//register local achievements
		Achievements.registerGroup (Achievements.Type.Local, Achievements.RepeatType.Once,"Build6UnitsDifferentBranchesGroup",1,6);
        // All six group members pass Local, Once, Normal and an integer of 1, so they differ only
        // in the digit at the end of the key. Adding a seventh member would leave the group call's
        // 6 unchanged unless it is edited too.
        Achievements.register (Achievements.Type.Local, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Build6UnitsDifferentBranches1",1);
        Achievements.register (Achievements.Type.Local, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Build6UnitsDifferentBranches2",1);
        Achievements.register (Achievements.Type.Local, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Build6UnitsDifferentBranches3",1);
        Achievements.register (Achievements.Type.Local, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Build6UnitsDifferentBranches4",1);
        Achievements.register (Achievements.Type.Local, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Build6UnitsDifferentBranches5",1);
        Achievements.register (Achievements.Type.Local, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Build6UnitsDifferentBranches6",1);

        // These four Global unit-building entries pass 100, 500, 1000 and 5000. The digits inside
        // each key are only part of the string; the value passed is the separate integer argument.
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Build100Units",100);
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Build300Units",500);
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Build500Units",1000);
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Build1000Units",5000);

        // The five tower entries are Global, and their integers rise with each tier: 25, 50, 100,
        // 250, 500.
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Build10Towers",25);
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Build20Towers",50);
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Build30Towers",100);
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Build250Towers",250);
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Build500Towers",500);

        // This is a lone Global entry with an integer of 1, unlike the upgrade entries just below,
        // which use Local scope.
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"UpgradeTowerTo5Level",1);

        // These three upgrade entries use Local as the first argument, and each passes 1. Scope is
        // the only enum argument that differs between them and the Global entries around them.
        Achievements.register (Achievements.Type.Local, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Upgrade2UnitsTo6Level",1);
        Achievements.register (Achievements.Type.Local, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Upgrade4UnitsTo6Level",1);
        Achievements.register (Achievements.Type.Local, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Upgrade6UnitsTo6Level",1);

        // These three Local win entries each pass 1, following the same pattern as the upgrade
        // entries above.
        Achievements.register (Achievements.Type.Local, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Win500wood",1);
        Achievements.register (Achievements.Type.Local, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Win700wood",1);
        Achievements.register (Achievements.Type.Local, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Win1000wood",1);
        // This is the only entry in the whole method with CounterType.Timer rather than Normal. It
        // is Local and Once and passes 180.
        Achievements.register (Achievements.Type.Local, Achievements.RepeatType.Once, Achievements.CounterType.Timer,"WinForSeconds",180);

        // The four Global shooting entries pass 500, 2500, 5000 and 10000, so each tier's integer
        // is larger than the one before.
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Shoot100times",500);
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Shoot250times",2500);
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Shoot500times",5000);
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Shoot1000times",10000);

        // In these three loss entries the integer passed (5, 10, 25) equals the number written in
        // the key.
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Lose5times",5);
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Lose10times",10);
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Lose25times",25);

        // These three Global entries each pass 1, and they differ only in their keys.
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"WinFirst3Levels",1);
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"WinFirst5Levels",1);
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"WinFirst10Levels",1);

        // These six critical-attack entries are Global, and their integers rise with each tier:
        // 50, 250, 500, 1000, 5000, 10000.
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Attack10Crit",50);
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Attack20Crit",250);
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Attack50Crit",500);
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Attack100Crit",1000);
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Attack500Crit",5000);
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Attack1000Crit",10000);

        // The melee kill entries pass 50, 250, 1000, 3000 and 7000. The archer kill entries below
        // repeat that exact sequence.
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Kill50melee",50);
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Kill100melee",250);
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Kill250melee",1000);
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Kill500melee",3000);
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Kill1000melee",7000);

        // These use the same five integers as the melee kill entries above: 50, 250, 1000, 3000,
        // 7000.
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Kill50Archers",50);
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Kill100Archers",250);
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Kill250Archers",1000);
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Kill500Archers",3000);
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Kill1000Archers",7000);

        // The Special kill entries pass 50, 200, 400, 1200 and 3500. The magician kill entries
        // below use the same five values.
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Kill50Special",50);
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Kill100Special",200);
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Kill250Special",400);
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Kill500Special",1200);
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Kill1000Special",3500);

        // These match the Special kill entries above tier for tier: 50, 200, 400, 1200, 3500.
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Kill50magician",50);
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Kill100magician",200);
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Kill250magician",400);
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Kill500magician",1200);
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Kill1000magician",3500);

        // The hunter kill entries pass 50, 125, 250, 500 and 1000. The hunter build entries later
        // in the method use the same five values.
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Kill50Hunters",50);
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Kill100Hunters",125);
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Kill250Hunters",250);
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Kill500Hunters",500);
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Kill1000Hunters",1000);

        // The siege kill entries pass 25, 50, 100, 250 and 500, which is the same sequence as the
        // siege build entries further down.
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Kill50Siege",25);
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Kill100Siege",50);
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Kill250Siege",100);
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Kill500Siege",250);
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Kill1000Siege",500);

        // The melee build entries pass 50, 250, 500, 1500 and 3000. The archer build entries below
        // repeat it.
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Build50melee",50);
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Build100melee",250);
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Build250melee",500);
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Build500melee",1500);
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Build1000melee",3000);

        // These match the melee build entries above: 50, 250, 500, 1500, 3000.
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Build50Archers",50);
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Build100Archers",250);
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Build250Archers",500);
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Build500Archers",1500);
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Build1000Archers",3000);

        // The Special build entries pass 50, 150, 300, 600 and 1500. The magician build entries
        // below use the same values.
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Build50Special",50);
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Build100Special",150);
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Build250Special",300);
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Build500Special",600);
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Build1000Special",1500);

        // These match the Special build entries above: 50, 150, 300, 600, 1500.
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Build50magician",50);
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Build100magician",150);
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Build250magician",300);
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Build500magician",600);
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Build1000magician",1500);

        // These repeat the hunter kill entries' integers: 50, 125, 250, 500, 1000.
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Build50Hunters",50);
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Build100Hunters",125);
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Build250Hunters",250);
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Build500Hunters",500);
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Build1000Hunters",1000);

        // These repeat the siege kill entries' integers: 25, 50, 100, 250, 500.
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Build50Siege",25);
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Build100Siege",50);
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Build250Siege",100);
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Build500Siege",250);
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Build1000Siege",500);

        // This is the longest tier run in the method, with seven Global trebuchet entries passing
        // 10, 50, 100, 250, 500, 1000 and 2000.
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Trebuchet5Shoot",10);
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Trebuchet25Shoot",50);
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Trebuchet50Shoot",100);
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Trebuchet100Shoot",250);
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Trebuchet500Shoot",500);
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Trebuchet1000Shoot",1000);
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Trebuchet2000Shoot",2000);

        // These four purchase entries are Global, and each passes 1; the amounts appear only in
        // the keys.
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Buy20nuts",1);
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Buy50nuts",1);
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Buy120nuts",1);
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Buy300nuts",1);

        // In these four skill entries the integer passed (5, 10, 15, 20) equals the leading number
        // in the key.
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"5skillsUpTo10",5);
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"10skillsUpTo10",10);
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"15skillsUpTo10",15);
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"20skillsUpTo10",20);

        // These four Global entries each pass 1, following the same pattern as the purchase
        // entries above.
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Get10nuts",1);
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Get50nuts",1);
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Get100nuts",1);
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"Get300nuts",1);

        // These five Global entries each pass 1 and are the last ones registered, so they are
        // called after every other entry in the catalogue.
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"LevelUp5",1);
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"LevelUp10",1);
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"LevelUp15",1);
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"LevelUp20",1);
        Achievements.register (Achievements.Type.Global, Achievements.RepeatType.Once, Achievements.CounterType.Normal,"LevelUp25",1);
	}
}
