using UnityEngine;
using System;

// The parts of a bar button (UnitButton, GateButton): the button, its disabled look, the container that holds
// them, the unlock part (openCost with "Button" and "Disabled"), and the cost; initUI finds their widgets.
[Serializable]
public class ButtonLinks
{
	[Serializable]
	public class UI
	{
		public UISprite button;
		public UISprite disabled;
		public UISprite highlight;
		public UILabel label;
		public UISprite openButton;
		public UISprite openDisabled;
		public UILabel openCost;
	}

	public Transform button;
	public Transform disabled;
	public Transform container;
	public Transform openCost;
	public int cost;
	public ButtonLinks.UI ui = new ButtonLinks.UI();

	public void initUI()
	{
		ui.button = sprite(button);
		ui.disabled = sprite(disabled);
		ui.highlight = button != null ? button.GetComponentInChildren(typeof(UIFilledSprite), true) as UIFilledSprite : null;
		ui.label = button != null ? button.GetComponentInChildren(typeof(UILabel), true) as UILabel : null;
		if (ui.label == null && container != null) ui.label = container.GetComponentInChildren(typeof(UILabel), true) as UILabel;
		if (openCost != null)
		{
			ui.openButton = sprite(openCost.Find("Button"));
			ui.openDisabled = sprite(openCost.Find("Disabled"));
			ui.openCost = openCost.GetComponentInChildren(typeof(UILabel), true) as UILabel;
		}
	}

	// the icon of a part: its first sprite that is not a fill
	private static UISprite sprite(Transform part)
	{
		if (part == null) return null;
		foreach (UISprite s in part.GetComponentsInChildren(typeof(UISprite), true))
		{
			if (!(s is UIFilledSprite)) return s;
		}
		return null;
	}
}
