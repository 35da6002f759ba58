using UnityEngine;

// A click on an ammunition button of the player's trebuchet ("Button": slot 1, the free stone; "Slot2", "Slot3"):
// the trebuchet waits for its target with this slot (a paid slot only while the player has its bullets); the next
// tap on the TrebuchetPlace fires it there (PlayerMain.OnTrebuchetPlaceTouch). Its UIButtonMessage sends "Arm".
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
