/*
 * Hides enemy objects under fog of war and reveals them while an allied scanner touches them. init
 * sorts the object into ally or enemy by its layer. Allies and static objects get a child trigger
 * sphere of radius range with a FOWScan. Dynamic objects get a Rigidbody with all motion frozen,
 * which Unity needs on one side of a trigger contact. An enemy hides again three seconds after its
 * last reveal unless its showType keeps it shown.
 */
using System;
using UnityEngine;

[Serializable]
[AddComponentMenu("FOW/Unit")]
public class FOWUnit : FOW {
	public float range;
	public FOWShowType showType;
	public FOWType type;
	bool isEnemy;
	float lastUpdate;
	int shownCounter;
	SphereCollider sphereCollider;
	bool hidden;

	public FOWUnit () {}

	public virtual void init () {
		if (FOW.isEnabled == false) return;
		check();

		if (isEnemy == false || type == FOWType.Static) {
			GameObject fowGameObject = new GameObject("FOW");
			fowGameObject.transform.parent = transform;
			fowGameObject.transform.localPosition = Vector3.zero;
			fowGameObject.transform.localRotation = Quaternion.identity;
			(fowGameObject.AddComponent(typeof(FOWScan)) as FOWScan).fowUnit = this;
			sphereCollider = fowGameObject.AddComponent(typeof(SphereCollider)) as SphereCollider;
			sphereCollider.isTrigger = true;
			refresh();
			fowGameObject = null;
		}

		if (type == FOWType.Dynamic) {
			gameObject.AddComponent(typeof(Rigidbody));
			rigidbody.useGravity = false;
			rigidbody.constraints = RigidbodyConstraints.FreezeAll;
		}
	}

	public virtual void refresh () {
		// Call this after changing range. It has no effect before init creates the collider.
		if (sphereCollider) sphereCollider.radius = range;
	}

	public virtual void check () {
		LayerMask alliesLayerMask = this.alliesLayerMask();

		// Tests the layer's bit against the allies mask: layer 9 checks 1 << 9.
		if ((alliesLayerMask.value & 1 << (gameObject.layer & 31)) != 0) {
			show();
			isEnemy = false;
		} else {
			hide();
			isEnemy = true;
		}
	}

	public virtual void onTriggerStay (Collider other) {
		if (FOW.isEnabled == false) return;
		FOWUnit fowUnit = null;

		// A static enemy's scanner reveals nothing.
		if (type == FOWType.Static) {
			if (isEnemy == false) {
				fowUnit = other.GetComponent(typeof(FOWUnit)) as FOWUnit;
				if (fowUnit && fowUnit.isEnemy) fowUnit.show();
			}

			return;
		}

		if (isEnemy == false) {
			fowUnit = other.GetComponent(typeof(FOWUnit)) as FOWUnit;
			if (fowUnit && fowUnit.isEnemy) fowUnit.show();
		}
	}

	public override void Update () {
		if (FOW.isEnabled == false) return;
		// The hidden flag stops the renderers being switched off again on every frame.
		if (isEnemy && Time.time > lastUpdate + 3 && hidden == false) hide();
	}

	public virtual void hide () {
		if (showType == FOWShowType.ShowAlways) return;
		// ShowAlwaysAfterFirstShow keeps the object visible once show has run at least once.
		if (shownCounter > 0 && showType == FOWShowType.ShowAlwaysAfterFirstShow) return;
		hidden = true;

		foreach (Renderer item in GetComponentsInChildren(typeof(Renderer))) {
			item.enabled = false;
		}

		foreach (UIPanel item in GetComponentsInChildren(typeof(UIPanel))) {
			item.enabled = false;
		}
	}

	public virtual void show () {
		shownCounter++;
		hidden = false;

		foreach (Renderer item in GetComponentsInChildren(typeof(Renderer))) {
			item.enabled = true;
		}

		foreach (UIPanel item in GetComponentsInChildren(typeof(UIPanel))) {
			item.enabled = true;
		}

		lastUpdate = Time.time;
	}

	public override void Start () {} // FOW.Start is the level's switch: a unit's FOWUnit leaves FOW.isEnabled to it

	public override void Main () {}
}
