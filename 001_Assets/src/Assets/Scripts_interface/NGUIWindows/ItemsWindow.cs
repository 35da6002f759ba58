/*
 * Runs a popup of ItemWindow children that opens and closes together with a camera rotation
 * effect. init collects the children once and lays them out in two alternating columns, and reinit
 * runs it again. show and hide start the camera effect and each child's own coroutine, and the
 * doing flag blocks overlapping transitions. Button callbacks go to a PlayerMain, either set
 * directly or taken from the BuildingMain.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class ItemsWindow : MonoBehaviourExt {
	public BoxCollider colliderObject;
	public BuildingMain buildingMain;
	public PlayerMain playerMain;
	public bool hasInfoButton = false;
 
 	private ItemWindow[] objects;

 	private bool inited = false;
 	private bool hided = false;
 	private bool doing = false;
	
	public virtual void reinit() {
		inited = false;
		init();
	}

	private void init() {
		if(inited == true) return;
		colliderObject.center = new Vector3(0, 0, 50);
		colliderObject.size = new Vector3(4000, 4000, 1);
		ItemWindow iw;
		int index = 0;
		int count = 0;
		index = 0;
		// The first pass includes inactive children. It links each item back to this window,
		// initialises it and counts it so the array can be sized.
		foreach(ItemWindow io in GetComponentsInChildren(typeof(ItemWindow), true)) {
			iw = io;
			iw.itemsWindow = this;
			iw.init();
			index++;
		}
		objects = new ItemWindow[index];
		index = 0;
		count = 0;
		int countI = 0;
		// This pass must see the same children in the same order as the first. With hasInfoButton,
		// items at index -1 keep their place. The rest alternate sides 0,1,0,1 and get a row index
		// that rises on each side-0 item, so four items get 1,1,2,2.
		foreach(ItemWindow io in GetComponentsInChildren(typeof(ItemWindow), true)) {
			iw = io;
			if(hasInfoButton == true && iw.index == -1) {
				objects[index] = iw;
				iw.calcPosition();
			} else {
				objects[index] = iw;
				iw.side = countI % 2;
				if(iw.side == 0) count++;
				iw.index = count;
				iw.calcPosition();
				countI++;
			}
			iw.afterInit();
			index++;
		}
		inited = true;
	}

 	public virtual void OnDoSell(StorageBranch stBranch) {
		if (playerMain) playerMain.sellTower();
		else if (buildingMain) buildingMain.playerMain.sellTower();
 	}

	public virtual void OnDo(StorageBranch stBranch) {
		if (playerMain) playerMain.chooseTurret(stBranch);
		else if (buildingMain) buildingMain.playerMain.chooseTurret(stBranch); 
	}

	public virtual void OnBuildUnit(StorageBranch stBranch) {
		if (buildingMain && playerMain)
			buildingMain.unitBuildCast(playerMain.villageBuildPosition, stBranch);
	}

	public virtual void OnHide() {
		if (playerMain) {
			StartCoroutine(playerMain.hideVillageWindow());
			playerMain.hideTurretWindow();
		} else if (buildingMain) buildingMain.playerMain.hideTurretWindow(); 
	}
	
	/// <summary>
	/// Showing needs the camera effect to be free, while canHide needs it to be busy; both refuse
	/// while a transition runs.
	/// </summary>
	public virtual bool canShow () {
		if ( !CameraEffect.current.isFree()
			|| doing == true) return false;
		return true;
	}

	public virtual bool canHide () {
		if ( CameraEffect.current.isFree() == true
			|| doing == true) return false;
		return true;
	}

	public virtual IEnumerator show(Transform tr) {
		if(!canShow()) yield break;
		doing = true;
		ItemWindow iw;
		foreach(ItemWindow i in objects) {
			iw = i;
			// Items are hidden instantly so that all of them start hidden before the rotation
			// begins.
			StartCoroutine(iw.hide(true));
		} 
		StartCoroutine(CameraEffect.current.play(tr, CameraEffectList.Rotation));
		yield return StartCoroutine(CameraEffect.current.waitStarted());
		colliderObject.enabled = true;
		init();
		foreach(ItemWindow i in objects) {
			iw = i;
			StartCoroutine(iw.show());
		}
		doing = false;
	}
	
	public virtual IEnumerator hide() {
		yield return StartCoroutine(hide(false));
	}

	public virtual IEnumerator hide(bool immediate) {
		// An immediate hide skips the camera-state check and does not stop the rotation effect.
		if(!immediate && !canHide()) yield break;
		doing = true;
		colliderObject.enabled = false;
		init();
		for(int i = 0; i < objects.Length; i++)
			StartCoroutine(objects[i].hide(immediate));
		yield return null;
		if(!immediate) yield return StartCoroutine(CameraEffect.current.stop(CameraEffectList.Rotation));
		doing = false;
	}
	
}
