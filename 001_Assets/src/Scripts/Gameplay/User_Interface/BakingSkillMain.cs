using UnityEngine;

// A baking effect of the hero; Drop lets the item held fall out of the hero's hands (unparents it).
public class BakingSkillMain : MonoBehaviour
{
	public Transform item;

	public void Drop()
	{
		if (item == null) return;
		item.parent = null;
		item = null;
	}
}
