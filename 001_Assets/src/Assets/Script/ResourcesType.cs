using System;

// The same four resources as PlayerResources.ResourceType (in its order), under the name Skills uses.
[Serializable]
public enum ResourcesType
{
	Wood = 0,
	Mana = 1,
	Gold = 2,
	Gems = 3
}
