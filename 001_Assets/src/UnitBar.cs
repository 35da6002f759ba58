/*
 * Shows a health-style bar whose width follows a percentage, and hides it when full.
 */
using UnityEngine;

[System.Serializable]
public class UnitBar : MonoBehaviourExt {
	public GameObject go;
	public tk2dSprite barScale;
	public float size;

	public virtual void init() {
		go = gameObject;
		// Overrides any inspector value, so a full bar is always 20 units wide.
		size = 20;
	}
	
	public virtual void hide() {
		go.SetActive(false);
	}
	public virtual void show() {
		go.SetActive(true);
	}
	
	/// <summary>
	/// Values of 100 or more hide the bar, and values at or below 0 shrink it to zero width. For
	/// example, 50 with `size` 20 gives an x scale of 10.
	/// </summary>
	public virtual void setValue(float proc) {
		if (proc >= 100) {
			barScale.scale = getScale(proc);
			hide();
		} else {
			show();
			
			if (barScale != null) {
				if (proc <= 0) barScale.scale = getScale(0);
				if (proc > 0) barScale.scale = getScale(proc);
			}
		}
	}
	
	private Vector3 getScale(float p) {
		return new Vector3(p*size/100, 2f, 1f);
	}
}
