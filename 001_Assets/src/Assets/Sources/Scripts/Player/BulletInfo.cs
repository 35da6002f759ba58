/*
 * Serializable settings holding a firing strength and a nextColor value.
 */
using System;
using UnityEngine;

[Serializable]
public class BulletInfo
{
	public float fireStrength = 500f;

	public Color nextColor = Color.red;
}
