/*
 * Checks the UILabel on this object every frame and sends OnLabelChanged to target whenever the
 * label's text changes.
 */
using UnityEngine;

public class OnLabelChangeEvent : MonoBehaviourExt 
{
	public GameObject target;
	
	string lastValue = string.Empty;
	UILabel cachedLabel;
	
	//==============================Unity Event Functions==========================
	void Start()
	{
		cachedLabel = GetComponent<UILabel> ();
	}

	void Update()
	{
		if (cachedLabel.text != lastValue) 
		{
			// The new text is stored before the message is sent, so each change is reported once,
			// even when target is null.
			lastValue = cachedLabel.text;
			if(target != null)
			{
				target.SendMessage("OnLabelChanged", SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
