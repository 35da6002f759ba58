/*
 * Activates objectToActivate when GlobalEventsExt raises OnLoadMenuAfter, and listens only while
 * this component is enabled.
 */
using UnityEngine;

public class OnLoadTimedActive : MonoBehaviourExt 
{		
	public GameObject objectToActivate;

	//==============================Unity Event Functions==========================
	public void OnEnable()
	{
		GlobalEventsExt.OnLoadMenuAfter += OnLoadMenuAfter;	
	}
	
	public void OnDisable()
	{
		// Unsubscribing here stops the static event from calling this component while it is
		// disabled or after it is destroyed.
		GlobalEventsExt.OnLoadMenuAfter -= OnLoadMenuAfter;	
	}
	
	public void OnLoadMenuAfter()
	{
		objectToActivate.SetActive(true);
	}
	//==============================End Of Unity Event Functions==========================
}
