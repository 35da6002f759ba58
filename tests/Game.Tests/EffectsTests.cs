/*
 * Builds small effect and helper components on plain objects inside a scene made by
 * WidgetTests.LoadScene, then drives them with Engine steps and timed runs and checks scales,
 * activity, colours and pooled objects. The first test puts many independent pieces into one scene
 * and checks them in turn: start-up results, a menu event, a window-shown firework, and a sell
 * button that asks for confirmation. The other tests check the UnitsPull pool with registered
 * prefabs, a TransitionItem's colour steps, and a Firework hidden during its delay. Every test
 * ends by checking that the engine recorded no exceptions.
 */
using System;
using UnityEngine;
using Xunit;

// Small effects and helpers. They sit on art-only prefabs: the tests build the plain objects as a scene and
// run them in the engine loop.
[Collection("Engine")]
public class EffectsTests : IDisposable
{
	/// <summary>
	/// Each test gets a fresh save folder and a reset engine, because xUnit makes a new instance of
	/// the class for every test.
	/// </summary>
	readonly PlainEngine engine = new PlainEngine("effects");

	public void Dispose()
	{
		engine.Dispose();
	}

	static GameObject Child(string name, GameObject parent) { return WidgetTests.Child(name, parent); }

	// receives what the buttons send
	public class Receiver : MonoBehaviour
	{
		/// <summary>
		/// Each call appends one "buy;", so the test can tell that no purchase happened (empty)
		/// from exactly one purchase.
		/// </summary>
		public string got = string.Empty;
		/// <summary>
		/// No code calls this by name: the Sell button's UIButtonMessage reaches it through
		/// SendMessage with the function name "buy".
		/// </summary>
		void buy(GameObject button) { got += "buy;"; }
	}

