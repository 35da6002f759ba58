/*
 * A send status; its only member, Ready, is also its default.
 */
using System;

[Serializable]
public enum SendStatus
{
	Ready
}
