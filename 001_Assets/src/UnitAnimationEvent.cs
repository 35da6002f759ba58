/*
 * Receives animation events and forwards reload and hit calls to whichever of `unitMover` and
 * `trebuchet` is assigned.
 */
using UnityEngine;

[System.Serializable]
public class UnitAnimationEvent : MonoBehaviourExt {
	public UnitMover unitMover;
	public Trebuchet trebuchet;

	/// <summary>
	/// Selects reload slot 1 before calling `reload`; `reload2` uses slot 2 and `reload` uses slot
	/// 0.
	/// </summary>
	public virtual void reload1() {
		if (unitMover) {
			unitMover.reloadSlot = 1;
			unitMover.reload();
		}
	}
	public virtual void reload2() {
		if (unitMover) {
			unitMover.reloadSlot = 2;
			unitMover.reload();
		}
	}
	public virtual void reload() {
		if (unitMover) {
			unitMover.reloadSlot = 0;
			unitMover.reload();
		}
		if (trebuchet) trebuchet.reload();
	}
	
	public virtual void hit() {
		if (unitMover) unitMover.hit();
		if (trebuchet) trebuchet.hit();
		
		if (sfx != null) sfx.OnClick();
	}
}
