using UnityEngine;
using System.Collections;

// Gives a building (castle, village, tower) or a unit the colour of its owner and links a tower to its guns and gate.
[System.Serializable]
public class MaterialChanger : MonoBehaviourExt
{
	public Renderer[] renderers;
	public Animation[] animations;
	public GameObject[] obstacles;

	private Material[] neutralMaterials;

	// The owner's colour material on every renderer; a player without one (neutral, 0) gets the renderers' first materials back.
	public virtual void change(int playerId)
	{
		if (renderers == null)
			return;

		if (neutralMaterials == null)
		{
			neutralMaterials = new Material[renderers.Length];
			for (int i = 0; i < renderers.Length; i++)
				if (renderers[i] != null)
					neutralMaterials[i] = renderers[i].material;
		}

		PlayerMain playerMain = Players.getMain(playerId);
		Material colorMaterial = playerMain != null ? playerMain.getColorMaterial() : null;

		for (int i = 0; i < renderers.Length; i++)
			if (renderers[i] != null)
				renderers[i].material = colorMaterial != null ? colorMaterial : neutralMaterials[i];
	}

	public virtual void changeUnit(int playerId)
	{
		change(playerId);
	}

	// The buildings of a caught village now belong to the catcher.
	public virtual void catchBuilding(int playerId)
	{
		foreach (BuildingMain buildingMain in GetComponentsInChildren(typeof(BuildingMain)))
			buildingMain.catchBuilding(playerId);
	}

	public virtual void onCatch(int playerId)
	{
		foreach (VillageEventTrigger trigger in GetComponentsInChildren(typeof(VillageEventTrigger)))
			trigger.onCatch(playerId);
	}

	// The guns of a tower fire for its owner with the tower's attack and damage.
	public virtual void initUnits(int playerId, TurretInfo turretInfo)
	{
		foreach (UnitMain unitMain in GetComponentsInChildren(typeof(UnitMain)))
		{
			unitMain.playerId = playerId;
			unitMain.materialChanger = this;
			unitMain.onUnitInit(turretInfo);
		}
	}

	public virtual UnitMain getOneUnitMain()
	{
		return GetComponentInChildren(typeof(UnitMain)) as UnitMain;
	}

	public virtual TurretGate getTurretGate()
	{
		return GetComponentInChildren(typeof(TurretGate)) as TurretGate;
	}

	public virtual void destroyObstacles()
	{
		if (obstacles == null)
			return;

		for (int i = 0; i < obstacles.Length; i++)
			if (obstacles[i] != null)
				Destroy(obstacles[i]);
	}
}
