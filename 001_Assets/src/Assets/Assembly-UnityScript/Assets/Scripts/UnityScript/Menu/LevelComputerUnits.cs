/*
 * Fills a sliding panel with icons for the bot units of the selected level and difficulty. onEvent
 * starts updateItems, which first offers a recommended-unit sale window on a never-played level.
 * It then slides the panel shut and waits, clears the old icons, loads one icon prefab per unit,
 * relayouts the table and slides the panel open. The iteration counter lets only the latest of
 * several quick calls rebuild.
 */
using UnityEngine;
using System;
using System.Collections;
using Boo.Lang.Runtime;
using Boo.Lang;

[Serializable]
public class LevelComputerUnits : MonoBehaviourExt
{
	public UITable table;

	public Transform slider;

	public Vector3 closedVector;

	public Vector3 openedVector;

	private Window recommendedUnitWindow;

	/// <summary>
	/// Generation counter; each updateItems run bumps it and compares it after its wait.
	/// </summary>
	private int iteration = 0;

	public LevelComputerUnits()
	{
	}

	public override void Awake()
	{
		OnShow();
	}

	public virtual void onEvent(GameObject obj)
	{
		StartCoroutine(this.updateItems());
	}

	public virtual void OnShow()
	{
		slider.localPosition = closedVector;
	}

	public virtual void OnHide()
	{
		TweenPosition.Begin(slider.gameObject, 0.2f, closedVector);
	}

	private IEnumerator updateItems()
	{
		int levelId =
		PlayerPrefsExt.GetInt
		(
			"SelectedLevel",
			0
		)
		;
		int levelDif =
		PlayerPrefsExt.GetInt
		(
			"LevelDifficulty",
			0
		)
		;
		// A play time of zero marks a level not yet played; any earlier recommendation window is
		// hidden before a new one is made.
		if (Skills.getPlayTime(levelId, levelDif) == 0)
		{
			StorageUnit recommendedUnit = HeroMap.SearchUnit(levelId, levelDif);
			if (!RuntimeServices.EqualityOperator(recommendedUnit, null))
			{
				if (this.recommendedUnitWindow != null)
				{
					this.recommendedUnitWindow.hide();
				}
				this.recommendedUnitWindow = Windows.createWindow(Windows.Type.HeroSalesUnit, new object[] {});
				HeroSales heroSales = this.recommendedUnitWindow.GetComponent(typeof(HeroSales)) as HeroSales;
				heroSales.ShowUnit(recommendedUnit);
				this.recommendedUnitWindow.lockBackground();
				this.recommendedUnitWindow.setBackgroundInactive();
				this.recommendedUnitWindow.show();
				heroSales = null;
				recommendedUnit = null;
			}
		}
		TweenPosition.Begin(slider.gameObject, 0.2f, closedVector);
		iteration = (iteration + 1);
		int startedIteration = iteration;
		yield return new WaitForSeconds(0.5f);
		// Example: call A sets 1, call B sets 2 during A's wait; A sees 2 ≠ 1 and stops, so only B
		// rebuilds.
		if (iteration != startedIteration)
		{
			yield break;
		}
		// The search includes inactive objects and this transform itself; the parent test keeps
		// direct children only.
		UnityEngine.Component[] children = this.transform.GetComponentsInChildren(typeof(Transform), true);
		for (int i = 0; i < children.Length; i++)
		{
			UnityEngine.Component child = children[i];
			if ((((Transform)child).parent == this.transform))
			{
				UnityEngine.Object.Destroy(child.gameObject);
			}
		}
		// Waits a frame because Destroy takes effect at the end of the frame, so the old icons are
		// gone before the table is laid out again.
		yield return null;
		MapItem mapItem = Maps.getMapInfo(levelId);
		StorageUnit[] units = null;
		// Only difficulties 0 to 3 select a unit list.
		if (levelDif == 0)
		{
			units = mapItem.bot.easy.getUnits();
		}
		if (levelDif == 1)
		{
			units = mapItem.bot.normal.getUnits();
		}
		if (levelDif == 2)
		{
			units = mapItem.bot.hard.getUnits();
		}
		if (levelDif == 3)
		{
			units = mapItem.bot.nightMare.getUnits();
		}
		GameObject go = null;
		UISprite icon = null;
		int j = 0;
		foreach (StorageUnit unit in units)
		{
			j++;
			GameObject prefab =
			Resources.Load(RuntimeServices.op_Addition("Prefabs/UI/UnitsIcons/", unit.type.ToString()))
			as GameObject;
			// Units without an icon prefab are skipped, but j still counts them.
			if (prefab == null)
			{
				continue;
			}
			go = UnityEngine.Object.Instantiate(prefab) as GameObject;
			if (go == null)
			{
				continue;
			}
			go.transform.parent = this.transform;
			go.transform.localScale = Vector3.one;
			Vector3 localPosition = go.transform.localPosition;
			localPosition.z = 0f;
			go.transform.localPosition = localPosition;
			// Name is the unit type followed by j as two digits, e.g. the third unit ends in "03".
			go.name = RuntimeServices.op_Addition(unit.type.ToString(), j.ToString("00"));
			icon = go.GetComponentInChildren(typeof(UISprite)) as UISprite;
			if (icon != null)
			{
				icon.spriteName = GlobalUnitList.getUnitIcon(unit);
			}
			icon = null;
			go = null;
		} 
		// Re-runs the table layout over the new children before the panel slides open.
		table.Start();
		TweenPosition.Begin(slider.gameObject, 0.2f, openedVector);
	}
}
