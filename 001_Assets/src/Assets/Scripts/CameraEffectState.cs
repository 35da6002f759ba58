using System;

// Idle first: a CameraEffect starts free (isFree).
[Serializable]
public enum CameraEffectState
{
	Idle,
	InProgress,
	Started,
	Ended,
	EndAll
}
