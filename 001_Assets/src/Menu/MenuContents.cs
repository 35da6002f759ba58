/*
 * Slides between numbered content panels when tab buttons are pressed. Each button carries a
 * StorageInt index. slideTo(GameObject) highlights that button's label and sprite, dims the
 * previous button's, and then awaits slideTo(int, GameObject), which deactivates
 * "Content"+prevIndex and activates "Content"+index. The slideProcessing flag and the
 * prevIndex/toIndex pair drop requests for the current tab, or requests made while a slide runs.
 * Start opens the default tab after two seconds, and Escape returns to it, or quits while tab 1 is
 * the target.
 */
using System;
using System.Collections;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class MenuContents : MonoBehaviourExt
{

	public GameObject defaultButton;

	private GameObject prevObj;

	private int prevIndex;

	private int toIndex;

	private bool slideProcessing;

	public MenuContents()
	{
	}

	public virtual IEnumerator Start()
	{
		yield return new WaitForSeconds(2f);
		// Both indices start at -1 so that the default button's slide is not rejected as a repeat.
		this.toIndex = -1;
		this.prevIndex = -1;
		if (this.defaultButton != null)
		{
			this.StartCoroutine_Auto(this.slideTo(this.defaultButton));
		}
	}

	public virtual void Update()
	{
		bool escapeUp = Input.GetKeyUp(KeyCode.Escape);
		if (escapeUp)
		{
			if (this.toIndex == 1)
			{
				App.Quit();
			}
			else if (this.defaultButton != null)
			{
				this.StartCoroutine_Auto(this.slideTo(this.defaultButton));
			}
		}
	}

	public virtual IEnumerator slideTo(GameObject obj)
	{
		StorageInt stInt = ((obj.GetComponent(typeof(StorageInt)) as StorageInt));
		if (stInt != null)
		{
			// Clicks on the shown tab, on the tab being slid to, or during a running slide are
			// ignored.
			if (stInt.value == this.prevIndex)
			{
				yield break;
			}
			if (stInt.value == this.toIndex)
			{
				yield break;
			}
			if (this.slideProcessing)
			{
				yield break;
			}
			this.slideProcessing = true;
			this.toIndex = stInt.value;
			UIWidget back = null;
			UISlicedSprite button = null;
			if (this.prevObj)
			{
				back = ((UIWidget)((this.prevObj.transform.parent.Find("Label")).GetComponent(typeof(UIWidget))));
				Color prevColor = back.color;
				prevColor.a = 0.75f;
				back.color = prevColor;
				button = ((UISlicedSprite)((this.prevObj.transform.parent.Find("Button")).GetComponent(typeof(UISlicedSprite))));
				button.spriteName = "empty";
			}
			back = ((UIWidget)((obj.transform.parent.Find("Label")).GetComponent(typeof(UIWidget))));
			Color color = back.color;
			color.a = 1f;
			back.color = color;
			button = ((UISlicedSprite)((obj.transform.parent.Find("Button")).GetComponent(typeof(UISlicedSprite))));
			button.spriteName = "action";
			// prevObj and prevIndex change only after the panel swap finishes, so the next slide
			// deactivates the panel that is really shown.
			yield return this.StartCoroutine_Auto(this.slideTo(stInt.value, obj));
			this.prevObj = obj;
			this.prevIndex = stInt.value;
			this.slideProcessing = false;
		}
	}

	public virtual IEnumerator slideTo(int index, GameObject obj)
	{
		// An index of 0 or the initial -1 has no panel to deactivate.
		if (this.prevIndex > 0)
		{
			yield return this.StartCoroutine_Auto(((UIPanelController)((this.transform.Find(RuntimeServices.op_Addition("Content", this.prevIndex))).GetComponent(typeof(UIPanelController)))).SetInactive());
		}
		if (this.transform.Find(RuntimeServices.op_Addition("Content", index)))
		{
			yield return this.StartCoroutine_Auto(((UIPanelController)((this.transform.Find(RuntimeServices.op_Addition("Content", index))).GetComponent(typeof(UIPanelController)))).SetActive());
		}
		EventSendMessage evt = ((obj.GetComponent(typeof(EventSendMessage)) as EventSendMessage));
		// Only EventSendMessage components in the Manual phase fire here, once the new panel is
		// active.
		if (evt && evt.phase == EventSendMessagePhase.Manual)
		{
			evt.call(Vector3.zero);
		}
	}
}
