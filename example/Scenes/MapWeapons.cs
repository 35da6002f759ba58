// The player's weapons on his HUD: the trebuchet's ammunition buttons (/UI Root/Camera/HUD/Trebuchet) and the
// castle's three special magic buttons (/UI Root/Camera/HUD/Buildings/Magic/Magic<i>), plus the mark a trebuchet
// stone leaves where it lands. No script of the game's first commit takes the player's click on these buttons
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
        B.Add<TrebuchetSlotButton>(button).slot = 1;
        for (int slot = 2; slot <= 3; slot++)
        {
            UISprite sprite = B.Sprite("Slot" + slot, trebuchet, "trebuchetBullet" + slot);
            B.Box(sprite.gameObject, new Vector3(60, 60, 1));
            B.Add<TrebuchetSlotButton>(sprite.gameObject).slot = slot;
        }
        for (int i = 0; i < castle.specialMagicSprites.Length; i++)
        {
            GameObject magic = castle.specialMagicSprites[i].gameObject;
            B.Box(magic, new Vector3(60, 60, 1));
            SpecialMagicButton magicButton = B.Add<SpecialMagicButton>(magic);
            magicButton.castle = castle;
            magicButton.index = i;
        }
    }

    // the mark a stone leaves where it lands: Trebuchet.hit resets its tweens, Trebuchet.OnHit plays its sound
    // (SFXEvent, manual), tweens and particles (hooked after MapPrefabs.Register, whose plain one lacks them)
    public static void Register()
    {
        Engine.RegisterPrefab("Prefabs/Bullets/TrebuchetEffect", () =>
        {
            GameObject go = new GameObject("TrebuchetEffect");
            B.Add<SFXEvent>(go).onEvent = SFXEventBehaviour.Events.ManualEvent;
            B.Add<ParticleSystem>(go);
            TweenScale tween = B.Add<TweenScale>(go);
            tween.enabled = false;
            tween.from = Vector3.zero;
            tween.to = Vector3.one;
            return go;
        });
    }
}

// A click on an ammunition button: the trebuchet waits for its target with this slot (a paid slot only while the
// player has its bullets).
public class TrebuchetSlotButton : MonoBehaviour
{
    public int slot = 1;

    void OnClick()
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

    void OnClick()
    {
        if (!castle.isSpecialMagicReady(index)) return;
        Players._players.castSpecialMagicRPCRaise(castle, index);
    }
}
