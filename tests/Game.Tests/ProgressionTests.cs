/*
 * Exercises progression features through GameHost. Each test seeds saved progress with Progress,
 * or with LaterDay for a returning player, before host.Boot. It then sends OnClick to menu objects
 * and advances the engine with RunSeconds or Run. Gold is checked in PlayerInfo.resources, in the
 * service account's ResourcesGold and in prefs. Daily offers record the server date under
 * "System.currentDate." plus their tag, and a second try the same day changes nothing. The last
 * test uses PlayerResources alone without booting; the others end by requiring Engine.exceptions
 * to be empty.
 */
using System;
using UnityEngine;
using Xunit;
using static GameHost;

// Skills, the player level, the upgrades menu, unit special items, the sales master, hero sales and
// daily free resources through the example's menu scenes.
[Collection("Engine")]
public class ProgressionTests : IDisposable
{
	/// <summary>
	/// xUnit creates a new instance for each test, giving each one a fresh host.
	/// </summary>
	readonly GameHost host = new GameHost();

	public void Dispose()
	{
		host.Dispose();
	}

	/// <summary>
	/// Returns the first SkillItem in the scene with this key, or null when none matches.
	/// </summary>
	static SkillItem Skill(string key)
	{
		foreach (SkillItem item in UnityEngine.Object.FindObjectsOfType(typeof(SkillItem)))
			if (item.key == key) return item;
		return null;
	}

	[Fact]
	public void SpendingSkillPointsUpgradesTheSkillUntilThePointsRunOut()
	{
		// Progress runs before Boot so the seeded points are already there when the menu loads.
		Progress("PlayerLevelPoints", 3);
		Assert.True(host.Boot().done);
		SkillItem skill = Skill("units.cost");

		skill.buttonObject.SendMessage("OnClick");
		skill.buttonObject.SendMessage("OnClick");
		// Steps 1 and 2 cost 1 point each, so 3 points fall to 1.
		Assert.Equal(2, skill.currentStep);
		Assert.Equal(1, Skills.getLevelPoints());
		Assert.Equal(6, PlayerPrefsExt.GetIntSecure("Skills.units.cost.value", 0));
		Assert.Equal("2 / 10", skill.progressLabel.text);
		// The cost label shows the next step's price of 2, which is more than the 1 point left.
		Assert.Equal("2", skill.costLabel.text);

		skill.buttonObject.SendMessage("OnClick");   // the third step costs 2 points: only 1 left
		Assert.Equal(2, skill.currentStep);
		Assert.Equal(1, Skills.getLevelPoints());
		Assert.Equal(6, PlayerPrefsExt.GetIntSecure("Skills.units.cost.value", 0));
		Assert.Empty(Engine.exceptions);
	}

	// MenuContents' tab click on the upgrades panel (UIPanelController.SetActive), then the unit's 3D model clicked
	static UpgradesPlatformUnit OpenUpgradesUnit(string uid)
	{
		// SetActive runs as a coroutine given 2 seconds. The loop keeps the last unit of type Unit
		// with this uid. The last child of spawnPoint is clicked to open the unit's window, and if
		// no unit matches, unit is null and the click throws.
		UIPanelController panel = Get<UIPanelController>("/Menu/Upgrades");
		panel.StartCoroutine(panel.SetActive());
		Engine.RunSeconds(2f);
		UpgradesPlatformUnit unit = null;
		foreach (UpgradesPlatformUnit u in UnityEngine.Object.FindObjectsOfType(typeof(UpgradesPlatformUnit)))
			if (u.item != null && u.item.type == UnitDataBranchType.Unit && u.item.getUniqueId() == uid) unit = u;
		unit.spawnPoint.GetChild(unit.spawnPoint.childCount - 1).gameObject.SendMessage("OnClick");
		Engine.RunSeconds(1f);
		return unit;
	}

