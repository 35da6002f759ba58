/*
 * Plays the attached particle system whenever an OnLabelChanged message arrives.
 */
using UnityEngine;

public class NutsPlayAnimation : MonoBehaviourExt 
{	
	void OnLabelChanged()
	{
		if(particleSystem != null)
			particleSystem.Play();
		if(sfx != null)
		{
		}
	}
}
