// Small builders the boot and menu scene builders share: child objects, labels, NGUI buttons and a window's content.
using UnityEngine;

public static class SceneBuild
{
	public static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}

	public static UILabel Label(GameObject parent, string name)
	{
		return Child(parent, name).AddComponent<UILabel>();
	}

	public static UILabel Label(GameObject parent, string name, string text)
	{
		UILabel label = Label(parent, name);
		label.text = text;
		return label;
	}

	// a UIButtonMessage on go sending functionName to target (null: to go itself)
	public static GameObject Message(GameObject go, GameObject target, string functionName)
	{
		UIButtonMessage message = go.AddComponent<UIButtonMessage>();
		message.target = target;
		message.functionName = functionName;
		return go;
	}

	// a clickable NGUI button sending functionName to target (null: to itself)
	public static GameObject Button(GameObject parent, string name, GameObject target, string functionName)
	{
		GameObject go = Child(parent, name);
		go.AddComponent<BoxCollider>();
		return Message(go, target, functionName);
	}

	// a window's content: the object the window's tween shows and hides
	public static GameObject Content(Window window)
	{
		GameObject content = Child(window.gameObject, "Content");
		window.tweenObject = content.transform;
		return content;
	}

	// a window prefab's root: its Window, background and content (the window's tweenObject)
	public static Window NewWindow(string name, out GameObject content)
	{
		Window window = new GameObject(name).AddComponent<Window>();
		window.background = Child(window.gameObject, "Background");
		content = Content(window);
		return window;
	}
}
