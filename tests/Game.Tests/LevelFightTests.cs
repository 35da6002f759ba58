using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static GameHost;

// The units' specials in level 2: a unit type given a special in the upgrades menu (SpecialConfig item, bought
// for the type) uses it in the fight: healing its friends, a speed aura on the units around it. And the hit roll.
[Collection("Engine")]
public class LevelFightTests : IDisposable
{
	const string Bar = "/UI Root/Camera/HUD/Buildings/Units/";
	readonly GameHost host = new GameHost();

	public void Dispose()
	{
		host.Dispose();
	}

	// level 2 with unit type 0-0 given a special (always on, value %, radius) in the menu; the preview skipped
	void Play(BuildingUnitSpecial.Type type, float value, float radius)
	{
		Assert.True(host.Boot().done);
		SpecialConfig config = Get<SpecialConfig>("/SpecialConfig");
		SpecialItemConfig item = new GameObject("special").AddComponent<SpecialItemConfig>();
		item.transform.parent = config.transform;
		// 9 is the value saved below under the unit type's pref: that index links the type to this
		// item.
		item.index = 9;
		item.type = type;
		// A chance of 100 makes the special apply every time.
		item.specialChance = 100f;
		item.specialValue = value;
		item.specialRadius = radius;
		item.units = new StorageUnit[0];
		item.linkedItems = new SpecialItemConfig[0];
		// The item goes into a copy of the array, with one element added.
		config.items = new List<SpecialItemConfig>(config.items) { item }.ToArray();
		PlayerPrefsExt.SetInt("Unit0-0.special.item0", 9);
		Assert.True(host.StartLevel(2, 0));
		SkipPreview();
	}

	// a unit of type 0-0 (with the special) and an archer (1-0) beside it
	UnitMain[] Pair()
	{
		Click(Bar + "Button0/Normal/Button");
		Click(Bar + "Button1/Normal/Button");
		Engine.RunSeconds(1f);
		UnitMain[] pair = new UnitMain[2];
		foreach (UnitCommon unit in App.unitsList)
		{
			UnitMain unitMain = unit as UnitMain;
			if (unitMain == null || unitMain.playerId != 1 || unitMain.worker) continue;
			// Branch 0 goes in slot 0 and any other branch in slot 1; a later unit of the same
			// slot replaces the earlier one.
			pair[unitMain.unit.branch == 0 ? 0 : 1] = unitMain;
		}
		Assert.NotNull(pair[0]);
		Assert.NotNull(pair[1]);
		return pair;
	}

	[Fact]
	public void AHealerHealsTheFriendsAroundItWhenItHits()
	{
		Play(BuildingUnitSpecial.Type.HealingFriends, 50f, 40f);
		UnitMain[] pair = Pair();
		UnitMain healer = pair[0], friend = pair[1];
		friend.unit.health.lifes = 20f;
		float most = 0f;
		// Stops at the first heal (a value over 20), when the friend is destroyed (a Unity null),
		// or after 1800 frames.
		for (int frame = 0; frame < 30 * 60 && most <= 20f && friend != null; frame++)
		{
			Engine.Step();
			if (friend != null) most = Mathf.Max(most, friend.unit.health.lifes);
		}
		Assert.Equal(30f, most);   // + 50 % of its 20 lives at the healer's first hit
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void ASpeedAuraStaysOnItsHolderAndTheFriendsInItsRadius()
	{
		Play(BuildingUnitSpecial.Type.AuraSpeed, 50f, 100f);
		// the holder (0-0) and two archers out at other times: each unit checks its auras every 2 s on its own time
		Click(Bar + "Button0/Normal/Button");
		Engine.RunSeconds(1.3f);
		Click(Bar + "Button1/Normal/Button");
		Engine.RunSeconds(0.7f);
		Click(Bar + "Button1/Normal/Button");
		Engine.RunSeconds(5f);
		List<UnitMain> units = new List<UnitMain>();
		foreach (UnitCommon unit in App.unitsList)
			if (unit is UnitMain unitMain && unitMain.playerId == 1 && !unitMain.worker) units.Add(unitMain);
		Assert.Equal(3, units.Count);
		int off = 0;
		for (int frame = 0; frame < 30 * 10; frame++)
		{
			Engine.Step();
			// This counts unit-frames without the aura: a single frame on which a unit loses it
			// fails the test.
			foreach (UnitMain unit in units) if (unit.auraSpeed == 0f) off++;
		}
		Assert.Equal(0, off);
		Assert.Empty(Engine.exceptions);
	}

	// the hit roll (App.isMiss): at agility 1 a roll of 1 in 1..9 misses, one roll in nine
	[Fact]
	public void AHitRollMissesOneRollInNineAtAgilityOne()
	{
		int misses = 0;
		for (int roll = 0; roll < 900; roll++) if (App.isMiss(1)) misses++;
		// 900 rolls at 1 in 9 expect 100 misses; 50 to 150 leaves room for the random roll.
		Assert.InRange(misses, 50, 150);
	}
}
