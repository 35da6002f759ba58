/*
 * Makes a platform unit act as a clickable upgrade button and paints its purchase state. init
 * makes both the given object and the unit's object send ShowItem to this component. ShowItem
 * opens the unit's camera view only when the guards allow it. apply switches the state widgets and
 * fills the cost and level labels from the value stored by setCost.
 */
using System;
using UnityEngine;

[Serializable]
public class UpgradesPlatformButtonUI {
	public UILabel uiWood;
	public UILabel uiLevel;
	
	public GameObject disabled;
	public GameObject bought;
	public GameObject canBuy;
	public GameObject levelLock;
	public GameObject cost;
	
	public UISprite[] icons;
	
}

[Serializable]
public class UpgradesPlatformButton: MonoBehaviourExt {
	public UpgradesPlatformButtonUI ui;
	private PlayerResources cost;
	
	public bool isBought;
	public bool disabled;
	public bool canBuy;
	public bool levelLock;
	
	public UpgradesPlatformUnit platformUnit;
	
	public virtual void init(GameObject go) {
		UIButtonMessage buttonMessage = go.AddComponent(typeof(UIButtonMessage)) as UIButtonMessage;
		buttonMessage.target = gameObject;
		buttonMessage.functionName = "ShowItem";
		
		BoxCollider box = go.GetComponent(typeof(BoxCollider)) as BoxCollider;
		// A collider is added only when none exists, so an existing one keeps its size.
		if (box == null) {
			box = go.AddComponent(typeof(BoxCollider)) as BoxCollider;
			
			box.size = new Vector3(20f, 30f, 10f);
		}
		
		buttonMessage = platformUnit.gameObject.AddComponent(typeof(UIButtonMessage)) as UIButtonMessage;
		buttonMessage.target = gameObject;
		buttonMessage.functionName = "ShowItem";
		
		box = platformUnit.gameObject.GetComponent(typeof(BoxCollider)) as BoxCollider;
		if (box == null) {
			box = platformUnit.gameObject.AddComponent(typeof(BoxCollider)) as BoxCollider;
			
			// Only the Unit and Tower types get a size and the trigger flag; any other type keeps
			// the default collider.
			if (platformUnit.type == UnitDataBranchType.Unit) {
				box.size = new Vector3(20f, 5f, 20f);
				box.isTrigger = true;
			}
			if (platformUnit.type == UnitDataBranchType.Tower) {
				box.size = new Vector3(35f, 10f, 20f);
				box.isTrigger = true;
			}
		}
	}
	
	public virtual void setCost(PlayerResources cost) {
		this.cost = cost;
	}
	
	public virtual void setIcon(string icon) {
		foreach (UISprite s in ui.icons) s.spriteName = icon;
	}
	
	public virtual void ShowItem(GameObject castObject) {
		if (disabled == true) return;
		// Clicks are ignored while a hero view is shown, or when this unit's row is not the
		// currently selected one.
		if (platformUnit.platform.main.currentHero != null && platformUnit.platform.main.currentHero.shown == true) return;
		if (platformUnit.platform.main.currentSelectedIndex != platformUnit.index) return;
		
		platformUnit.ShowItem(platformUnit.camPosition, platformUnit.camRotation);
		if (sfx != null) sfx.Play(SFXEventBehaviour.SoundList.SoundFiles.Common_Click);
	}
	
	public virtual void apply() {
		// Disabled overrides every other state and returns before the labels are written, so their
		// text stays as it was.
		if (disabled == true) {
			ui.disabled.SetActive(true);
			ui.bought.SetActive(false);
			ui.canBuy.SetActive(false);
			ui.cost.SetActive(false);
			ui.levelLock.SetActive(false);
			return;
		} else {
			ui.disabled.SetActive(false);
		}
		
		if (isBought == true) {
			ui.bought.SetActive(true);
			ui.canBuy.SetActive(false);
			ui.cost.SetActive(false);
			ui.levelLock.SetActive(false);
		} else {
			ui.canBuy.SetActive(true);
			ui.bought.SetActive(false);
			ui.cost.SetActive(true);
			// The level lock marker can appear only on an item that has not been bought.
			if (levelLock == true) ui.levelLock.SetActive(true); else ui.levelLock.SetActive(false);
		}
			
		// The cost must already be set through setCost when this line runs. The ## marker in the
		// localized text is replaced by the gold amount here and by the level on the next line.
		ui.uiWood.text = Localization.instance.Get("Upgrades.title.cost").Replace("##", cost.gold.ToString());
		ui.uiLevel.text = Localization.instance.Get("Upgrades.title.level").Replace("##", cost.level.ToString());
		
	}
}
