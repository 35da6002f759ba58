/*
 * Empty IgnoreTime subclass; Unity adds an AudioSource to any object that gets this component.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]

public class PlayVideo : IgnoreTime 
{
	
}
