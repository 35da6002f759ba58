using UnityEngine;
using System;

// Starts the neutral bots it is linked to (LastMapTrigger does it when the last map opens).
[Serializable]
public class NeutralBotTrigger : MonoBehaviourExt
{
	public NeutralBot[] bots;

	public virtual void OnTrigger()
	{
		NeutralBot[] array = this.bots;
		for (int i = 0; i < array.Length; i++)
		{
			array[i].OnTrigger();
		}
	}
}
