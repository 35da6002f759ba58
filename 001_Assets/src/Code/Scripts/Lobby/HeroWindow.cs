/*
 * Runs a hero offer inside a Window. For skills it picks a random skill item at step 2 or lower
 * and prices it at a random 15 to 24; for upgrades it picks an enabled, unbought upgrade the
 * player cannot afford and prices it with getHeroCost; the Map type finds no candidates. Start
 * wires the window callbacks and calls refreshWindow, and the unlock and skill-up global events
 * refresh it again while the component is enabled. onDoEvent routes yes to doYes, which charges
 * the gold and applies the offer, and no to doNo. Both answers record today's date, so
 * userWasToday then suppresses further offers.
 */
using System;
using UnityEngine;
using UnityScript;
using UnityScript.Lang;
using Boo.Lang.Runtime;
using System.Collections;
using Boo.Lang;

[Serializable]
public class HeroWindow : MonoBehaviourExt
{
	[Serializable]
	public enum Type
	{
		Skills = 0,
		Upgrades = 1,
		Map = 2,
	}

	/// <summary>
	/// Middle part of the HeroWindow key family: .count, .text.N, .count.no and .text.no.N.
	/// </summary>
	public string localizationKey;
	/// <summary>
	/// Used both to find the container object and to name the per-day date key.
	/// </summary>
	public string containerTag;
	public UILabel textLabel;
	public GameObject cancelButton;
	public GameObject okButton;
	public HeroWindow.Type type;
	public Window window;
	private GameObject container;
	private int cost;
	private UnitDataBranchItem currentUpgradeItem;
	private SkillItem currentSkillItem;
	/// <summary>
	/// Caches each upgrade item's offered price so the counting pass and the picking pass in
	/// refreshValues see the same random value; cleared at every refresh.
	/// </summary>
	private Hashtable heroCosts = new Hashtable();
	private bool _shown;
	/// <summary>
	/// True while an offer is on display; kept equal to window.heroIsSomething.
	/// </summary>
	public bool isSomething;
	public bool inited;

	public HeroWindow()
	{
	}

	public virtual bool shown
	{
		get
		{
			return _shown;
		}
		private set
		{
			_shown = value;
		}
	}

	public override void OnEnable()
	{
		GlobalEventsExt.OnUnitMenuUnlock += new GlobalEventsExt.OnUnitMenuUnlockEventHandler(OnUnitMenuUnlock);
		GlobalEventsExt.OnSkillMenuUp += new GlobalEventsExt.OnSkillMenuUpEventHandler(OnSkillMenuUp);
	}

	public override void OnDisable()
	{
		// Removing a new delegate instance works because delegate equality compares target and
		// method.
		GlobalEventsExt.OnUnitMenuUnlock -= new GlobalEventsExt.OnUnitMenuUnlockEventHandler(OnUnitMenuUnlock);
		GlobalEventsExt.OnSkillMenuUp -= new GlobalEventsExt.OnSkillMenuUpEventHandler(OnSkillMenuUp);
	}

	public virtual void OnUnitMenuUnlock()
	{
		if (type == HeroWindow.Type.Upgrades) refreshWindow();
	}

	public virtual void OnSkillMenuUp()
	{
		if (type == HeroWindow.Type.Skills) refreshWindow();
	}

	public override void Start()
	{
		// Falls back to the Window on the same object; the calls below assume one exists.
		if (window == null) window = (GetComponent(typeof(Window)) as Window);
		window.lockBackground();
		window.setBackgroundInactive();
		window.OnEvent = onDoEvent;
		window.OnShow = onShowEvent;
		container = GameObject.FindWithTag(containerTag);
		refreshWindow();
		// Clears the went-to-shop flag that doYes and doNo read for analytics.
		PlayerPrefsExt.SetInt("Temp.statistic.herowindow.nomoney", 0);
	}

	private void onShowEvent()
	{
		// Until level 3 is completed, the whole window is hidden whenever it is shown.
		if (PlayerPrefsExt.GetInt("Level3Completed", 0) == 0) window.hideAll();
	}

	private void refreshWindow()
	{
		// Only a found offer triggers the opening tween; the no-offer path calls
		// doContentTween(false) itself.
		if (refreshValues()) window.doContentTween(true);
	}

