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

	public string localizationKey;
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
	private Hashtable heroCosts = new Hashtable();
	private bool _shown;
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
		if (window == null) window = (GetComponent(typeof(Window)) as Window);
		window.lockBackground();
		window.setBackgroundInactive();
		window.OnEvent = onDoEvent;
		window.OnShow = onShowEvent;
		container = GameObject.FindWithTag(containerTag);
		refreshWindow();
		PlayerPrefsExt.SetInt("Temp.statistic.herowindow.nomoney", 0);
	}

	private void onShowEvent()
	{
		if (PlayerPrefsExt.GetInt("Level3Completed", 0) == 0) window.hideAll();
	}

	private void refreshWindow()
	{
		if (refreshValues()) window.doContentTween(true);
	}

	private bool refreshValues()
	{
		inited = false;
		isSomething = false;
		heroCosts.Clear();
		var counter = 0;
		var currentSkillCost = 0;
		int.TryParse(Localization.instance.Get(RuntimeServices.op_Addition(RuntimeServices.op_Addition("HeroWindow.", localizationKey), ".count")), out counter);
		string text = Localization.instance.Get(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("HeroWindow.", localizationKey), ".text."), UnityEngine.Random.Range(0, counter)));
		UnitDataBranchItem[] list = null;
		if (type == HeroWindow.Type.Skills)
		{
			SkillItem skillItem = null;
			currentSkillCost = 0;
			IEnumerator enumerator = container.GetComponentsInChildren(typeof(SkillItem), true).GetEnumerator();
			using (enumerator as IDisposable)
			{
				while (enumerator.MoveNext())
				{
					object item = enumerator.Current;
					if (!(item is SkillItem)) item = RuntimeServices.Coerce(item, typeof(SkillItem));
					skillItem = ((SkillItem) item);
					if (skillItem.currentStep <= 2) currentSkillCost++;
				}
			}
		}
		if (type == HeroWindow.Type.Upgrades)
		{
			UnitDataBranchItem upgradeItem = null;
			UnitDataBranchType branchType = default(UnitDataBranchType);
			list = ((container.GetComponent(typeof(UpgradesMain)) as UpgradesMain)).getList();
			currentSkillCost = 0;
			IEnumerator enumerator2 = list.GetEnumerator();
			using (enumerator2 as IDisposable)
			{
				while (enumerator2.MoveNext())
				{
					object item2 = enumerator2.Current;
					if (!(item2 is UnitDataBranchItem)) item2 = RuntimeServices.Coerce(item2, typeof(UnitDataBranchItem));
					upgradeItem = ((UnitDataBranchItem) item2);
					branchType = upgradeItem.type;
					if (upgradeItem.isEnabledNode(branchType) && upgradeItem.isBought(branchType) == false && PlayerInfo.resources.canSpent(upgradeItem.getUpgradeCost(branchType, false), true) == false && PlayerInfo.resources.gold < getHeroCost(upgradeItem)) currentSkillCost++;
				}
			}
		}
		Misc.StopWidgets(cancelButton);
		Misc.StopWidgets(okButton);
		if (currentSkillCost == 0 || userWasToday())
		{
			int.TryParse(Localization.instance.Get(RuntimeServices.op_Addition(RuntimeServices.op_Addition("HeroWindow.", localizationKey), ".count.no")), out counter);
			textLabel.text = Localization.instance.Get(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("HeroWindow.", localizationKey), ".text.no."), UnityEngine.Random.Range(0, counter)));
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
			var tmp = UnityEngine.Random.Range(1, currentSkillCost + 1);
			if (type == HeroWindow.Type.Skills)
			{
				cost = UnityEngine.Random.Range(15, 25);
				SkillItem skillItem = null;
				currentSkillCost = 0;
				IEnumerator enumerator3 = container.GetComponentsInChildren(typeof(SkillItem), true).GetEnumerator();
				using (enumerator3 as IDisposable)
				{
					while (enumerator3.MoveNext())
					{
						object item3 = enumerator3.Current;
						if (!(item3 is SkillItem)) item3 = RuntimeServices.Coerce(item3, typeof(SkillItem));
						skillItem = ((SkillItem) item3);
						if (skillItem.currentStep <= 2)
						{
							currentSkillCost++;
							if (tmp == currentSkillCost)
							{
								currentSkillItem = skillItem;
								text = text.Replace("##", currentSkillItem.getTitle());
								text = text.Replace("%%", cost.ToString());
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
				currentSkillCost = 0;
				IEnumerator enumerator4 = list.GetEnumerator();
				using (enumerator4 as IDisposable)
				{
					while (enumerator4.MoveNext())
					{
						object item4 = enumerator4.Current;
						if (!(item4 is UnitDataBranchItem)) item4 = RuntimeServices.Coerce(item4, typeof(UnitDataBranchItem));
						upgradeItem = ((UnitDataBranchItem) item4);
						branchType = upgradeItem.type;
						if (upgradeItem.isEnabledNode(branchType) && upgradeItem.isBought(branchType) == false && PlayerInfo.resources.canSpent(upgradeItem.getUpgradeCost(branchType, false), true) == false && PlayerInfo.resources.gold < getHeroCost(upgradeItem))
						{
							currentSkillCost++;
							if (tmp == currentSkillCost)
							{
								currentUpgradeItem = upgradeItem;
								cost = getHeroCost(upgradeItem);
								text = text.Replace("##", ((LocalizationSystem) currentUpgradeItem).title);
								text = text.Replace("%%", cost.ToString());
								setupUnit();
								break;
							}
						}
					}
				}
			}
			textLabel.text = text;
			textLabel.supportEncoding = true;
			StartCoroutine(showEffect());
			window.heroIsSomething = true;
			isSomething = true;
			shown = true;
			inited = true;
			return true;
		}
	}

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
		if (userWasToday()) yield break;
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
			string eventName2 = "Sales master";
			Hash args2 = new Hash();
			args2.Add("Result", "Yes, i have money");
			Analytics.logEvent(eventName2, args2);
		}
		PlayerPrefsExt.SetInt("Temp.statistic.herowindow.nomoney", 0);
		updateToday();
		if (type == HeroWindow.Type.Skills)
		{
			MEService.Service.user.properties.subValue("ResourcesGold", cost);
			MEService.Service.RegisterUser(Skills.onRegisterUser);
			PlayerInfo.spentResources(new PlayerResources(0, 0, cost, 0, 0));
			UnityEngine.Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition(currentSkillItem.currentStep, "<"), currentSkillItem.maxSteps));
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
		refreshValues();
		PlayerPrefs.Save();
		window.heroIsSomething = false;
		isSomething = false;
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
			string eventName2 = "Sales master";
			Hash args2 = new Hash();
			args2.Add("Result", "No, thanks");
			Analytics.logEvent(eventName2, args2);
		}
		PlayerPrefsExt.SetInt("Temp.statistic.herowindow.nomoney", 0);
		updateToday();
		window.doContentTween(false);
		refreshValues();
		window.heroIsSomething = false;
		isSomething = false;
		shown = false;
	}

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
		return (int) wasToday != 0;
	}

	private void updateToday()
	{
		string currentDate = PlayerPrefsExt.GetString("System.date", string.Empty);
		if (currentDate == string.Empty) return;
		PlayerPrefsExt.SetString(RuntimeServices.op_Addition("System.currentDate.", containerTag), currentDate);
		PlayerPrefs.Save();
	}
}
