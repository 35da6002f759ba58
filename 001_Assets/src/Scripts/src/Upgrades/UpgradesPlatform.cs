/*
 * Binds one row of upgrade platform units to a branch and shows or hides them. init records the
 * row index and branch id. It then pairs each UnitDataBranchItem under the branch with the
 * platform unit at the same array position. showAll and OnShow wait inside coroutines until that
 * pairing is done.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Collections;
using Boo.Lang;

[Serializable]
public class UpgradesPlatform: MonoBehaviourExt {
	public UpgradesPlatformUnit[] platforms;
	/// <summary>
	/// Set on the first init call and never cleared, so every later init call returns at once.
	/// </summary>
	private bool initing;
	private bool inited;
	public int index = 0;
	public int branch = 0;
	
	private UnitDataBranch branchItem;
	public UpgradesMain main;
	
	public virtual void  init(UpgradesItem upItem, int index, UnitDataBranch branch) {
		if (initing == true) return;
	
		initing = true;
		inited = false;
		this.index = index;
		this.branch = branch.id;
		branchItem = branch;
		
		main = upItem.main;
		initUnits(index, branch);
	}
	
	public virtual void OnSwitchDestroy() {
		int i = 0;
		foreach (UnitDataBranchItem ui in branchItem.GetComponentsInChildren(typeof(UnitDataBranchItem), true)) {
			platforms[i].hideUnit();
			i++;
		}
	}

	public virtual void OnSwitchInit () {
		int i = 0;
		foreach (UnitDataBranchItem ui in branchItem.GetComponentsInChildren(typeof(UnitDataBranchItem), true)) {
			platforms[i].showUnit();
			i++;
		}
	}
	
	private void initUnits(int index, UnitDataBranch branch) {
		int i = 0;
		
		// Children, inactive ones included, are matched to platforms by position, so platforms
		// needs at least as many entries as the branch has items.
		foreach (UnitDataBranchItem ui in branch.GetComponentsInChildren(typeof(UnitDataBranchItem), true)) {
			platforms[i].platform = this;
			platforms[i].init(ui, index, branch.type);
			
			i++;
		}
		
		inited = true;
	}
	
	public virtual void showOnly(UpgradesPlatformUnit only) {
		foreach (UpgradesPlatformUnit p in platforms) {
			if (p == only) StartCoroutine(p.show(true)); else StartCoroutine(p.hide());
		}
	}
	
	public virtual void showAll() {
		StartCoroutine(showAllWait());
	}
	
	/// <summary>
	/// Polls once per frame until initUnits has set inited, then starts each unit's show coroutine.
	/// </summary>
	IEnumerator showAllWait() {
		while (!inited) yield return null;
		
		foreach (UpgradesPlatformUnit p in platforms) StartCoroutine(p.show(false));
	}
	
	
	public virtual void OnShow() {
		StartCoroutine(OnShowWait());
	}
	
	IEnumerator OnShowWait() {
		while (!inited) yield return null;
		
		foreach (UpgradesPlatformUnit p in platforms) StartCoroutine(p.OnShow());
	}
	
}
