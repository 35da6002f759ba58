using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static GameHost;

// The level's events through the example's level scenes, by the player's input: village window, trebuchet and
// magic buttons (TrebuchetSlotButton, SpecialMagicButton), gestures, the level's end, the first level's tutorial
// (MapTutorial.cs) and the last map (MapLastMap.cs). Only level 1 has the tutorial: the other tests play level 2.
[Collection("Engine")]
public class LevelEventsTests : IDisposable
{
	readonly GameHost host = new GameHost();

	public void Dispose()
	{
		host.Dispose();
	}

	// the level started from the menu; a tap ends its fly-over (PreviewCamera, 2 s after the loader) at once
	PlayerMain Play(int level, Action beforeLevel = null)
	{
		Assert.True(host.Boot().done);
		// Runs after the boot and before the level starts, so prefs set here are the ones the
		// level reads.
		if (beforeLevel != null) beforeLevel();
		Assert.True(host.StartLevel(level, 0));
		// 2.5 s is past the fly-over's start at 2 s; the tap then ends it, and 0.5 s lets the
		// level settle.
		Engine.RunSeconds(2.5f);
		FingerGestures.RaiseFingerUp(0, Vector2.zero, 0.1f);
		Engine.RunSeconds(0.5f);
		return Players.getMain(1);
	}

	static UnitMain[] Units(int playerId)
	{
		// Workers are left out: only the units the player or the bot made count.
		return App.unitsList.OfType<UnitMain>().Where(u => u.playerId == playerId && !u.worker).ToArray();
	}

