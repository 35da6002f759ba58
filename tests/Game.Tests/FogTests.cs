using System;
using UnityEngine;
using Xunit;
using static GameHost;

// Fog of war in level 2. A unit of the bot walks hidden (its renderers off) while no unit of the player
// is near; it shows once one comes within that unit's sight (FOWUnit range) and hides again 3 s after it was last
// seen.
[Collection("Engine")]
public class FogTests : IDisposable
{
	readonly GameHost host = new GameHost();

	public void Dispose()
	{
		host.Dispose();
	}

	static bool Shown(UnitMain unit)
	{
		// Only the first renderer among the unit's children is looked at.
		return (unit.GetComponentInChildren(typeof(Renderer)) as Renderer).enabled;
	}

	// the player's unit nearest to the given one (null: none), and its distance
	static UnitMain Nearest(UnitMain enemy, out float distance)
	{
		UnitMain nearest = null;
		distance = float.MaxValue;
		foreach (UnitCommon unit in App.unitsList)
		{
			UnitMain mine = unit as UnitMain;
			if (mine == null || mine.playerId != 1 || !mine.gameObject.activeSelf) continue;
			float d = Vector3.Distance(mine.transform.position, enemy.transform.position);
			if (d < distance) { distance = d; nearest = mine; }
		}
		return nearest;
	}

	[Fact]
	public void AnEnemyUnitShowsOnlyWhileAUnitOfThePlayerSeesIt()
	{
		Assert.True(host.Boot().done);
		Assert.True(host.StartLevel(2, 0));
		SkipPreview();
		Click("/UI Root/Camera/HUD/Buildings/Units/Button0/Normal/Button");

		UnitMain enemy = null;
		float distance = float.MaxValue;
		// At most 3600 frames; the loop stops once a unit of the player is 1 or more inside the
		// sight range.
		for (int frame = 0; frame < 30 * 120 && distance > MapFog.UnitRange - 1f; frame++)
		{
			Engine.Step();
			if (enemy == null)
				foreach (UnitCommon unit in App.unitsList)
					if (unit is UnitMain && ((UnitMain)unit).playerId == 2 && !((UnitMain)unit).worker) enemy = (UnitMain)unit;
			if (enemy == null) continue;
			Nearest(enemy, out distance);
			// A 3 margin beyond the range keeps units near its edge out of this check.
			if (distance > MapFog.UnitRange + 3f) Assert.False(Shown(enemy));
		}
		Assert.True(distance <= MapFog.UnitRange - 1f);
		// Two frames let the fog catch up before the unit is expected shown.
		Engine.Step();
		Engine.Step();
		Assert.True(Shown(enemy));

		// it goes out of their sight: back to its castle, where none of the player's units is
		enemy.transform.position = Players.castle2.spawnPoint.position;
		Engine.RunSeconds(2.5f);
		Assert.True(Shown(enemy));
		// Hidden by 3.5 s, still shown at 2.5 s: the 3 s rule.
		Engine.RunSeconds(1f);
		Assert.False(Shown(enemy));
		Assert.Empty(Engine.exceptions);
	}

	// the level's FOW object switches the fog on; the FOWUnits of the units out (the castles' workers: their own
	// _isEnabled unset) leave it so
	[Fact]
	public void TheUnitsOutLeaveTheLevelsFogSwitchOn()
	{
		Assert.True(host.Boot().done);
		Assert.True(host.StartLevel(2, 0));
		SkipPreview();
		// Some castle worker carries a FOWUnit, yet the fog stays on.
		Assert.Contains(App.unitsList, unit => unit is UnitMain && ((UnitMain)unit).worker && unit.GetComponent(typeof(FOWUnit)) != null);
		Assert.True(FOW.isEnabled);
		Assert.Empty(Engine.exceptions);
	}
}
