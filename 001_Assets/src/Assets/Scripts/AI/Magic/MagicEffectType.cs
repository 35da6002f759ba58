/*
 * One serializable value, Slow, is the only magic effect type.
 */
using System;

[Serializable]
public enum MagicEffectType
{
	Slow
}