	/// <summary>
	/// The in-game gold, which tests compare with the service account's copy.
	/// </summary>
	static int gold { get { return PlayerInfo.resources.gold; } }

	[Fact]
	public void BuyingAUnitInTheUpgradesMenuSpendsGoldAndUnlocksIt()
	{
		// 150 gold minus unit 0-1's unlock cost of 100 leaves 50.
		Progress("ResourcesGold", 150);
		Assert.True(host.Boot().done);
		int unlocks = 0;
		GlobalEventsExt.OnUnitMenuUnlockEventHandler count = delegate { unlocks++; };
		// OnUnitMenuUnlock is static, so the counter is removed in finally whatever the test's
		// outcome.
		GlobalEventsExt.OnUnitMenuUnlock += count;
		try
		{
			UpgradesPlatformUnit unit = OpenUpgradesUnit("0-1");
			Assert.Equal("0-1", PlayerPrefsExt.GetString("Upgrades.selected.unit.uid", string.Empty));
			Assert.Equal(100, PlayerPrefsExt.GetInt("Upgrades.selected.unlockCost", 0));
			Window window = unit.platform.main.window;
			Assert.True(window.mainButton.gameObject.activeInHierarchy);

			window.mainButton.gameObject.SendMessage("OnClick");
			Assert.Equal(1, PlayerPrefsExt.GetInt("Unit_0-1", 0));
			Assert.Equal(50, gold);
			Assert.Equal(50, (int)MEService.Service.user.properties.getValue("ResourcesGold"));
			Assert.Equal(1, unlocks);
			// The buy button is hidden once the unit is owned.
			Assert.False(window.mainButton.gameObject.activeSelf);
		}
		finally { GlobalEventsExt.OnUnitMenuUnlock -= count; }
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void AUnitThatCannotBeBoughtTakesNoGold()
	{
		// 80 gold is below the cost of 100.
		Progress("ResourcesGold", 80);
		Assert.True(host.Boot().done);
		UpgradesPlatformUnit unit = OpenUpgradesUnit("0-1");

		unit.platform.main.window.mainButton.gameObject.SendMessage("OnClick");   // costs 100
		Assert.Equal(0, PlayerPrefsExt.GetInt("Unit_0-1", 0));
		Assert.Equal(80, gold);
		// The shop opens instead of a purchase being made.
		Assert.NotNull(GameObject.Find("/" + Windows.Type.Shop));                  // the no-money shop window

		// The unit is refused even at a 30-gold cost that the 80 held would cover, so its price is
		// not the reason.
		UnitDataBranchItem free = GlobalUnitList.getItemData(0, 0, UnitDataBranchType.Unit);   // bought already (free)
		Assert.False(UpgradesPlatformUnit.BuyUnitDo(free, free.getUpgradeCost(free.type, false)));
		PlayerResources cost = new PlayerResources();
		cost.defaultGold = 30;
		Assert.False(UpgradesPlatformUnit.BuyUnitDo(free, cost));
		Assert.Equal(80, gold);
		Assert.Equal(80, (int)MEService.Service.user.properties.getValue("ResourcesGold"));
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void AUnitBuysASpecialItemOnceLevel10IsWon()
	{
		// With 100 gold, an owned unit and level 10 won, the first special slot shows "plus".
		Progress("ResourcesGold", 100);
		Progress("Unit_0-1", 1);
		Progress("Level10Completed", 1);
		Assert.True(host.Boot().done);
		UpgradesPlatformUnit unit = OpenUpgradesUnit("0-1");
		UpgradesSpecial special = unit.platform.main.upgradesSpecial;
		UpgradesSpecialItem slot = special.uiTable.transform.Find("SpecialItem01").GetComponent(typeof(UpgradesSpecialItem)) as UpgradesSpecialItem;
		Assert.Equal("plus", slot.icon.spriteName);

		slot.gameObject.SendMessage("OnClick");
		Engine.RunSeconds(0.5f);
		UpgradesSpecialShop shop = UnityEngine.Object.FindObjectOfType(typeof(UpgradesSpecialShop)) as UpgradesSpecialShop;
		Transform crit = shop.transform.Find("specialCrit");
		crit.Find("Buy").gameObject.SendMessage("OnClick");
		Engine.RunSeconds(0.5f);

		Assert.Equal(1, PlayerPrefsExt.GetInt("Unit0-1.special.item0", 0));
		// The crit item costs 40 (100 becomes 60). It fills slot 0 and takes its sprite, and the
		// shop window's second child is hidden.
		Assert.Equal(60, gold);
		Assert.Equal("specialCrit", slot.icon.spriteName);
		Assert.False(shop.window.gameObject.transform.GetChild(1).gameObject.activeSelf);

		// the owned unit's window has no close button: a click beside it (LockBack) leaves it
		Window window = unit.platform.main.window;
		Assert.False(window.cancelButton.gameObject.activeSelf);
		special.lockBack.SendMessage("OnClick");
		Engine.RunSeconds(1f);
		Assert.False(window.tweenObject.gameObject.activeSelf);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void SpecialItemSlotsStayClosedBeforeLevel10()
	{
		// Level 10 is not won here.
		Progress("ResourcesGold", 100);
		Progress("Unit_0-1", 1);
		Assert.True(host.Boot().done);
		UpgradesPlatformUnit unit = OpenUpgradesUnit("0-1");
		UpgradesSpecialItem slot = unit.platform.main.upgradesSpecial.uiTable.transform.Find("SpecialItem01").GetComponent(typeof(UpgradesSpecialItem)) as UpgradesSpecialItem;
		// The slot shows "empty", and clicking it opens no shop and spends nothing.
		Assert.Equal("empty", slot.icon.spriteName);

		slot.gameObject.SendMessage("OnClick");
		Engine.RunSeconds(0.5f);
		Assert.Null(UnityEngine.Object.FindObjectOfType(typeof(UpgradesSpecialShop)));
		Assert.Equal(100, gold);
		Assert.Empty(Engine.exceptions);
	}

	// a player back on a later day: LoadCounter past the first two starts, levels 1-3 won, the server's date known
	static void LaterDay(int gold)
	{
		// LaterDay must run before Boot. A known server date gives the daily offers a day to
		// record.
		Progress("ResourcesGold", gold);
		PlayerPrefs.SetInt("LoadCounter", 5);
		PlayerPrefs.SetInt("Level2Completed", 1);
		PlayerPrefs.SetInt("Level3Completed", 1);
		PlayerPrefs.SetString("System.date", "2024-06-01");
	}

	static int Maxed()
	{
		// Counts the skills at step 10, the step the sales master raises a skill to.
		int count = 0;
		foreach (string key in MenuProgression.skills) if (Skill(key).currentStep == 10) count++;
		return count;
	}

	[Fact]
	public void SignInSetsThePlayerLevelFromTheGems()
	{
		Progress("ResourcesGems", 150);          // levels at 45 and 140 gems
		Progress("PlayerLevelPoints", 20);       // the points those levels gave, kept by the backend
		Assert.True(host.Boot().done);

		// 150 gems is at least 140 but short of the level-3 threshold, so the level is 2. The next
		// target is getLevelGems(3).
		Assert.Equal(2, PlayerInfo.getLevel());
		Assert.Equal(2, PlayerInfo.resources.level);
		Assert.Equal(10, PlayerPrefsExt.GetIntSecure("PlayerSkillPoints", -1));
		Assert.Equal(PlayerInfo.getLevelGems(3), PlayerPrefsExt.GetIntSecure("PlayerLevelNextGems", -1));
		Assert.Equal(20, Skills.getLevelPoints());    // no points given twice for levels the backend knows
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void TheSalesMasterMaxesASkillForGoldOnceADay()
	{
		LaterDay(100);
		Assert.True(host.Boot().done);
		HeroWindow master = Get<HeroWindow>("/Menu/Skills/SalesMasterSkills");
		// isSomething is true while an offer is open.
		Assert.True(master.isSomething);
		string offer = Localization.instance.Get("HeroWindow.Skills.text.0");   // the offer, its skill (##) and price (%%) filled in
		Assert.StartsWith(offer.Substring(0, offer.IndexOf("##")), master.textLabel.text);
		Assert.DoesNotContain("%%", master.textLabel.text);
		Engine.RunSeconds(2.5f);   // the offer's effect, then its buttons work

		master.okButton.SendMessage("OnClick");
		Engine.RunSeconds(2f);
		Assert.Equal(1, Maxed());
		// The price comes out between 15 and 24. The service account holds the same reduced gold.
		int cost = 100 - gold;
		Assert.InRange(cost, 15, 24);
		Assert.Equal(gold, (int)MEService.Service.user.properties.getValue("ResourcesGold"));
		Assert.Equal("2024-06-01", PlayerPrefsExt.GetString("System.currentDate." + MenuProgression.skillsTag, string.Empty));
		// A day's purchase records the date and closes the offer.
		Assert.False(master.isSomething);

		master.okButton.SendMessage("OnClick");   // the same day: nothing more
		Engine.RunSeconds(2f);
		Assert.Equal(1, Maxed());
		Assert.Equal(100 - cost, gold);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void TheSalesMasterWithoutEnoughGoldOpensTheShop()
	{
		// 10 gold cannot pay for the offer.
		LaterDay(10);
		Assert.True(host.Boot().done);
		HeroWindow master = Get<HeroWindow>("/Menu/Skills/SalesMasterSkills");
		Engine.RunSeconds(2.5f);

		master.okButton.SendMessage("OnClick");
		Engine.RunSeconds(1f);
		Assert.Equal(0, Maxed());
		Assert.Equal(10, gold);
		Assert.NotNull(GameObject.Find("/" + Windows.Type.Shop));
		// No date is written, so the offer stays open for the day.
		Assert.Equal(string.Empty, PlayerPrefsExt.GetString("System.currentDate." + MenuProgression.skillsTag, string.Empty));
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void TheUpgradesSalesMasterSellsATowerAboveThePlayersLevelAfterTheShop()
	{
		Progress("ResourcesGems", 800);          // player level 5, the knights and the ballista bought:
		Progress("Unit_2-1", 1);                 // only ballista II (tower 3-1, level 6, 700 gold) is offered
		Progress("Unit_2-2", 1);
		Progress("Tower_3-0", 1);
		LaterDay(700);
		Assert.True(host.Boot().done);
		UIPanelController panel = Get<UIPanelController>("/Menu/Upgrades");
		panel.StartCoroutine(panel.SetActive());
		Engine.RunSeconds(2f);
		HeroWindow master = Get<HeroWindow>("/Menu/Upgrades/Main/SalesMasterUpgrades");
		// The upgrades master appears only after the upgrades panel has opened.
		Assert.True(master.isSomething);
		string offer = master.textLabel.text;
		Assert.Contains(Localization.instance.Get("Tower_3-1.title"), offer);

		master.okButton.SendMessage("OnClick");   // 700 gold: less than his price
		Engine.RunSeconds(1f);
		Assert.NotNull(GameObject.Find("/" + Windows.Type.Shop));
		// 10 tap points raise 700 to 710. The earned window's ok is then clicked to close it.
		TapjoyPlugin.EarnTapPointsForTest(10);    // gold from the offer wall
		Engine.Run(3);
		Click("/" + Windows.Type.EarnedNuts + "/Content/ok");
		Engine.Run(2);

		master.okButton.SendMessage("OnClick");
		Engine.RunSeconds(1f);
		Assert.Equal(1, PlayerPrefsExt.GetInt("Tower_3-1", 0));
		// The purchase leaves the player level at 5.
		Assert.Equal(5, PlayerInfo.getLevel());
		Assert.InRange(710 - gold, 705, 706);     // 700 and 5-6 gold for the level he skips
		Assert.Contains("for " + (710 - gold) + " gold", offer);
		Assert.Equal("2024-06-01", PlayerPrefsExt.GetString("System.currentDate." + MenuProgression.upgradesTag, string.Empty));
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void TheLevelWindowSellsTheRecommendedUnit()
	{
		Progress("ResourcesGold", 300);
		Progress("ResourcesGems", 300);          // player level 3: unit 1-1 (200 gold) may be bought
		Assert.True(host.Boot().done);
		Click("/Menu/MapScroll/LevelMap/Point1/Button");   // map 1, never won
		Engine.RunSeconds(1f);
		Window sale = Shown(Windows.Type.HeroSalesUnit);
		// The old price line shows Menu65 with 200 in place of "##".
		Assert.Equal(Localization.instance.Get("Menu65").Replace("##", "200"), (sale.GetComponent(typeof(HeroSales)) as HeroSales).costOld.text);

		sale.mainButton.gameObject.SendMessage("OnClick");
		Engine.Run(2);
		Assert.Equal(1, PlayerPrefsExt.GetInt("Unit_1-1", 0));
		// 300 − 200 = 100 gold, and Shown returns null once the sale window is closed.
		Assert.Equal(100, gold);
		Assert.Null(Shown(Windows.Type.HeroSalesUnit));
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void TheFreeResourcesWindowGivesGoldOncePerServerDay()
	{
		// 10 gold to start with.
		LaterDay(10);
		Assert.True(host.Boot().done);
		UIPanelController panel = Get<UIPanelController>("/Menu/FreeResources");
		panel.StartCoroutine(panel.SetActive());
		Engine.RunSeconds(1f);
		GameObject ok = GameObject.Find("/" + Windows.Type.HeroFreeNuts + "/Content/ok");
		Assert.NotNull(ok);

		ok.SendMessage("OnClick");
		Engine.RunSeconds(1f);
		// The free gift adds 10 (10 becomes 20), and the date is recorded under HeroFreeNuts.
		Assert.Equal(20, gold);
		Assert.Equal(20, (int)MEService.Service.user.properties.getValue("ResourcesGold"));
		Assert.Equal("2024-06-01", PlayerPrefsExt.GetString("System.currentDate." + Windows.Type.HeroFreeNuts, string.Empty));

		panel.StartCoroutine(panel.SetActive());   // opened again the same day
		Engine.RunSeconds(1f);
		// The same day, the window has no ok button and the gold stays at 20.
		Assert.Null(GameObject.Find("/" + Windows.Type.HeroFreeNuts + "/Content/ok"));
		Assert.Equal(20, gold);
		Assert.Empty(Engine.exceptions);
	}

	// the resources' arithmetic behind the level's costs: a cost canSpent approves is spent whole, gems
	// included, and a difference of two costs keeps their mana though it has no mana cap
	[Fact]
	public void AnApprovedCostIsSpentWholeAndADifferenceKeepsEachResource()
	{
		PlayerResources cost = new PlayerResources(50, 10, 30, 45, 0);
		PlayerResources purse = new PlayerResources(100, 40, 100, 100, 0);
		Assert.True(purse.canSpent(cost));
		purse.spent(cost);
		// The first four constructor values map to wood, mana, gold and gems: 100−50=50, 40−10=30,
		// 100−30=70 and 100−45=55.
		Assert.Equal(new[] { 50, 30, 70, 55 }, new[] { purse.wood, purse.mana, purse.gold, purse.gems });

		// difference on the same figures yields the same four values, mana included.
		PlayerResources left = PlayerResources.difference(new PlayerResources(100, 40, 100, 100, 0), cost);
		Assert.Equal(new[] { 50, 30, 70, 55 }, new[] { left.wood, left.mana, left.gold, left.gems });
	}
}
