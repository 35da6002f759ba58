/*
 * Drives one menu button that builds, sells or opens a gate. It uses the ButtonLinks entry at
 * selectedIndex and writes the cost, icon, title and description into that entry's widgets. It
 * also switches between the entry's enabled and disabled objects. The activated field makes
 * repeated setActive or setInactive calls return early. On a real change it asks the ItemWindow on
 * the same object to refresh its light, and that refresh reads the new state back through
 * isActive.
 */
using UnityEngine;
using Boo.Lang;

[System.Serializable]
public class GateButton : MonoBehaviourExt {

	public int index = 0; 
	public bool iconOnDisabled = true;
	public ButtonLinks[] buttons;
	public UILabel title;
	public UILabel description;
	public GameObject buildLock;

	private ButtonLinks[] currentLink;
	private int selectedIndex = 0;

	/// <summary>
	/// Three states: 0 before any call, 1 active, 2 inactive. Starting at 0 means the first
	/// setActive or setInactive always takes effect.
	/// </summary>
	private int activated = 0;
	private int lastCost = 0;

	public GateButton() {
		currentLink = buttons;
	}

	private ButtonLinks link() {
		// Falls back to the serialized buttons array on first use. selectedIndex must be a valid
		// index into it.
		if (currentLink == null) currentLink = buttons;
		return currentLink[selectedIndex];
	}

	private void setBranch(UnitDataBranchItem unit) {

		// The true argument includes inactive children, so a branch under a hidden button is still
		// found. Only the first match is used.
		StorageBranch branch = link().button.GetComponentsInChildren(typeof(StorageBranch), true)[0] as StorageBranch;
		if (branch) { branch.setValue(unit); }
	}

	virtual public void init(int index, UnitDataBranchItem unit) {

		link().initUI();

		Destroy(GetComponent(typeof(UIPanel)) as UIPanel);

		if (unit != null) {
			setBranch(unit);
		}
	}

	virtual public void setTitle(string text) {
		if (title) title.text = text;
	}

	virtual public void setDescription(string text) {
		if (description) description.text = text;
	}
	
	virtual public int getCost() {
		return lastCost;
	}

	virtual public void setCost(int wood) {

		// The raw value is kept even when it is not positive. For example, setCost(0) empties the
		// label but getCost still returns 0, and setCost(25) shows "25".
		lastCost = wood;

		if (wood <= 0) {
			if (link().ui.label) link().ui.label.text = string.Empty;
		}
		else {
			if (link().ui.label) link().ui.label.text = wood.ToString();
		}
	}
	virtual public void setIcon(string spriteName) {


		link().ui.button.spriteName = spriteName;
		// With iconOnDisabled set, the disabled-state graphic shows the same sprite as the enabled
		// one.
		if (iconOnDisabled == true) link().ui.disabled.spriteName = spriteName;
	}

	virtual public void setActive() {

		if (activated == 1) return;
		// The state is stored before updateLight runs, because updateLight reads it back through
		// isActive.
		activated = 1;

		(GetComponent(typeof(ItemWindow)) as ItemWindow).updateLight();

		if (link().button) link().button.gameObject.SetActive(true);
		if (link().disabled) link().disabled.gameObject.SetActive(false);
	}

	virtual public void setInactive() {

		if (activated == 2) return;
		activated = 2;
		
		(GetComponent(typeof(ItemWindow)) as ItemWindow).updateLight();

		if (link().button) link().button.gameObject.SetActive(false);
		if (link().disabled) link().disabled.gameObject.SetActive(true);
	}

	virtual public bool isActive() {
		return activated == 1;
	}

	virtual public void lockBuild() {
		
		if (buildLock!=null) buildLock.SetActive(true);
	}
	
	virtual public void unlockBuild() {

		if (buildLock!=null) buildLock.SetActive(false);
	}

	virtual public void hide() {
		link().container.gameObject.SetActive(false);
	}

	virtual public void show() {
		link().container.gameObject.SetActive(true);
	}
}
