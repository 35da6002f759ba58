/*
 * Calls UpdateHalf from Update through a counter that is reset to zero on reaching one, so
 * UpdateHalf runs on every Update call.
 */
using UnityEngine;

public class MonoBehaviourExtHalf : MonoBehaviourExt
{
	private int	updateCounter = 0;

	public virtual void Update ()
	{
		updateCounter++;

		if (updateCounter == 1)
		{
			UpdateHalf ();

			updateCounter = 0;
		}
	}

	public virtual void UpdateHalf ()
	{

	}
}
