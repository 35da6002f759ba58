// Stand-in for NGUI's UIButtonMessage (the game's modified one): on its trigger sends functionName(this object) to target, gated by the tutorial's tutorialWaitForClickOn.
using System;
using System.Reflection;
using UnityEngine;

public class UIButtonMessage : MonoBehaviour
{
	public enum Trigger { OnClick, OnMouseOver, OnMouseOut, OnPress, OnRelease, OnDoubleClick }

	// While set, only a click on this object goes through; that click clears it and is reported to the tutorial.
	static public GameObject tutorialWaitForClickOn;

	public GameObject target;
	public string functionName;
	public Trigger trigger = Trigger.OnClick;
	public bool includeChildren = false;

	bool Blocked() { return tutorialWaitForClickOn != null && tutorialWaitForClickOn != gameObject; }

	void OnClick()
	{
		if (Blocked()) return;
		if (tutorialWaitForClickOn != null)
		{
			tutorialWaitForClickOn = null;
			ReportTutorialClick();
		}
		if (enabled && trigger == Trigger.OnClick) Send();
	}

	void OnPress(bool isPressed)
	{
		if (Blocked()) return;
		if (enabled && ((isPressed && trigger == Trigger.OnPress) || (!isPressed && trigger == Trigger.OnRelease))) Send();
	}

	void OnDoubleClick()
	{
		if (Blocked()) return;
		if (enabled && trigger == Trigger.OnDoubleClick) Send();
	}

	public void Send()
	{
		if (string.IsNullOrEmpty(functionName)) return;
		if (target == null) target = gameObject;

		if (includeChildren)
		{
			Component[] transforms = target.GetComponentsInChildren(typeof(Transform));
			for (int i = 0; i < transforms.Length; ++i)
				transforms[i].gameObject.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
		}
		else target.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}

	// The game's static TutorialMessage.OnClickWaitTarget(), which the game's modified UIButtonMessage calls here; found by name since stubs can't reference the game.
	static void ReportTutorialClick()
	{
		foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
		{
			Type t = a.GetType("TutorialMessage");
			MethodInfo m = (t != null) ? t.GetMethod("OnClickWaitTarget", BindingFlags.Public | BindingFlags.Static, null, Type.EmptyTypes, null) : null;
			if (m != null)
			{
				m.Invoke(null, null);
				return;
			}
		}
	}
}
