using UnityEngine;
using System;
using System.Collections;

// A window of the game: its children are the content, shown and hidden with the window.
// Events (assigned by callers in any delegate form): OnShow() when shown, OnHide() when it starts to hide,
// OnHided() once hidden, OnEvent(window, buttonName) for its buttons. The content gets the messages
// OnShow(window) / OnHide(window). Buttons are UIButtonMessage with target the window and functionName
// "OnButtonClick": the button's name is the event; "ok", "close" and "cancel" also hide the window.
[Serializable]
public class Window : WindowExt
{
	public Delegate OnHide;
	public Delegate OnShow;
	public Delegate OnHided;
	public Delegate OnEvent;

	public UILabel header;
	public UILabel text;
	public UISprite icon;
	public UISprite mainSprite;
	public Transform mainButton;
	public Transform cancelButton;
	public Transform tweenObject;
	// blocks what lies behind the window; with setBackgroundActive a click on it hides the window
	public GameObject background;

	public bool heroIsSomething;

	private bool shown;
	private bool backgroundLocked;
	private bool backgroundShown = true;
	private bool backgroundActive;
	private bool contentShown = true;
	private bool contentTween;
	private int showCount;

	// a window placed in a scene is shown when its content is
	public override void Awake()
	{
		foreach (Transform child in transform)
		{
			if (child.gameObject.activeSelf && (background == null || child != background.transform)) shown = true;
		}
	}

	public override void show()
	{
		showCount++;
		if (shown) return;
		shown = true;
		setContentActive(true);
		if (contentTween)
		{
			contentTween = false;
			tweenObject.localScale = Vector3.zero;
			doContentTween(true);
		}
		raise(OnShow);
		BroadcastMessage("OnShow", this, SendMessageOptions.DontRequireReceiver);
	}

	public override void show(float time)
	{
		show();
		StartCoroutine(hideAfter(time, showCount));
	}

	private IEnumerator hideAfter(float time, int count)
	{
		yield return StartCoroutine(WaitForSecondsIgnore(time));
		if (count == showCount) hide();
	}

	public override void hide()
	{
		if (!shown)
		{
			hideAll();
			return;
		}
		shown = false;
		raise(OnHide);
		BroadcastMessage("OnHide", this, SendMessageOptions.DontRequireReceiver);
		setContentActive(false);
		raise(OnHided);
	}

	// hides the window and its background at once, without events
	public virtual void hideAll()
	{
		shown = false;
		setContentActive(false);
	}

	public virtual void destroy()
	{
		Destroy(gameObject);
	}

	public virtual void OnButtonClick(GameObject button)
	{
		string buttonName = button.name;
		if (OnEvent != null && OnEvent.Method.GetParameters().Length == 2) OnEvent.DynamicInvoke(this, buttonName);
		if (buttonName == "ok" || buttonName == "close" || buttonName == "cancel") hide();
	}

	public virtual void OnBackgroundClick(GameObject button)
	{
		if (backgroundActive) hide();
	}

	public virtual void lockBackground()
	{
		backgroundLocked = true;
		updateBackground();
	}

	public virtual void setBackgroundActive()
	{
		backgroundActive = true;
	}

	public virtual void setBackgroundInactive()
	{
		backgroundActive = false;
	}

	public virtual void showBackground()
	{
		backgroundLocked = true;
		backgroundShown = true;
		updateBackground();
	}

	public virtual void hideBackground()
	{
		backgroundShown = false;
		updateBackground();
	}

	public virtual void setHeader(string value)
	{
		if (header != null) header.text = value;
	}

	public virtual void setText(string value)
	{
		if (text != null) text.text = value;
	}

	public virtual void setIcon(string spriteName)
	{
		if (icon != null) icon.spriteName = spriteName;
	}

	public virtual void setIconSize(float width, float height)
	{
		if (icon != null) icon.transform.localScale = new Vector3(width, height, 1f);
	}

	// the content comes in (true) or goes out (false) of the window
	public virtual void doContentTween(bool value)
	{
		contentShown = value;
		if (tweenObject == null) return;
		TweenScale.Begin(tweenObject.gameObject, 0.3f, value ? Vector3.one : Vector3.zero);
	}

	public virtual void doContentTween()
	{
		doContentTween(!contentShown);
	}

	// the next show brings the content in with a tween
	public virtual void contentWillTween()
	{
		if (tweenObject != null) contentTween = true;
	}

	private void setContentActive(bool value)
	{
		foreach (Transform child in transform)
		{
			if (background == null || child != background.transform) child.gameObject.SetActive(value);
		}
		updateBackground();
	}

	private void updateBackground()
	{
		if (background != null) background.SetActive(shown && backgroundLocked && backgroundShown);
	}

	private void raise(Delegate handler)
	{
		if (handler != null) handler.DynamicInvoke();
	}
}
