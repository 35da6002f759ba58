/*
 * Drives one unit slot's buttons, which come in normal, upgrade and downgrade variants, each a
 * ButtonLinks array. Almost every setter acts on link(), the entry chosen by currentLink and
 * selectedIndex. Callers therefore select a variant with startUpgrade or startDowngrade, apply
 * changes, then return to normal[0] with endUpgrade or endDowngrade. The open, upgrade and
 * downgrade actions are coroutines. Each slides a faded copy of the pressed sprite onto the main
 * button before asking BuildingMain to apply the change, and inProgress stops them from
 * overlapping.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class UnitButton : MonoBehaviourExt {
	public Transform maxOut;
	public int index;
	public bool iconOnDisabled = true;
	
	public ButtonLinks[] normal;
	public ButtonLinks[] upgrades;
	public ButtonLinks[] downgrade;
	
	private bool opened = false;
	private bool openedActive = false;

	private int openCost = 0;

	private bool[] upgradesStates;
	private bool[] upgradesStatesHide;

	private BuildingMain buildingMain;

	private bool upgradeListInited = false;
	private bool downgradeListInited = false;
	/// <summary>
	/// Upgrade entries at or beyond this count stay hidden in showUpgrades.
	/// </summary>
	private int upgradeListCount = 1;

	/// <summary>
	/// The array that link() reads from, switched between normal, upgrades and downgrade;
	/// selectedIndex picks the entry inside it.
	/// </summary>
	private ButtonLinks[] currentLink = null;
	private int selectedIndex = 0;

	private float slideDuration = 0.5f;

	private bool inProgress = false;

	private int lastActiveCount = 0;

	ButtonLinks link () {
		return currentLink[selectedIndex];
	}

	void setBranch(UnitDataBranchItem unit) {
		StorageBranch stBranch = link().button.GetComponent(typeof(StorageBranch)) as StorageBranch;
		if (stBranch!=null) stBranch.setValue(unit);
	}

	public virtual void Awake () {
		// Points link() at normal[0] so that init and the setters have an entry to act on.
		endUpgrade();
	}

	public virtual void init(int index, BuildingMain buildingMain, UnitDataBranchItem unit) {
		this.buildingMain = buildingMain;
		link().initUI();
		// index here is the parameter, which is written to the button's StorageInt, not to the
		// index field that doUnit uses.
		Destroy(GetComponent(typeof(UIPanel)) as UIPanel);
		setBranch(unit);
		StorageInt stIndex = link().button.GetComponent(typeof(StorageInt)) as StorageInt;
		if (stIndex) stIndex.value = index;
	}

	public virtual IEnumerator updateNormal (UnitDataBranchItem unit, string spriteName) {
		currentLink = normal;
		setBranch(unit);
		
		// Clearing both flags lets the upgrade and downgrade lists be rebuilt for the new unit.
		// The icon waits slideDuration, the same length as a slide.
		upgradeListInited = false;
		downgradeListInited = false;

		yield return new WaitForSeconds(slideDuration);
		setIcon(spriteName);
	}

	public virtual bool isOpened () {
		return opened;
	}
	public virtual void setOpen (bool state) {
		// Only entries with an open-cost panel can be locked; for the others opened stays
		// unchanged.
		if (link().openCost != null) {
			link().openCost.gameObject.SetActive(!state);
			link().container.gameObject.SetActive(state);
			opened = state;
		}
	}

	public virtual void setOpenActive (bool state) {
		if (link().openCost != null) {
			link().openCost.Find("Button").gameObject.SetActive(state);
			link().openCost.Find("Disabled").gameObject.SetActive(!state);
			openedActive = state;
		}
	}

	public virtual void setOpenCost (int wood) {
		// openUnit later checks and spends this stored cost; a cost of 0 unlocks the slot at once.
		openCost = wood;
		if (wood == 0)
			setOpen (true);
		else {
			if (link().ui.openCost)
				link().ui.openCost.text = wood.ToString();
			setOpen (false);
		}
	}

	public virtual int getCost () {
		return link().cost;
	}

	public virtual void setCost (int wood) {
		link().cost = wood;
		if (link().ui.label)
			link().ui.label.text = wood.ToString();
	}

	public virtual void setIcon (string spriteName) {
		link().ui.button.spriteName = spriteName;
		if (link().ui.openButton != null) {
			link().ui.openButton.spriteName = spriteName;
			link().ui.openDisabled.spriteName = spriteName;
		}
		if (iconOnDisabled == true)
			link().ui.disabled.spriteName = spriteName;
	}

	public virtual void setActive () {
		link().button.gameObject.SetActive(true);
		link().disabled.gameObject.SetActive(false);
	}
	public virtual void setInactive () {
		link().button.gameObject.SetActive(false);
		link().disabled.gameObject.SetActive(true);
	}

	public virtual void hide () {
		link().container.gameObject.SetActive(false);
	}

	public virtual void show () {
		link().container.gameObject.SetActive(true);
	}

	public virtual void setBranchLimit () {
		maxOut.gameObject.SetActive(true); 
	}

	public virtual void unsetBranchLimit () {
		maxOut.gameObject.SetActive(false); 
	}

	public virtual void setProgress (float value) {
		if (link().ui.highlight)
			(link().ui.highlight as UIFilledSprite).fillAmount = value;
	}

	/// <summary>
	/// Both arrays are indexed by upgrade position; statesHide may be shorter, and positions past
	/// its end count as not hidden.
	/// </summary>
	public virtual void setUpgradeStates (bool[] states, bool[] statesHide) {
		upgradesStates = states;
		upgradesStatesHide = statesHide;
	}

	public virtual bool downgradesInited () {
		return downgradeListInited;
	}

	public virtual void setDowngradesInited() {
		downgradeListInited = true;
	}

	public virtual bool upgradesInited () {
		return upgradeListInited;
	}

	public virtual void setUpgradesInited(int count) {
		upgradeListCount = count;
		upgradeListInited = true;
	}

	public virtual void startUpgrade(int index) {
		currentLink = upgrades;
		selectedIndex = index;
	}

	public virtual void endUpgrade() {
		currentLink = normal;
		selectedIndex = 0;
	}

	public virtual void startDowngrade(int index) {
		currentLink = downgrade;
		selectedIndex = index;
	}

	public virtual void endDowngrade() {
		currentLink = normal;
		selectedIndex = 0;
	}

	public virtual bool showUpgrades () {
		int activeCount = 0;
		foreach(ButtonLinks links in upgrades)
			if(links.container)
				links.container.gameObject.SetActive(true);
		bool canShow;
		// Each pass brackets startUpgrade and endUpgrade so that show, hide and setActive act on
		// upgrades[i], leaving link() on normal[0] afterwards. With upgradeListCount 2 and three
		// entries, entry 2 is hidden.
		for(int i = 0; i < upgrades.Length; i++) {
			if (i >= upgradeListCount)
				canShow = false;
			else
				canShow = true;

			startUpgrade(i);					
			if (i < upgradesStatesHide.Length && upgradesStatesHide[i] == true)
				canShow = false;
			if(canShow == true) {
				show();

				if(upgradesStates[i] == true) {
					activeCount ++;
					setActive();
				}
				else
					setInactive();
			} else
				hide();
			endUpgrade();
		}
		// Returns true only when the active count changed since the previous call: 1 then 2 gives
		// true, 2 then 2 gives false.
		if(lastActiveCount != activeCount) {
			lastActiveCount = activeCount;
			return true;
		} else {
			lastActiveCount = activeCount;
			return false;
		}
	}

	public virtual void hideUpgrades() {
		foreach(ButtonLinks links in upgrades)
			if (links.container)
				links.container.gameObject.SetActive(false);
	}

	public virtual void showDowngrade () {
		// Acts on the current link, so startDowngrade must already have selected the entry.
		show();
		setActive();
	}

	public virtual void hideDowngrade() {
		foreach(ButtonLinks links in downgrade)
			if (links.container)
			links.container.gameObject.SetActive(false);
	}

	public virtual IEnumerator openUnit(GameObject castObject) {
		if(inProgress == true) yield break;
		inProgress = true;
		// The cost is spent only after the slide to normal[0].button finishes.
		if(buildingMain.canOpenUnit(openCost) == true) {
			yield return StartCoroutine(slideImage(castObject.transform
												, normal[0].button
												, slideDuration));
			buildingMain.openUnit(openCost);
			opened = true;
		}
		inProgress = false;
	}

	public virtual void addUnitList(GameObject castObject) {
		StartCoroutine(buildingMain.addUnitList(castObject));
	}

	public virtual IEnumerator downgradeUnit(GameObject castObject) {
		if(inProgress == true) yield break;
		inProgress = true;
		StorageBranch stBranch = castObject.GetComponent(typeof(StorageBranch)) as StorageBranch;
		// A downgrade takes the same path as an upgrade, with the cost of downgrade[0] negated.
		yield return StartCoroutine(doUnit(castObject
										, -downgrade[0].cost));
		inProgress = false;
	}

	public virtual IEnumerator upgradeUnit(GameObject castObject) {
		if(inProgress == true) yield break;
		inProgress = true;
		StorageInt stInt = castObject.GetComponent(typeof(StorageInt)) as StorageInt;

		// The StorageInt value is a 1-based upgrade position: a value of 0 or a missing component
		// aborts, and a value of 2 uses upgrades[1].cost.
		if (stInt == null || stInt.value == 0) {
			inProgress = false;
			yield break;
		}

		if ( stInt != null
			&& buildingMain.checkUpgradeUnit(upgrades[stInt.value-1].cost) == true ) {
			yield return StartCoroutine(doUnit(castObject
											, upgrades[stInt.value-1].cost));									
		} 
		inProgress = false;
	}

	IEnumerator doUnit(GameObject castObject
						, int wood) {
		StorageBranch stBranch = castObject.GetComponent(typeof(StorageBranch)) as StorageBranch;
		yield return StartCoroutine(slideImage(castObject.transform
												, normal[0].button
												, slideDuration));
		// The index field tells BuildingMain which unit slot to change.
		buildingMain.upgradeUnit(index
								, wood
								, stBranch);
	}

	/// <summary>
	/// Runs only when the source has a UISprite. The copy sits beside this button at depth 50,
	/// white at half alpha, and moves from the source to the target over duration.
	/// </summary>
	IEnumerator slideImage(Transform from, Transform to, float duration) {
		UISprite sourceSprite = from.GetComponent(typeof(UISprite)) as UISprite;
		if ( sourceSprite != null) {
			GameObject newImage
				= new GameObject("SlideImage");
			newImage.transform.parent = transform.parent;
			newImage.layer = gameObject.layer;
			UISprite sprite = newImage.AddComponent(typeof(UISprite)) as UISprite;
			sprite.atlas = sourceSprite.atlas;
			sprite.spriteName = sourceSprite.spriteName;
			sprite.depth = 50;
			sprite.color = Color.white;
			sprite.color = new Color(	sprite.color.r
									, sprite.color.g
									, sprite.color.b
									, 0.5f);

			newImage.transform.localScale = from.localScale;
			newImage.transform.localPosition = Vector3.zero;
	
			TweenTransform.Begin(newImage, duration, from, to);
			yield return new WaitForSeconds(duration);

			// The coroutine ends here, while the fade to transparent and the destruction each take
			// one more duration.
			TweenColor.Begin(newImage, duration, new Color(1, 1, 1, 0));
			Destroy(newImage, duration);
		}
	}

}
