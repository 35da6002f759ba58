/*
 * Builds plain NGUI-style widgets in a scene and checks how the relative-layout components size
 * and place them from the screen resolution and from label text. The first test derives corner
 * positions, tooltip background, frame, title and slider sizes from a 1280 × 720 screen and the
 * text "Hello", changes the text and checks that every dependent size follows, then exercises the
 * static panel and window helpers. The second test checks wrapping at a maximum width, with the
 * background growing in height.
 */
using System;
using UnityEngine;
using Xunit;

// Relative layout. The panels these scripts sit on are art-only prefabs: each test builds the plain objects
// as a scene and runs them in the engine loop.
[Collection("Engine")]
public class LayoutTests : IDisposable
{
	readonly PlainEngine engine = new PlainEngine("layout");

	public void Dispose()
	{
		// The first test changes the global screen resolution, so it is put back for later tests
		// in the collection.
		Screen.SetResolution(1024, 768, false);
		engine.Dispose();
	}

	static GameObject Child(string name, GameObject parent) { return WidgetTests.Child(name, parent); }

	static UILabel Label(string name, GameObject parent, string text)
	{
		GameObject go = Child(name, parent);
		go.transform.localScale = new Vector3(20f, 20f, 1f);
		UILabel label = go.AddComponent<UILabel>();
		label.text = text;
		return label;
	}

	static UIRelativePosition Corner(GameObject parent, UIAnchor.Side side)
	{
		UIRelativePosition position = Child(side.ToString(), parent).AddComponent<UIRelativePosition>();
		position.side = side;
		position.offsetPosition = new Vector3(-10f, 5f, 0f);
		return position;
	}

	[Fact]
	public void SizesAndPositionsFollowTheScreenAndTheContent()
	{
		UILabel tooltip = null, title = null;
		Transform background = null, frame = null;
		UIRelativePosition topRight = null, bottomLeft = null;
		UISlider slider = null;
		Transform sliderBack = null;
		// Set before the scene loads so that the layout components see this size on their first
		// frames.
		Screen.SetResolution(1280, 720, false);
		WidgetTests.LoadScene("layout", () =>
		{
			GameObject root = new GameObject("UI Root");
			topRight = Corner(root, UIAnchor.Side.TopRight);
			bottomLeft = Corner(root, UIAnchor.Side.BottomLeft);

			// a tooltip whose background fits the text, and a frame that follows the background
			background = Child("Background", root).transform;
			background.gameObject.AddComponent<UISlicedSprite>();
			tooltip = Label("Tooltip", root, "Hello");
			UIRelativeContent content = tooltip.gameObject.AddComponent<UIRelativeContent>();
			content.target = background;
			content.change = new Vector3Boolean { x = true, y = true };
			content.padding = new Vector2(10f, 8f);
			frame = Child("Frame", root).transform;
			UIRelativeScale scale = frame.gameObject.AddComponent<UIRelativeScale>();
			scale.target = background;
			scale.change = new Vector3Boolean { x = true, y = true };

			// a title whose line width and line count follow the background
			title = Label("Title", root, "A long title");
			UIRelativeLabel relativeLabel = title.gameObject.AddComponent<UIRelativeLabel>();
			relativeLabel.target = background;
			relativeLabel.change = new Vector3Boolean { x = true, y = true };
			relativeLabel.padding = new Vector2(10f, 0f);

			// a slider as wide as the background
			GameObject sliderGo = Child("Slider", root);
			sliderGo.AddComponent<BoxCollider>();
			slider = sliderGo.AddComponent<UISlider>();
			sliderBack = Child("SliderBackground", sliderGo).transform;
			UIRelativeScaleSlider sliderScale = sliderGo.AddComponent<UIRelativeScaleSlider>();
			sliderScale.target = background;
			sliderScale.background = sliderBack;
			sliderScale.change = new Vector3Boolean { x = true };
			root.AddComponent<UIPanel>();
		});
		Engine.Run(2);

		// From half of 1280 × 720: TopRight is (640 - 10, 360 + 5) and BottomLeft is (-640 - 10,
		// -360 + 5).
		Assert.Equal(new Vector3(630f, 365f, 0f), topRight.transform.localPosition);
		Assert.Equal(new Vector3(-650f, -355f, 0f), bottomLeft.transform.localPosition);
		// The width is scaled to a fixed height of 768: 1280 / (720 / 768) ≈ 1365.33.
		Assert.Equal(1280f / (720f / 768f), ScreenExt.width, 3);
		Assert.Equal(768f, ScreenExt.height, 3);

		// "Hello": 5 glyphs of half a line each at a font size of 20
		Assert.Equal(new Vector3(60f, 28f, 1f), background.localScale);
		Assert.Equal(new Vector3(60f, 28f, 1f), frame.localScale);
		// The background width 60 minus the title's padding 10.
		Assert.Equal(50, title.lineWidth);
		Assert.Equal(2, title.maxLineCount);
		Assert.Equal(50f, slider.fullSize.x);
		Assert.Equal(60f, sliderBack.localScale.x);
		// The collider's centre sits at half of the slider background's width of 60.
		Assert.Equal(30f, slider.GetComponent<BoxCollider>().center.x);

		tooltip.text = "Hello, world";
		Engine.Run(2);
		// "Hello, world" is 12 glyphs × 10 = 120, plus 10 padding = 130; the title width becomes
		// 130 - 10 = 120.
		Assert.Equal(130f, background.localScale.x);
		Assert.Equal(130f, frame.localScale.x);
		Assert.Equal(120, title.lineWidth);
		Assert.Equal(130f, sliderBack.localScale.x);

		// the static helpers: a panel hidden and shown, a window shown and hidden through WindowExt
		UIPanelExt.Hide(GameObject.Find("UI Root"));
		Assert.False(GameObject.Find("UI Root").GetComponent<UIPanel>().enabled);
		UIPanelExt.Show(GameObject.Find("UI Root"));
		Assert.True(GameObject.Find("UI Root").GetComponent<UIPanel>().enabled);
		WindowExt window = Windows.createWindow(Windows.Type.MessageBox);
		window.showExt();
		Assert.True(window.transform.Find("Content").gameObject.activeSelf);
		window.hideExt();
		Assert.False(window.transform.Find("Content").gameObject.activeSelf);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void LongTextWrapsAtTheMaxWidthAndTheBackgroundGrowsInHeight()
	{
		UILabel text = null;
		Transform background = null;
		WidgetTests.LoadScene("wrap", () =>
		{
			GameObject root = new GameObject("UI Root");
			background = Child("Background", root).transform;
			text = Label("Text", root, "Hello, world, again");
			UIRelativeContent content = text.gameObject.AddComponent<UIRelativeContent>();
			content.target = background;
			content.change = new Vector3Boolean { x = true, y = true };
			content.padding = new Vector2(10f, 8f);
			content.minWidth = 40f;
			content.maxWidth = 100f;
		});
		Engine.Run(3);
		// maxWidth 100 minus padding 10 leaves a line width of 90, which holds 9 glyphs.
		Assert.Equal(90, text.lineWidth);
		// Worked example: 19 glyphs at 9 per line need 3 lines × 20 = 60, plus 8 padding = 68
		// high; the width is capped at 100.
		Assert.Equal(new Vector3(100f, 68f, 1f), background.localScale);

		Assert.Empty(Engine.exceptions);
	}
}
