/*
 * Five camera effects: smooth grayscale, vignetting, two rotations, following an object.
 */
using System;

[Serializable]
public enum CameraEffectList
{
	SmoothGrayscale,
	Vignetting,
	SlowMotionRotation,
	Rotation,
	FollowObjectBehind
}
