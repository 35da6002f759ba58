// The computer bot's scene settings. ComputerBotEvents hands its fresh lists of own units, enemy units
// and enemy towers to the bot parts set in its inspector list "instances": the bot's other parts. The bot builds
// towers only on places reserved for it (BuildingPlace.playerIdCanCatch): each castle's place is its owner's, and
// of the village's two places the one on the bot's side (Place2) is the bot's.
using UnityEngine;

public static class MapBot
{
    public static void Instances(GameObject player)
    {
        // GetComponent returns null for a part that is missing. Bot adds all five parts before
        // calling this.
        ComputerBotEvents events = player.GetComponent(typeof(ComputerBotEvents)) as ComputerBotEvents;
        events.instances = new ComputerBot[] {
            player.GetComponent(typeof(ComputerBotArmy)) as ComputerBot,
            player.GetComponent(typeof(ComputerBotFinance)) as ComputerBot,
            player.GetComponent(typeof(ComputerBotSpecial)) as ComputerBot,
            player.GetComponent(typeof(ComputerBotSwitcher)) as ComputerBot,
            player.GetComponent(typeof(ComputerBotTrebuchet)) as ComputerBot };
        // This runs once per player built, each time with the same owners, so the second run
        // changes nothing.
        Reserve("PlaceCastle1", 1);
        Reserve("PlaceCastle2", 2);
        Reserve("Place2", 2);
    }

    static void Reserve(string place, int playerId)
    {
        (GameObject.Find("/LevelPath/Towers/" + place).GetComponent(typeof(BuildingPlace)) as BuildingPlace).playerIdCanCatch = playerId;
    }
}
