/*
 * Passed to PlayerResources.mining; a kill bounty uses AddGameResources (Players.addBonus).
 */
using System;

[Serializable]
public enum PlayerResourcesAddType
{
	AddAll,
	AddGameResources,
	AddGlobalResources
}
