using System;

// Normal: hidden again 3 s after it was last seen (FOWUnit.hide checks the other two).
[Serializable]
public enum FOWShowType
{
	Normal,
	ShowAlways,
	ShowAlwaysAfterFirstShow
}
