using UnityEngine;

// A click on one of the castle's special magic buttons (its cool-down sprites, BuildingMain.specialMagicSprites):
// the castle casts it once it is ready (its cool-down over). Its UIButtonMessage sends "Cast".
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
