/*
 * When its Window is hidden, opens a HeroSales window at most once per stored date for this
 * containerTag, and only if a product sale and both its prices are stored. The per-day check
 * counts as already seen during the first two loads, before levels 1 and 2 are completed, or when
 * no System.date is stored. updateToday is set as the sales window's OnHide and records the date,
 * so later calls skip.
 */
using System;
using UnityEngine;
using UnityScript;
using UnityScript.Lang;
using Boo.Lang.Runtime;

[Serializable]
public class HeroSalesWindow : MonoBehaviourExt
{
	public string containerTag;

	public HeroSalesWindow()
	{
		containerTag = string.Empty;
	}

	public virtual void OnHide(Window obj)
	{
		if (userWasToday()) return;
		string productIdentifierOld = PlayerPrefsExt.GetString("Sales.productIdentifierOld", string.Empty);
		string productIdentifierNew = PlayerPrefsExt.GetString("Sales.productIdentifierNew", string.Empty);
		var icon = PlayerPrefsExt.GetString("Sales.productIdentifierNewIcon", string.Empty);
		var value = PlayerPrefsExt.GetInt("Sales.productIdentifierNewValue", 0);
		if (!string.IsNullOrEmpty(productIdentifierOld) && !string.IsNullOrEmpty(productIdentifierNew) && value > 0)
		{
			// Here prices are read under the raw product id appended to Shop.price.
			var priceOld = PlayerPrefsExt.GetString(RuntimeServices.op_Addition("Shop.price.", productIdentifierOld), string.Empty);
			var priceNew = PlayerPrefsExt.GetString(RuntimeServices.op_Addition("Shop.price.", productIdentifierNew), string.Empty);
			if (!string.IsNullOrEmpty(priceOld) && !string.IsNullOrEmpty(priceNew))
			{
				var salesWindow = Windows.createWindow(Windows.Type.HeroSales, new UnityScript.Lang.Array());
				salesWindow.lockBackground();
				salesWindow.setBackgroundInactive();
				salesWindow.OnHide = updateToday;
				salesWindow.show();
			}
		}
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
			// Example: with System.date D and System.currentDate plus containerTag also D, the
			// result is true; any other stored value gives false.
			wasToday = currentDate == string.Empty ? 1 : (PlayerPrefsExt.GetString(RuntimeServices.op_Addition("System.currentDate.", containerTag), string.Empty) == currentDate ? 1 : 0);
		}
		return wasToday != 0;
	}

	private void updateToday()
	{
		string currentDate = PlayerPrefsExt.GetString("System.date", string.Empty);
		// Without a date nothing is recorded, which matches userWasToday treating a missing date
		// as already seen.
		if (currentDate == string.Empty) return;
		PlayerPrefsExt.SetString(RuntimeServices.op_Addition("System.currentDate.", containerTag), currentDate);
	}
}