	[Fact]
	public void VillageIsUpgradedAndBuysAUnitFromItsWindow()
	{
		// the player has a 50 % "units.cost" skill (as the menu saves it): a unit of 50 wood costs him 25
		PlayerMain player = Play(2, () => PlayerPrefsExt.SetIntSecure("Skills.units.cost.value", 50));
		VillageMain village = Find("/LevelPath/Villages/Village1").GetComponent<VillageMain>();
		// Player 1 catches the village at once, without a unit having to stand in it.
		village.onCatch(1); // its catch bar full
		Engine.RunSeconds(1f);
		Click("/BarsPanel3D/VillageIcon(Clone)/Click");
		Engine.RunSeconds(2f);
		string window = "/UI Root/Camera/HUD/PanelVillages/";

		int wood = player.resources.wood;
		Click(window + "Info/Upgrade/UpgradeButton");
		// Level 2 costs 300 and gives the village two workers and a catch time of 10 s.
		Assert.Equal(wood - 300, player.resources.wood);
		Assert.Equal(2, village.level);
		Assert.Equal(2, village.workers.Length);
		Assert.Equal(10f, village.timeToCatch);
		// One frame, so the window refreshes the button before its state is read.
		Engine.Step();
		// the next level costs 500: the button is off, and the upgrade itself refuses
		Assert.False(Find(window + "Info/Upgrade").transform.Find("UpgradeButton").gameObject.activeSelf);
		wood = player.resources.wood;
		Assert.False(village.upgradeVillage());
		Assert.Equal(wood, player.resources.wood);

		Click(window + "Button0/Item/Button");
		Assert.Equal(wood - 25, player.resources.wood);
		Engine.RunSeconds(0.5f);
		UnitMain unit = Assert.Single(Units(1));
		Assert.True(Vector3.Distance(village.unitPosition.position, unit.transform.position) < 5f);

		// too little wood for a unit: its button is off; enough for its cost after the skill: on
		Transform item = Find(window + "Button0/Item").transform;
		// 20 is below the 25 the unit costs after the skill: the button is off. 30 is below the
		// base cost of 50 but above 25, so the button must compare against the cost after the
		// skill.
		player.resources.wood = 20;
		Engine.Step();
		Assert.False(item.Find("Button").gameObject.activeSelf);
		player.resources.wood = 30;
		Engine.Step();
		Assert.True(item.Find("Button").gameObject.activeSelf);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void TrebuchetFiresWhereThePlayerTapsThenReloads()
	{
		PlayerMain player = Play(2);
		EventSendMessage place = Find("/TrebuchetPlace").GetComponent<EventSendMessage>();
		BuildingMain castle2 = Players.castle2;
		Vector3 target = castle2.transform.position;

		// not reloaded yet: the tap fires nothing
		Click("/UI Root/Camera/HUD/Trebuchet/Button");
		// place.call stands in for the player's tap on the ground at the target.
		place.call(target);
		Assert.Empty(UnityEngine.Object.FindObjectsOfType(typeof(Bullet)));

		Assert.True(RunUntil(() => player.trebuchetIconReloaded, 30f));
		// a paid slot without bullets does not arm it
		Click("/UI Root/Camera/HUD/Trebuchet/Slot2");
		Assert.False(Players.waitTrebuchetTarget);
		Click("/UI Root/Camera/HUD/Trebuchet/Button");
		place.call(target);
		Assert.False(player.trebuchetIconReloaded);
		Assert.True(RunUntil(() => castle2.lifes < castle2.lifesMax, 15f));
		// One stone takes 50 / 3 = 16.67 lives off the castle, compared to 2 decimals.
		Assert.Equal(castle2.lifesMax - 50f / 3f, castle2.lifes, 2);
		Assert.True(Find("/BarsPanel/TrebuchetEffect(Clone)").GetComponent<ParticleSystem>().isPlaying);

		// bullets bought in the shop: slot 2 throws 10 of them and spends one
		Trebuchet.addBullets(2, 2);
		Assert.True(RunUntil(() => player.trebuchetIconReloaded, 30f));
		float lifes = castle2.lifes;
		Click("/UI Root/Camera/HUD/Trebuchet/Slot2");
		place.call(target);
		Assert.Equal(1, PlayerPrefsExt.GetIntSecure("Trebuchet.bullets.2", 0));
		Assert.Equal(10, UnityEngine.Object.FindObjectsOfType(typeof(Bullet)).Length);
		Assert.True(RunUntil(() => castle2.lifes < lifes, 15f));
		// the stones' FollowObjectBehind camera effect stays off (CameraEffect.counter): on, the camera would ride a
		// stone and go with it
		Engine.RunSeconds(5f);
		Assert.True(App.mainCamera != null && CameraEffect.current.isFree());
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void CastleCastsItsThreeMagicsOnceReady()
	{
		PlayerMain player = Play(2);
		BuildingMain castle = Players.castle1;
		string magic = "/UI Root/Camera/HUD/Buildings/Magic/Magic";
		Click(magic + "1");
		// The first click, while the magic is cooling down, must not count as a use.
		Assert.Equal(0, castle.specialMagicUsed[1]); // still cooling down
		// All three are made ready directly, so the test does not wait for their cooldowns.
		for (int i = 0; i < 3; i++) castle.specialMagicReady[i] = true; // as the tutorial makes them ready

		// an enemy right at the castle: destroyed within the radius
		Players.castle2.unitCast(castle.transform.position + new Vector3(-10, 0, 5), new StorageUnit(0, 0, UnitDataBranchType.Unit));
		Engine.Step();
		UnitMain enemy = Assert.Single(Units(2));
		int wood = player.resources.wood;
		Click(magic + "0");
		Click(magic + "1");
		Click(magic + "2");
		Engine.RunSeconds(1.5f);
		Assert.True(enemy.destroing);
		Assert.Equal(0, castle.castleUnitsInside);
		Assert.Equal(wood + 100, player.resources.wood);
		Assert.True(RunUntil(() => Units(1).Length == 3, 6f));
		// each once
		Assert.Equal(new[] { 1, 1, 1 }, castle.specialMagicUsed);
		// A second click on a magic already used leaves its count at 1.
		Click(magic + "1");
		Assert.Equal(1, castle.specialMagicUsed[1]);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void PlayerWinsWhenHisUnitsFillTheEnemyCastle()
	{
		Play(2);
		int gold = PlayerPrefsExt.GetInt("ResourcesGold", 0);
		// the top bar's enemy castle icon counts the places left in it
		UILabel enemyCastle = Players.getMain(2).linkerCastleIcon.uiLabel;
		// At the start the icon shows the enemy castle's full capacity.
		Assert.Equal(Players.castle2.castleUnitsMax.ToString(), enemyCastle.text);
		// nine of his units are in already; the tenth walks the last metres of the road
		Players.castle2.castleUnitsInside = Players.castle2.castleUnitsMax - 1;
		Players.castle1.unitCast(new Vector3(0, 0, 222), new StorageUnit(0, 0, UnitDataBranchType.Unit));
		Assert.True(RunUntil(() => Shown(Windows.Type.Win) != null, 20f));
		Assert.True(App.isGameEnds());
		Assert.Equal("0", enemyCastle.text);
		Assert.Equal(1, PlayerPrefsExt.GetIntSecure("Level2Completed", 0));
		Assert.Equal(1, PlayerPrefsExt.GetIntSecure("Level2Wins0", 0));
		Assert.Equal(30, PlayerPrefsExt.GetIntSecure("CurrentLevel.gained.gold", 0)); // the map's gold for a first win
		Assert.Equal(gold + 30, PlayerPrefsExt.GetInt("ResourcesGold", 0));
		// and its 50 gems: the player's level 1 (45 gems), 5 towards the next
		Assert.Equal(1, PlayerPrefsExt.GetIntSecure("PlayerLevel", 0));
		Assert.Equal(5, PlayerPrefsExt.GetIntSecure("PlayerSkillPoints", 0));
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void PlayerLosesToTheBotThenOutlastsTheLevelTimer()
	{
		Play(2);
		Players.castle1.castleUnitsInside = Players.castle1.castleUnitsMax - 1;
		// The same as the win test, turned round: the bot's unit, cast at z = 18, fills the
		// player's last place.
		Players.castle2.unitCast(new Vector3(0, 0, 18), new StorageUnit(0, 0, UnitDataBranchType.Unit));
		Assert.True(RunUntil(() => Shown(Windows.Type.Defeat) != null, 20f));
		Assert.Equal(0, PlayerPrefsExt.GetIntSecure("Level2Completed", 0));
		Assert.Equal(0, PlayerPrefsExt.GetIntSecure("Level2Wins0", 0));

		// the level again, now with a 40 s timer (Maps: a castle that holds out wins)
		Find("/MapsConfig/Map2").GetComponent<MapItemConfig>().info.timer.easy = 40;
		Shown(Windows.Type.Defeat).OnButtonClick(Shown(Windows.Type.Defeat).transform.Find("Content/repeat").gameObject);
		// The repeat reloads the level: the test waits for new, initialised players before it
		// waits for the timer.
		Assert.True(RunUntil(() => Players._players != null && Players._players.inited && App.inGame && !App.isGameEnds(), 30f));
		// 70 s is well over the 40 s timer.
		Assert.True(RunUntil(() => Shown(Windows.Type.Win) != null, 70f));
		Assert.Equal(1, PlayerPrefsExt.GetIntSecure("Level2Completed", 0));
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void CameraFliesOverThenFollowsDragPinchShakeAndPause()
	{
		Assert.True(host.Boot().done);
		Assert.True(host.StartLevel(2, 0));
		// Play is not used here, because the test looks at the fly-over before the tap ends it.
		Engine.RunSeconds(2.5f);
		// the fly-over: game paused, the camera on its spline; a tap ends it at the path's end
		Transform rig = App.mainCameraMovement.transform;
		Vector3 flying = rig.position;
		Engine.RunSeconds(1f);
		// The game is paused, yet the camera has moved: the fly-over runs even while the time
		// scale is 0.
		Assert.Equal(0f, Time.timeScale);
		Assert.NotEqual(flying, rig.position);
		FingerGestures.RaiseFingerUp(0, Vector2.zero, 0.1f);
		Engine.Step();
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(PathCamera.instance.getEndPoint(), rig.position);

		// a drag to the right on the ground moves the camera left along its path
		FingerGestures.RaiseDragBegin(new Vector2(312, 100), new Vector2(312, 100));
		FingerGestures.RaiseDragMove(new Vector2(512, 100), new Vector2(200, 0));
		FingerGestures.RaiseDragEnd(new Vector2(512, 100));
		Assert.True(rig.position.x < PathCamera.instance.getEndPoint().x - 20f);
		// A drag moves the camera along the path but keeps it at the normal path's height of 60.
		Assert.Equal(60f, rig.position.y, 3);
		// pinch out: the zoom path, lower; pinch in: back
		FingerGestures.RaisePinchBegin(new Vector2(400, 400), new Vector2(600, 400));
		FingerGestures.RaisePinchEnd(new Vector2(300, 400), new Vector2(700, 400));
		Engine.RunSeconds(1f);
		Assert.Equal(35f, rig.position.y, 3);
		FingerGestures.RaisePinchBegin(new Vector2(300, 400), new Vector2(700, 400));
		FingerGestures.RaisePinchEnd(new Vector2(400, 400), new Vector2(600, 400));
		Engine.RunSeconds(1f);
		Assert.Equal(60f, rig.position.y, 3);

		// a shake (a stone's hit) jiggles the camera for its time
		App.mainCameraMovement.shakeCamera(1f, 0.5f);
		Engine.Step();
		Assert.NotEqual(Vector3.zero, App.mainCameraMovement.cameraShake.localPosition);
		Engine.RunSeconds(1f);
		Assert.Equal(Vector3.zero, App.mainCameraMovement.cameraShake.localPosition);

		// the pause menu turns the picture grey, playing again gives the colours back
		GrayscaleSaturationEffect grey = App.mainCamera.GetComponent<GrayscaleSaturationEffect>();
		Click("/InGameMenu/PauseButton");
		Engine.RunSeconds(2f);
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(0f, grey.saturation, 2);
		Click("/InGameMenu/PauseButton");
		Engine.RunSeconds(2f);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(1f, grey.saturation, 2);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void FirstLevelTutorialTeachesStepByStep()
	{
		PlayerMain player = Play(1);
		Window window = Find("/Tutorial/Window").GetComponent<Window>();
		string trebuchet = "/UI Root/Camera/HUD/Trebuchet/Button";
		Assert.True(Tutorial.instance != null);
		Assert.Equal(Localization.instance.Get("Tutorial.step0"), window.text.text);
		// 400 of starting wood, plus 100.
		Assert.Equal(400 + 100, player.resources.wood);
		Click("/Tutorial/Window/Content/ok");
		Engine.Step();

		// build a unit: only the castle bar's first button answers now
		Assert.Equal(Localization.instance.Get("Tutorial.step1"), window.text.text);
		// While a step waits for the player's action, the window has no OK button.
		Assert.False(window.mainButton.gameObject.activeSelf);
		Click(trebuchet);
		// During this step the trebuchet button is ignored: it does not arm the trebuchet.
		Assert.False(Players.waitTrebuchetTarget);
		Click("/UI Root/Camera/HUD/Buildings/Units/Button0/Normal/Button");
		Engine.RunSeconds(1f);
		Assert.Equal(Localization.instance.Get("Tutorial.step2"), window.text.text);
		Assert.Equal("TutorialFirstPlayerUnit", Assert.Single(Units(1)).tag);
		Click("/Tutorial/Window/Content/ok");
		Engine.Run(3);

		// the trebuchet: reloaded, bullets given, its button taught
		Assert.Equal(Localization.instance.Get("Tutorial.step3"), window.text.text);
		// The tutorial itself gives 3 bullets for slot 2 and 1 for slot 3.
		Assert.Equal(3, PlayerPrefsExt.GetIntSecure("Trebuchet.bullets.2", 0));
		Assert.Equal(1, PlayerPrefsExt.GetIntSecure("Trebuchet.bullets.3", 0));
		Assert.True(player.trebuchetIconReloaded);
		Click(trebuchet);
		Engine.Step();
		Assert.True(Players.waitTrebuchetTarget);
		Assert.Equal(Localization.instance.Get("Tutorial.step4"), window.text.text);
		Click("/Tutorial/Window/Content/ok");
		Engine.Step();
		// At the end the tutorial destroys its instance and saves TutorialCompleted.
		Assert.True(Tutorial.instance == null);
		Assert.Equal(1, PlayerPrefsExt.GetInt("TutorialCompleted", 0));
		Assert.False(window.tweenObject.gameObject.activeSelf);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void LastMapOpensTheStoneWayAndItsBossEndsTheGame()
	{
		// GameHost does not reset the played-movie list, so anything from an earlier test in the
		// process is cleared here.
		Handheld.playedMovies.Clear();
		Play(MapsConfigScene.LevelsCount);
		// its video played, the stone gone, the camp's way joined to the road, the camp's units out for the bot
		Assert.Contains("LastMapVideo.mp4", Handheld.playedMovies);
		Assert.Null(GameObject.Find("/LastMapTrigger/MetaballStone"));
		// The point before the stone now has a single next point, the road's R2.
		Assert.Equal("R2", Find("/LevelPath/Points/N0").GetComponent<PathPoint>().nextPoint.Single().name);
		UnitMain boss = Assert.Single(Units(2));

		// the camp's boss (UnitMetaball): its death completes the game
		Assert.Same(boss.GetComponent<UnitMetaball>(), boss.metaball);
		boss.destroy();
		Assert.True(RunUntil(() => Shown(Windows.Type.Win) != null, 10f));
		Assert.Contains("LastGameVideo.mp4", Handheld.playedMovies);
		Assert.Equal(1, PlayerPrefsExt.GetIntSecure("Level" + MapsConfigScene.LevelsCount + "Completed", 0));
		Assert.Empty(Engine.exceptions);
	}

	// the village window's info (MapPrefabs.VillageInfoButton) filled in right after it is made, before its Start
	[Fact]
	public void VillageInfoIsFilledInBeforeItsStart()
	{
		// No boot: a bare object is enough for setTitle.
		GameObject go = new GameObject("Info");
		LinkerVillageInfo info = go.AddComponent<LinkerVillageInfo>();
		info.title = go.AddComponent<UILabel>();
		info.setTitle("Village 2");
		Assert.Equal("Village 2", info.title.text);
		// setTitle placed the object itself, before any frame has run its Start.
		Assert.Equal(-300f, go.transform.localPosition.x);
		Assert.Empty(Engine.exceptions);
	}

	// the camera's vignetting fades in to its intensity, on
	[Fact]
	public void VignettingIsTurnedOnAndFadesIn()
	{
		GameObject go = new GameObject("Main Camera");
		go.AddComponent<Camera>();
		Vignetting vignetting = go.AddComponent<Vignetting>();
		// Turned off first, so the test shows that the effect turns it on.
		vignetting.enabled = false;
		CameraEffect effect = go.AddComponent<CameraEffect>();
		effect.StartCoroutine(effect.play(CameraEffectList.Vignetting, 0.5f, 0f, 1f));
		Assert.True(RunUntil(() => vignetting.intensity == 1f, 1f));
		Assert.True(vignetting.enabled);
		Assert.Empty(Engine.exceptions);
	}

	// an event for a later tutorial step, fired early, waits for its step: it ends that step when it fires again
	[Fact]
	public void TutorialEventEndsOnlyItsOwnStep()
	{
		Play(1);
		Tutorial.FindItem(2).videoTagsVideo = true;   // step 2 (follow the unit) ends on its event
		TutorialTriggerEvent trigger = new GameObject("TutorialEvent").AddComponent<TutorialTriggerEvent>();
		trigger.index = 2;
		trigger.hit();
		Engine.RunSeconds(1f);
		// The trigger for step 2 was hit at step 0: the tutorial stays at step 0.
		Assert.Equal(0, Tutorial.lastItem.index);

		Click("/Tutorial/Window/Content/ok");
		Engine.Step();
		Click("/UI Root/Camera/HUD/Buildings/Units/Button0/Normal/Button");
		Assert.True(RunUntil(() => Tutorial.lastItem.index == 2, 2f));
		// The same trigger hit again, now at its own step, moves the tutorial on to step 3.
		trigger.hit();
		Assert.True(RunUntil(() => Tutorial.lastItem.index == 3, 2f));
		Assert.Empty(Engine.exceptions);
	}

	// the trebuchet's stones with a lifetime (Trebuchet.destroyTime; a Bullet's own default is 12 s) and a pool
	// (UnitsPull): each stone flies and hits; the first stone, back in the pool, is thrown again after the 25 s
	// reload and is not taken back mid-flight by its first throw's 28 s timer
	[Fact]
	public void TrebuchetStonesWithALifetimeHitAndComeBackFromThePool()
	{
		PlayerMain player = Play(2);
		EventSendMessage place = Find("/TrebuchetPlace").GetComponent<EventSendMessage>();
		BuildingMain castle2 = Players.castle2;
		Players.castle1.trebuchet.destroyTime = 28f;
		// A pool of one stone prefab only, so the second throw has to reuse the first stone.
		UnitsPull.instance.items = new[] { new UnitsPull.UnitsPullItem("bulletTrebuchetBullet1", 0, "Prefabs/Bullets/TrebuchetBullet1", false) };
		for (int shot = 0; shot < 2; shot++)
		{
			Assert.True(RunUntil(() => player.trebuchetIconReloaded, 30f));
			float lifes = castle2.lifes;
			Click("/UI Root/Camera/HUD/Trebuchet/Button");
			place.call(castle2.transform.position);
			Assert.True(RunUntil(() => castle2.lifes < lifes, 15f));
		}
		Assert.Empty(Engine.exceptions);
	}
}
