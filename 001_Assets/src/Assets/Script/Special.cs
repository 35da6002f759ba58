/*
 * Declares a serializable title-and-text item, whose publish hook does nothing, and an empty
 * component.
 */
using UnityEngine;

[System.Serializable]
public class SpecialItem
{
	public string title;
	public string text;

	public virtual void publish()
	{
	}
}

[System.Serializable]
public class Special : MonoBehaviourExt
{
}
