/*
 * Empty component whose Main method does nothing.
 */
using UnityEngine;

[System.Serializable]
public class StartFromMain : MonoBehaviour
{
	public virtual void Main()
	{
	}
}