	[Fact]
	public void EachEffectDoesWhatItsMessageAsks()
	{
		Window window = null;
		GameObject star = null, medal = null, menuOnly = null, rate = null, iosOnly = null, androidOnly = null, tips = null;
		ParticleSystem sparks = null;
		UISprite randomSprite = null;
		Transform fillTarget = null;
		UIButtonConfirm confirm = null;
		Receiver shop = null;
		UIButton disabledButton = null;
		WidgetTests.LoadScene("effects", () =>
		{
			// a window whose content plays a firework when shown
			GameObject win = new GameObject("Win");
			window = win.AddComponent<Window>();
			GameObject content = Child("Content", win);
			// The content starts hidden, so showing the window is what activates it and starts the
			// Firework.
			content.SetActive(false);
			star = Child("Star", content);
			star.AddComponent<UISprite>();
			star.transform.localScale = new Vector3(40f, 40f, 1f);
			medal = Child("Medal", content);
			sparks = medal.AddComponent<ParticleSystem>();
			Firework firework = content.AddComponent<Firework>();
			firework.onEvent = Firework.Event.OnWindowShow;
			firework.items = new[] {
				new Firework.Item { target = star, type = Firework.Item.Type.Zoom, delay = 0.2f },
				new Firework.Item { target = medal, type = Firework.Item.Type.ParticleSystem, delay = 0.5f } };

			GameObject ui = new GameObject("UI");
			menuOnly = Child("MenuOnly", ui);
			menuOnly.SetActive(false);
			ui.AddComponent<OnLoadTimedActive>().objectToActivate = menuOnly;
			iosOnly = Child("iOSOnly", ui);
			iosOnly.AddComponent<ShowByPlatformObject>().type = ShowByPlatformObject.Type.iOSOnly;
			androidOnly = Child("AndroidOnly", ui);
			androidOnly.AddComponent<ShowByPlatformObject>().type = ShowByPlatformObject.Type.AndroidOnly;

			tips = Child("Tips", ui);
			for (int i = 0; i < 4; i++) Child("Tip" + i, tips).AddComponent<UILabel>();
			tips.AddComponent<UIRandomShow>();

			GameObject random = Child("RandomSprite", ui);
			randomSprite = random.AddComponent<UISprite>();
			UISpriteRandomOnStart spriteRandom = random.AddComponent<UISpriteRandomOnStart>();
			spriteRandom.spriteBase = "cloud";
			spriteRandom.startValue = 1;
			spriteRandom.endValue = 3;

			GameObject fill = Child("Fill", ui);
			fill.AddComponent<UIFilledSprite>().fillAmount = 0.25f;
			fillTarget = Child("Thumb", ui).transform;
			UIFilledAmountScale fillScale = fill.AddComponent<UIFilledAmountScale>();
			fillScale.target = fillTarget;
			fillScale.scaleMax = 200f;
			fillScale.padding = 4f;

			GameObject device = Child("DeviceOnly", ui);
			disabledButton = device.AddComponent<UIButton>();
			device.AddComponent<DisableDeviceComponents>().components = new MonoBehaviour[] { disabledButton };
			GameObject row = Child("Row", Child("Table", ui));
			rate = Child("Rate", row);
			row.AddComponent<DisableDeviceGameObjects>().gameobjects = new[] { rate };

			// a sell button that asks "yes / no" first
			shop = ui.AddComponent<Receiver>();
			GameObject sell = Child("Sell", ui);
			UIButtonMessage action = sell.AddComponent<UIButtonMessage>();
			action.target = ui;
			action.functionName = "buy";
			action.enabled = false;
			UIButtonMessage ask = sell.AddComponent<UIButtonMessage>();
			ask.functionName = "onDo";
			confirm = sell.AddComponent<UIButtonConfirm>();
			confirm.button = Child("Background", sell).AddComponent<UISprite>();
			confirm.button.transform.localScale = new Vector3(100f, 40f, 1f);
			confirm.@lock = Child("Lock", ui);
			// The lock's collider is expected on while the question is shown and off once it is
			// answered.
			confirm.@lock.AddComponent<BoxCollider>();
			foreach (string answer in new[] { "doYes", "doNo" })
			{
				UIButtonMessage button = Child(answer, sell).AddComponent<UIButtonMessage>();
				button.target = sell;
				button.functionName = answer;
			}
			confirm.yes = sell.transform.Find("doYes").gameObject;
			confirm.no = sell.transform.Find("doNo").gameObject;
		});
		// Two frames let the components' start-up logic run before the checks.
		Engine.Run(2);

		Assert.False(iosOnly.activeSelf);
		Assert.True(androidOnly.activeSelf);
		Assert.Equal(1, Array.FindAll(tips.GetComponentsInChildren<UILabel>(), l => l.gameObject.activeSelf).Length);
		Assert.Contains(randomSprite.spriteName, new[] { "cloud1", "cloud2", "cloud3" });
		Assert.Equal(new Vector3(54f, 1f, 1f), fillTarget.localScale);
		Assert.False(disabledButton.enabled);
		Assert.False(rate.activeSelf);

		GlobalEventsExt.OnLoadMenuAfterEvent();
		Assert.True(menuOnly.activeSelf);

		window.show();
		// Showing the window doubles the star at once, from (40, 40, 1) to (80, 80, 2), before its
		// 0.2 s delay has passed.
		Assert.Equal(new Vector3(80f, 80f, 2f), star.transform.localScale);
		Engine.RunSeconds(0.3f);
		Assert.False(sparks.isPlaying);
		Engine.RunSeconds(1f);
		Assert.True(sparks.isPlaying);
		// After the zoom the star is back at its own scale.
		Assert.Equal(new Vector3(40f, 40f, 1f), star.transform.localScale);

		GameObject.Find("UI/Sell").SendMessage("OnClick");
		Engine.RunSeconds(0.5f);
		Assert.Equal(Vector3.one, confirm.yes.transform.localScale);
		// The yes button sits at half the background's 100 × 40 scale: (50, 20, 0).
		Assert.Equal(new Vector3(50f, 20f, 0f), confirm.yes.transform.localPosition);
		Assert.True(confirm.@lock.GetComponent<BoxCollider>().enabled);
		Assert.Equal(string.Empty, shop.got);
		confirm.yes.SendMessage("OnClick");
		Engine.RunSeconds(0.5f);
		Assert.Equal("buy;", shop.got);
		Assert.Equal(Vector3.zero, confirm.yes.transform.localScale);
		Assert.False(confirm.@lock.GetComponent<BoxCollider>().enabled);
		// A second ask answered with "no" leaves the single earlier purchase as the only one and
		// hides the no button.
		GameObject.Find("UI/Sell").SendMessage("OnClick");
		confirm.no.SendMessage("OnClick");
		Engine.RunSeconds(0.5f);
		Assert.Equal("buy;", shop.got);
		Assert.Equal(Vector3.zero, confirm.no.transform.localScale);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void PoolReusesReturnedObjectsAndDestroysOthers()
	{
		// The prefab path resolves to this factory, so the pool can create instances without asset
		// files.
		Engine.RegisterPrefab("Prefabs/Bullets/TestArrow", () => new GameObject("TestArrow"));
		WidgetTests.LoadScene("pool", () =>
		{
			// The pool holds two arrows under the uid "bulletTestArrow".
			new GameObject("UnitsPull").AddComponent<UnitsPull>().items =
				new[] { new UnitsPull.UnitsPullItem("bulletTestArrow", 2, "Prefabs/Bullets/TestArrow", false) };
		});
		GameObject first = UnitsPull.Instantiate("bulletTestArrow", "Prefabs/Bullets/TestArrow");
		GameObject second = UnitsPull.Instantiate("bulletTestArrow", "Prefabs/Bullets/TestArrow");
		Assert.NotSame(first, second);
		UnitsPull.Destroy("bulletTestArrow", first);
		Assert.False(first.activeSelf);
		// A returned object is deactivated and handed out again, activated, before any new one is
		// made.
		Assert.Same(first, UnitsPull.Instantiate("bulletTestArrow", "Prefabs/Bullets/TestArrow"));
		Assert.True(first.activeSelf);

		// returned later, by time or by its own timer
		UnitsPull.Destroy("bulletTestArrow", second, 1f);
		// The first arrow's own timer returns it under the same uid; by 5.5 s both it and the
		// second arrow are back in the pool.
		first.AddComponent<UnitsPullDestroyTimed>().uid = "bulletTestArrow";
		Engine.RunSeconds(0.5f);
		Assert.True(second.activeSelf);
		Engine.RunSeconds(5f);
		Assert.False(second.activeSelf);
		Assert.False(first.activeSelf);
		Assert.Same(first, UnitsPull.Instantiate("bulletTestArrow", "Prefabs/Bullets/TestArrow"));

		// an object of no pool is destroyed
		GameObject other = UnitsPull.Instantiate("dieUnknown", "Prefabs/Bullets/TestArrow");
		UnitsPull.Destroy("dieUnknown", other);
		Engine.Step();
		// The destroy takes effect after a frame step; Unity's overloaded equality then reports
		// the destroyed object as null.
		Assert.True(other == null);
		Assert.Empty(Engine.exceptions);
	}

	// a transition's widget goes through its colours, one step each, over the duration
	[Fact]
	public void TransitionItemGoesThroughItsColoursOverTheDuration()
	{
		UISprite sprite = null;
		TransitionItem item = null;
		WidgetTests.LoadScene("transition", () =>
		{
			GameObject go = new GameObject("TransitionItem");
			sprite = go.AddComponent<UISprite>();
			item = go.AddComponent<TransitionItem>();
			// Three colours over the 6 s duration; the test allows 7 s for the sprite to reach the
			// last one, red.
			item.colorOverTime = new[] { Color.black, Color.white, Color.red };
		});
		item.StartCoroutine(item.start(6f));
		Assert.True(GameHost.RunUntil(() => sprite.color == Color.red, 7f));
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void PooledObjectWithItsOwnTimerGoesBackEachTimeItIsHandedOut()
	{
		// The timer is part of the prefab, so every instance the pool creates returns itself after
		// 1 s.
		Engine.RegisterPrefab("Prefabs/Units/Die/TestBones", () =>
		{
			GameObject bones = new GameObject("TestBones");
			UnitsPullDestroyTimed timed = bones.AddComponent<UnitsPullDestroyTimed>();
			timed.uid = "dieTestBones";
			timed.destroyTime = 1f;
			return bones;
		});
		WidgetTests.LoadScene("pool", () =>
		{
			new GameObject("UnitsPull").AddComponent<UnitsPull>().items =
				new[] { new UnitsPull.UnitsPullItem("dieTestBones", 1, "Prefabs/Units/Die/TestBones", false) };
		});
		GameObject bones = UnitsPull.Instantiate("dieTestBones", "Prefabs/Units/Die/TestBones");
		Assert.True(GameHost.RunUntil(() => !bones.activeSelf, 3f));
		// With a pool of one, the object handed out again must be the same one the timer returned.
		Assert.Same(bones, UnitsPull.Instantiate("dieTestBones", "Prefabs/Units/Die/TestBones"));
		Assert.True(bones.activeSelf);
		// The timer runs again on each hand-out, not only on the first.
		Assert.True(GameHost.RunUntil(() => !bones.activeSelf, 3f));
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void FireworkHiddenDuringItsDelayPutsItsTargetBack()
	{
		GameObject content = null, star = null;
		WidgetTests.LoadScene("firework", () =>
		{
			content = new GameObject("Content");
			content.SetActive(false);
			star = Child("Star", content);
			star.AddComponent<UISprite>();
			star.transform.localScale = new Vector3(40f, 40f, 1f);
			content.AddComponent<Firework>().items = new[] { new Firework.Item { target = star, type = Firework.Item.Type.Zoom, delay = 0.5f } };
		});
		// Activating the content applies the zoom's start scale at once, before the 0.5 s delay.
		content.SetActive(true);
		Assert.Equal(new Vector3(80f, 80f, 2f), star.transform.localScale);
		// Hidden during the delay, the star is put back to its own scale with full alpha.
		content.SetActive(false);
		Assert.Equal(new Vector3(40f, 40f, 1f), star.transform.localScale);
		Assert.Equal(1f, star.GetComponent<UISprite>().color.a);

		// shown again, it zooms from the target's own size and ends there
		content.SetActive(true);
		Assert.Equal(new Vector3(80f, 80f, 2f), star.transform.localScale);
		// The second zoom starts from (40, 40, 1), not from the doubled scale, and ends back
		// there.
		Assert.True(GameHost.RunUntil(() => star.transform.localScale == new Vector3(40f, 40f, 1f), 3f));
		Assert.Empty(Engine.exceptions);
	}
}
