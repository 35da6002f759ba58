/*
 * Fills and drives a sale window, either for a unit upgrade or for a store product, as chosen by
 * the unit flag. Enabling the component calls Show, which reads a stored product sale from
 * PlayerPrefsExt keys and copies its prices and icon into the widgets. ShowUnit is the unit path
 * and destroys the window when no sale applies. buyItem then either buys the stored unit item or
 * hands the stored product id and amount to ShopMain.
 */
using System;
using UnityEngine;
using UnityScript;
using UnityScript.Lang;
using Boo.Lang.Runtime;

[Serializable]
public class HeroSales : MonoBehaviourExt
{
	public Window window;
	public UISprite icon;
	public UILabel costOld;
	public UILabel costNew;
	public bool unit;
	private StorageUnit unitInfo;
	private UnitDataBranchItem unitItem;
	private string id;
	private int currentValue;

	public HeroSales()
	{
		id = string.Empty;
	}

	public override void OnEnable()
	{
		Show();
	}

	public override void OnDisable()
	{
		Hide();
	}

	public virtual void Hide()
	{
	}

	public virtual void ShowUnit(StorageUnit unitInfo)
	{
		this.unitInfo = unitInfo;
		// The window is destroyed unless the unit is an enabled, unbought node whose gold cost is
		// positive and whose required level is positive and no higher than the player's level.
		var destroyWindow = true;
		unitItem = GlobalUnitList.getItemData(this.unitInfo.branch, this.unitInfo.level, this.unitInfo.type);
		if (unitItem != null && unitItem.isBought() == false && unitItem.isEnabledNode())
		{
			PlayerResources upgradeCost = unitItem.getUpgradeCost(unitItem.type, false);
			if (upgradeCost.level > 0 && upgradeCost.gold > 0 && upgradeCost.level <= PlayerInfo.getLevel())
			{
				destroyWindow = false;
				costOld.text = Localization.instance.Get("Menu65").Replace("##", upgradeCost.gold.ToString());
				// Stores the item's path so the sale can be found again under this key.
				PlayerPrefsExt.SetString("Sales.object.key", unitItem.getPath());
			}
		}
		if (window != null && destroyWindow) window.destroy();
	}

	public virtual void Show()
	{
		if (!unit)
		{
			currentValue = 0;
			string productIdentifierOld = PlayerPrefsExt.GetString("Sales.productIdentifierOld", string.Empty);
			string productIdentifierNew = PlayerPrefsExt.GetString("Sales.productIdentifierNew", string.Empty);
			var iconName = PlayerPrefsExt.GetString("Sales.productIdentifierNewIcon", string.Empty);
			var value = PlayerPrefsExt.GetInt("Sales.productIdentifierNewValue", 0);
			// Unless both ids and a positive amount are stored, nothing is shown and currentValue
			// stays 0, so buyItem only hides the window.
			if (!string.IsNullOrEmpty(productIdentifierOld) && !string.IsNullOrEmpty(productIdentifierNew) && value > 0)
			{
				// Prices are read under the shop key of each id; if either is missing, the labels
				// keep their old text.
				var priceOld = PlayerPrefsExt.GetString(RuntimeServices.op_Addition("Shop.price.", Keys.getShopKey(productIdentifierOld)), string.Empty);
				var priceNew = PlayerPrefsExt.GetString(RuntimeServices.op_Addition("Shop.price.", Keys.getShopKey(productIdentifierNew)), string.Empty);
				if (!string.IsNullOrEmpty(priceOld) && !string.IsNullOrEmpty(priceNew) && value > 0)
				{
					costOld.text = priceOld;
					costNew.text = priceNew;
					this.icon.spriteName = iconName;
					// Sets the icon's scale to its size so the sprite is drawn at that size.
					this.icon.transform.localScale = new Vector3(this.icon.size.x, this.icon.size.y, 1f);
					id = productIdentifierNew;
					currentValue = value;
				}
			}
		}
	}

	public virtual void buyItem(GameObject obj)
	{
		if (unit)
		{
			if (unitItem == null)
			{
				if (window != null) window.hide();
			}
			else
			{
				PlayerResources upgradeCost = unitItem.getUpgradeCost(unitItem.type, false);
				// When the purchase fails, the window stays open and the no-money flow runs
				// instead.
				if (UpgradesPlatformUnit.BuyUnitDo(unitItem, upgradeCost))
				{
					if (window != null) window.hide();
				}
				else ShopMain.NoMoney();
			}
		}
		else
		{
			if (currentValue > 0 && !string.IsNullOrEmpty(id))
			{
				// Records the purchase kind, amount and source name in temporary keys before the
				// store call.
				PlayerPrefsExt.SetString("Temp.shop.buyType", "nuts");
				PlayerPrefsExt.SetInt("Temp.shop.value", currentValue);
				PlayerPrefsExt.SetString("Temp.shop.name", "Hero sales");
				ShopMain.instance.buyItem(currentValue, id);
			}
			if (window != null) window.hide();
		}
	}
}
