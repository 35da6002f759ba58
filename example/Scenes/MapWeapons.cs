// The player's weapons on his HUD: the trebuchet's ammunition buttons (/UI Root/Camera/HUD/Trebuchet) and the
// castle's three special magic buttons (/UI Root/Camera/HUD/Buildings/Magic/Magic<i>) (the mark a trebuchet stone
// leaves where it lands is MapPrefabs'). No script of the game's first commit takes the player's click on these buttons
// (the scripts of the original scene's buttons are not in the repo; Players.waitTrebuchetTarget / trebuchetSlotIndex
// and Trebuchet.isBullet have no caller, the player's castle casts no magic): the two small components below are
// the host's plain stand-in for that scene wiring, doing what the computer bot does for itself
// (ComputerBotTrebuchet, ComputerBotSpecial).
using UnityEngine;
using B = MapBuild;

public static class MapWeapons
{
    // trebuchet: "Button" (slot 1, the free stone), "Slot2" (10 bullets), "Slot3" (5 bullets raising skeletons);
    // a click arms the trebuchet, the next tap on the TrebuchetPlace fires it there (PlayerMain.OnTrebuchetPlaceTouch).
    // magic: the castle's cool-down sprites Magic0..2 are its buttons.
    public static void Build(Transform trebuchet, BuildingMain castle)
    {
        GameObject button = trebuchet.Find("Button").gameObject;
        B.Box(button, new Vector3(60, 60, 1));
        Slot(button, 1);
        for (int slot = 2; slot <= 3; slot++)
        {
            UISprite sprite = B.Sprite("Slot" + slot, trebuchet, "trebuchetBullet" + slot);
            B.Box(sprite.gameObject, new Vector3(60, 60, 1));
            Slot(sprite.gameObject, slot);
        }
        for (int i = 0; i < castle.specialMagicSprites.Length; i++)
        {
            GameObject magic = castle.specialMagicSprites[i].gameObject;
            B.Box(magic, new Vector3(60, 60, 1));
            SpecialMagicButton magicButton = B.Add<SpecialMagicButton>(magic);
            magicButton.castle = castle;
            magicButton.index = i;
            B.Message(magic, magic, "Cast");
        }
    }

    // the click goes through a UIButtonMessage like every button's (so the tutorial can hold it back); the
    // trebuchet's "Button" keeps its first UIButtonMessage, the one PlayerMain sends when it is reloaded
    static void Slot(GameObject button, int slot)
    {
        B.Add<TrebuchetSlotButton>(button).slot = slot;
        B.Message(button, button, "Arm");
    }
}

// A click on an ammunition button: the trebuchet waits for its target with this slot (a paid slot only while the
// player has its bullets).
public class TrebuchetSlotButton : MonoBehaviour
{
    public int slot = 1;

    void Arm(GameObject button)
    {
        if (!Trebuchet.isBullet(slot)) return;
        Players.trebuchetSlotIndex = slot;
        Players.waitTrebuchetTarget = true;
    }
}

// A click on a special magic button: the castle casts it once it is ready (its cool-down over).
public class SpecialMagicButton : MonoBehaviour
{
    public BuildingMain castle;
    public int index;

    void Cast(GameObject button)
    {
        if (!castle.isSpecialMagicReady(index)) return;
        Players._players.castSpecialMagicRPCRaise(castle, index);
    }
}
