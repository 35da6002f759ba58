/*
 * Drives a selector GameObject's show and hide by fading its UIPanel alpha. show fades in to 0.5;
 * hide either fades out and then deactivates, or hides at once. destroy fades out the same way and
 * then destroys the selector.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class BuildingSelector : MonoBehaviourExt {
	public GameObject selector;
	public UIPanel panel;
	
	private float toAlpha;
	private float fromAlpha;

	public BuildingSelector() {
		toAlpha = 0.5f;
	}
	
	/// <summary>
	/// Sets the panel to the hidden alpha and deactivates the selector, so a later show always
	/// fades in from hidden.
	/// </summary>
	public virtual void init() {
		if(panel == null)
			panel = selector.GetComponent(typeof(UIPanel)) as UIPanel;
		panel.alpha = fromAlpha;
		selector.SetActive(false);
	}
	
	public virtual void destroy() {
		selector.SetActive(true);
		StartCoroutine(destroyYield());
	}
	
	private IEnumerator destroyYield() {
		yield return StartCoroutine(hideYield());
		Destroy(selector);
	}
	
	public virtual void show() {
		selector.SetActive(true);
		TweenAlpha.Begin(selector, 0.3f, toAlpha);
	}
	
	private bool hiding;
	
	public virtual void hide() {
		hide(false);
	}
	
	/// <summary>
	/// The hiding flag drops repeated calls while a fade-out is running. The fade only runs when
	/// this object is active in the hierarchy, since Unity cannot start a coroutine on an inactive
	/// object.
	/// </summary>
	public virtual void hide(bool imm) {
		if(hiding == true) return;
		hiding = true;
		if(imm == false && gameObject.activeInHierarchy == true) {
			StartCoroutine(hideYield());
		} else {
			if(selector != null)
				selector.SetActive(false);
			if(panel != null)
				panel.alpha = fromAlpha;
			hiding = false;
		}
	}
	
	private IEnumerator hideYield() {
		TweenAlpha.Begin(selector, 0.5f, fromAlpha);
		// Waits as long as the 0.5 second tween, so deactivation happens after the fade has
		// finished.
		yield return new WaitForSeconds(0.5f);
		if(selector != null)
			selector.SetActive(false);
		hiding = false;
	}
}
