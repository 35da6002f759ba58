/*
 * Turns an OnActionRoot call into an OnAction message, sent with this object as its argument.
 */
using UnityEngine;

public class MenuTutorial : MonoBehaviourExt 
{	
	public void OnActionRoot()
	{
		// Every script on this object with an OnAction method receives it, and DontRequireReceiver
		// means no error is raised if none does.
		gameObject.SendMessage("OnAction", gameObject, SendMessageOptions.DontRequireReceiver);
	}
}
