/*
 * Two serializable values, Plus and Minus, naming a skill type.
 */
using System;

[Serializable]
public enum SkillType
{
	Plus,
	Minus
}
