using UnityEngine;

// A laser effect of the hero; Clear takes its beams (the children) off the screen.
public class LaserSkillMain : MonoBehaviour
{
	public void Clear()
	{
		foreach (Transform beam in transform)
		{
			beam.gameObject.SetActive(false);
		}
	}
}
