/*
 * Starting setup for one bot difficulty: its resources and which units it may build.
 */
using System;

[Serializable]
public class ComputerBotStart {
	public PlayerResources resources;
	public bool armyDefaultCanBuild;
	public StorageUnit[] army;

	public ComputerBotStart (ComputerBotStart inst) {
		armyDefaultCanBuild = true;
		resources = new PlayerResources(inst.resources);
		armyDefaultCanBuild = inst.armyDefaultCanBuild;
		// The array reference is shared with inst, not duplicated.
		army = inst.army;
	}

	public virtual StorageUnit[] getUnits () {
		// When true, army is ignored and the global unit list is used.
		return armyDefaultCanBuild == true ? GlobalUnitList.getAllUnits() : army;
	}
}
