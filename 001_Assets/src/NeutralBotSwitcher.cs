using UnityEngine;

// The way neutral units take at a path point (PathPoint.switchNPC).
[System.Serializable]
public class NeutralBotSwitcher : MonoBehaviourExt
{
	public int value;

	public virtual int getValue(int maxIndex)
	{
		if (value >= maxIndex) return maxIndex - 1;
		return value;
	}
}
