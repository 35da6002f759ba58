// The player's weapons on his HUD: the trebuchet's ammunition buttons (/UI Root/Camera/HUD/Trebuchet) and the
// castle's three special magic buttons (/UI Root/Camera/HUD/Buildings/Magic/Magic<i>) (the mark a trebuchet stone
// leaves where it lands is MapPrefabs'), with their scripts (the game's TrebuchetSlotButton and SpecialMagicButton).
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
