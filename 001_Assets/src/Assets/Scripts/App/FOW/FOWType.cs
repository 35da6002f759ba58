/*
 * A serializable choice of two values for FOWType fields: Static or Dynamic.
 */
using System;

[Serializable]
public enum FOWType
{
	Static,
	Dynamic
}