	private bool refreshValues()
	{
		inited = false;
		isSomething = false;
		heroCosts.Clear();
		var textCount = 0;
		var candidateCount = 0;
		// If the count text is not a number, textCount stays 0 and Random.Range(0, 0) returns 0,
		// so text.0 is used.
		int.TryParse(Localization.instance.Get(RuntimeServices.op_Addition(RuntimeServices.op_Addition("HeroWindow.", localizationKey), ".count")), out textCount);
		string message = Localization.instance.Get(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("HeroWindow.", localizationKey), ".text."), UnityEngine.Random.Range(0, textCount)));
		UnitDataBranchItem[] list = null;
		if (type == HeroWindow.Type.Skills)
		{
			SkillItem skillItem = null;
			candidateCount = 0;
			IEnumerator enumerator = container.GetComponentsInChildren(typeof(SkillItem), true).GetEnumerator();
			using (enumerator as IDisposable)
			{
				while (enumerator.MoveNext())
				{
					object item = enumerator.Current;
					if (!(item is SkillItem)) item = RuntimeServices.Coerce(item, typeof(SkillItem));
					skillItem = ((SkillItem) item);
					// Skill items at step 2 or lower are candidates; inactive children are
					// included.
					if (skillItem.currentStep <= 2) candidateCount++;
				}
			}
		}
		if (type == HeroWindow.Type.Upgrades)
		{
			UnitDataBranchItem upgradeItem = null;
			UnitDataBranchType branchType = default(UnitDataBranchType);
			list = ((container.GetComponent(typeof(UpgradesMain)) as UpgradesMain)).getList();
			candidateCount = 0;
			IEnumerator enumerator = list.GetEnumerator();
			using (enumerator as IDisposable)
			{
				while (enumerator.MoveNext())
				{
					object item = enumerator.Current;
					if (!(item is UnitDataBranchItem)) item = RuntimeServices.Coerce(item, typeof(UnitDataBranchItem));
					upgradeItem = ((UnitDataBranchItem) item);
					branchType = upgradeItem.type;
					// An upgrade counts only if it is enabled, not bought, not affordable at its
					// normal cost, and the player's gold is also below its hero price.
					if (upgradeItem.isEnabledNode(branchType) && upgradeItem.isBought(branchType) == false && PlayerInfo.resources.canSpent(upgradeItem.getUpgradeCost(branchType, false), true) == false && PlayerInfo.resources.gold < getHeroCost(upgradeItem)) candidateCount++;
				}
			}
		}
		Misc.StopWidgets(cancelButton);
		Misc.StopWidgets(okButton);
		// Map never counts candidates, so it always takes this branch, as does any offer already
		// answered today.
		if (candidateCount == 0 || userWasToday())
		{
			int.TryParse(Localization.instance.Get(RuntimeServices.op_Addition(RuntimeServices.op_Addition("HeroWindow.", localizationKey), ".count.no")), out textCount);
			textLabel.text = Localization.instance.Get(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("HeroWindow.", localizationKey), ".text.no."), UnityEngine.Random.Range(0, textCount)));
			textLabel.supportEncoding = true;
			window.doContentTween(false);
			window.heroIsSomething = false;
			isSomething = false;
			shown = true;
			inited = true;
			return false;
		}
		else
		{
			// The int overload excludes the maximum, so chosen is 1 to candidateCount; with 3
			// candidates it is 1, 2 or 3, and the second pass stops at that position with the same
			// filter.
			var chosen = UnityEngine.Random.Range(1, candidateCount + 1);
			if (type == HeroWindow.Type.Skills)
			{
				// Int range, so the price is 15 to 24.
				cost = UnityEngine.Random.Range(15, 25);
				SkillItem skillItem = null;
				candidateCount = 0;
				IEnumerator enumerator = container.GetComponentsInChildren(typeof(SkillItem), true).GetEnumerator();
				using (enumerator as IDisposable)
				{
					while (enumerator.MoveNext())
					{
						object item = enumerator.Current;
						if (!(item is SkillItem)) item = RuntimeServices.Coerce(item, typeof(SkillItem));
						skillItem = ((SkillItem) item);
						if (skillItem.currentStep <= 2)
						{
							candidateCount++;
							if (chosen == candidateCount)
							{
								currentSkillItem = skillItem;
								message = message.Replace("##", currentSkillItem.getTitle());
								message = message.Replace("%%", cost.ToString());
								break;
							}
						}
					}
				}
			}
			if (type == HeroWindow.Type.Upgrades)
			{
				UnitDataBranchItem upgradeItem = null;
				UnitDataBranchType branchType = default(UnitDataBranchType);
				candidateCount = 0;
				IEnumerator enumerator = list.GetEnumerator();
				using (enumerator as IDisposable)
				{
					while (enumerator.MoveNext())
					{
						object item = enumerator.Current;
						if (!(item is UnitDataBranchItem)) item = RuntimeServices.Coerce(item, typeof(UnitDataBranchItem));
						upgradeItem = ((UnitDataBranchItem) item);
						branchType = upgradeItem.type;
						if (upgradeItem.isEnabledNode(branchType) && upgradeItem.isBought(branchType) == false && PlayerInfo.resources.canSpent(upgradeItem.getUpgradeCost(branchType, false), true) == false && PlayerInfo.resources.gold < getHeroCost(upgradeItem))
						{
							candidateCount++;
							if (chosen == candidateCount)
							{
								currentUpgradeItem = upgradeItem;
								cost = getHeroCost(upgradeItem);
								message = message.Replace("##", ((LocalizationSystem) currentUpgradeItem).title);
								message = message.Replace("%%", cost.ToString());
								// Switches UpgradesMain to the chosen item so it is on display
								// behind the offer.
								setupUnit();
								break;
							}
						}
					}
				}
			}
			textLabel.text = message;
			textLabel.supportEncoding = true;
			// The coroutine enables the buttons stopped above, so they stay inactive until it
			// runs.
			StartCoroutine(showEffect());
			window.heroIsSomething = true;
			isSomething = true;
			shown = true;
			inited = true;
			return true;
		}
	}

	/// <summary>
	/// Example: gold 10 at required level 5 with player level 5 gives 10 minus 3 or 4, so 7 or 6,
	/// never below 2; at required level 8 with player level 5 it gives 10 plus (5 or 6) times 3, so
	/// 25 or 28.
	/// </summary>
	private int getHeroCost(UnitDataBranchItem item)
	{
		if (heroCosts.ContainsKey(item)) return (int) heroCosts[item];
		PlayerResources upgradeCost = item.getUpgradeCost(item.type, false);
		int heroCost = upgradeCost.gold;
		if (upgradeCost.level <= PlayerInfo.resources.level)
		{
			heroCost -= UnityEngine.Random.Range(3, 5);
			if (heroCost <= 2) heroCost = 2;
		}
		else heroCost += UnityEngine.Random.Range(5, 7) * (upgradeCost.level - PlayerInfo.resources.level);
		heroCosts[item] = heroCost;
		return heroCost;
	}

	private void setupUnit()
	{
		((container.GetComponent(typeof(UpgradesMain)) as UpgradesMain)).SwitchTo(currentUpgradeItem);
	}

	/// <summary>
	/// For skills it waits 2 seconds, plays the item's effect and scrolls the panel by the item's
	/// height plus 100; other types enable the buttons at once.
	/// </summary>
	private IEnumerator showEffect()
	{
		UIDragPanelContents uiDragPanel = container.GetComponent(typeof(UIDragPanelContents)) as UIDragPanelContents;
		float top = 0;
		if (type == HeroWindow.Type.Skills)
		{
			yield return new WaitForSeconds(2f);
			StartCoroutine_Auto(currentSkillItem.showEffectView());
			top = currentSkillItem.transform.parent.parent.localPosition.y + currentSkillItem.transform.localPosition.y;
			uiDragPanel.draggablePanel.SetDragAmount(0, 0, false);
			uiDragPanel.draggablePanel.MoveRelative(new Vector3(0, -top - 100f, 0));
		}
		Misc.StartWidgets(cancelButton);
		Misc.StartWidgets(okButton);
	}

	private void onDoEvent(Window window, string buttonName)
	{
		if (buttonName == "yes") StartCoroutine(doYes());
		if (buttonName == "no") doNo();
	}

	private IEnumerator doYes()
	{
		if (currentSkillItem == null && type == HeroWindow.Type.Skills) yield break;
		// Refuses once an answer has already been recorded today.
		if (userWasToday()) yield break;
		// Without enough gold, the flag marks that the player was sent to the shop, so the next
		// answer is logged as after shop.
		if (PlayerInfo.resources.canSpent(new PlayerResources(0, 0, cost, 0, 0)) == false)
		{
			PlayerPrefsExt.SetInt("Temp.statistic.herowindow.nomoney", 1);
			PlayerPrefsExt.SetString("Temp.shop.name", RuntimeServices.op_Addition("SalesMaster", type.ToString()));
			ShopMain.NoMoney();
			yield break;
		}
		if (PlayerPrefsExt.GetInt("Temp.statistic.herowindow.nomoney", 0) == 1)
		{
			string eventName = "Sales master";
			Hash args = new Hash();
			args.Add("Result", "Yes, after shop");
			Analytics.logEvent(eventName, args);
		}
		else
		{
			string eventName = "Sales master";
			Hash args = new Hash();
			args.Add("Result", "Yes, i have money");
			Analytics.logEvent(eventName, args);
		}
		PlayerPrefsExt.SetInt("Temp.statistic.herowindow.nomoney", 0);
		updateToday();
		if (type == HeroWindow.Type.Skills)
		{
			// Subtracts the price from the service-side ResourcesGold property, re-registers the
			// user, then spends the same gold locally.
			MEService.Service.user.properties.subValue("ResourcesGold", cost);
			MEService.Service.RegisterUser(Skills.onRegisterUser);
			PlayerInfo.spentResources(new PlayerResources(0, 0, cost, 0, 0));
			UnityEngine.Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition(currentSkillItem.currentStep, "<"), currentSkillItem.maxSteps));
			// Raises the skill one step at a time to maxSteps, saving each step, 0.1 seconds
			// apart.
			while (currentSkillItem.currentStep < currentSkillItem.maxSteps)
			{
				currentSkillItem.addValue();
				currentSkillItem.save();
				currentSkillItem.updateValues();
				yield return new WaitForSeconds(0.1f);
			}
		}
		if (type == HeroWindow.Type.Upgrades)
		{
			((container.GetComponent(typeof(UpgradesMain)) as UpgradesMain)).UnlockCurrentUnit(new PlayerResources(0, 0, cost, 0, 0));
		}
		window.doContentTween(false);
		// Since userWasToday is now true, this always takes the no-offer path.
		refreshValues();
		PlayerPrefs.Save();
		window.heroIsSomething = false;
		isSomething = false;
		// Reset here because refreshValues had set shown to true.
		shown = false;
	}

	private void doNo()
	{
		if (PlayerPrefsExt.GetInt("Temp.statistic.herowindow.nomoney", 0) == 1)
		{
			string eventName = "Sales master";
			Hash args = new Hash();
			args.Add("Result", "No, after shop");
			Analytics.logEvent(eventName, args);
		}
		else
		{
			string eventName = "Sales master";
			Hash args = new Hash();
			args.Add("Result", "No, thanks");
			Analytics.logEvent(eventName, args);
		}
		PlayerPrefsExt.SetInt("Temp.statistic.herowindow.nomoney", 0);
		updateToday();
		window.doContentTween(false);
		refreshValues();
		window.heroIsSomething = false;
		isSomething = false;
		shown = false;
	}

	/// <summary>
	/// Counts as already seen during the first two loads, before levels 1 and 2 are completed, or
	/// without a stored System.date; otherwise it compares the date stored for this containerTag.
	/// </summary>
	private bool userWasToday()
	{
		var wasToday = 0;
		if (PlayerPrefsExt.GetInt("LoadCounter", 0) <= 2) wasToday = 1;
		 else if (PlayerPrefsExt.GetInt("Level1Completed", 0) == 0) wasToday = 1;
		 else if (PlayerPrefsExt.GetInt("Level2Completed", 0) == 0) wasToday = 1;
		 else
		{
			string currentDate = PlayerPrefsExt.GetString("System.date", string.Empty);
			wasToday = currentDate == string.Empty ? 1 : (PlayerPrefsExt.GetString(RuntimeServices.op_Addition("System.currentDate.", containerTag), string.Empty) == currentDate ? 1 : 0);
		}
		return wasToday != 0;
	}

	private void updateToday()
	{
		string currentDate = PlayerPrefsExt.GetString("System.date", string.Empty);
		if (currentDate == string.Empty) return;
		PlayerPrefsExt.SetString(RuntimeServices.op_Addition("System.currentDate.", containerTag), currentDate);
		// Saves at once, so the answer survives even if the game stops before doYes reaches its
		// own save.
		PlayerPrefs.Save();
	}
}
