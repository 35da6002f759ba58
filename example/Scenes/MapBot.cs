// The computer bot's scene settings (job C1): ComputerBotEvents hands its fresh lists of own units, enemy units
// and enemy towers to the bot parts set in its inspector list "instances"; the scene lists the bot's other parts.
using UnityEngine;

public static class MapBot
{
    public static void Instances(GameObject player)
    {
        ComputerBotEvents events = player.GetComponent(typeof(ComputerBotEvents)) as ComputerBotEvents;
        events.instances = new ComputerBot[] {
            player.GetComponent(typeof(ComputerBotArmy)) as ComputerBot,
            player.GetComponent(typeof(ComputerBotFinance)) as ComputerBot,
            player.GetComponent(typeof(ComputerBotSpecial)) as ComputerBot,
            player.GetComponent(typeof(ComputerBotSwitcher)) as ComputerBot,
            player.GetComponent(typeof(ComputerBotTrebuchet)) as ComputerBot };
    }
}
