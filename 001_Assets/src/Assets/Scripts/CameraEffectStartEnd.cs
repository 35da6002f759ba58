/*
 * Four serializable choices: StartEnd, StartOnly, EndOnly, or NoLoad.
 */
using System;

[Serializable]
public enum CameraEffectStartEnd
{
	StartEnd,
	StartOnly,
	EndOnly,
	NoLoad
}
