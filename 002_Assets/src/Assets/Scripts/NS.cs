using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Base of every networked object of a level (units, buildings, places, switchers, trees, the trebuchet)
// and of MainLoader. An RPC is sent through the object's NetworkSolutionView: NSView.RPC(this, method, target, args);
// offline, the targets that include this machine run the method here at once (NetworkSolutionMain.offlineAndMe).
// The virtual members below are the ones its subclasses override. Its view (NSView) comes from NetworkSolution.
[Serializable]
public class NS : NetworkSolution
{
	// The two sides of a game.
	private const int playersCount = 2;

	/// <summary>
	/// Ready state is static and shared by every NS object. The last object to get PlayerReady is
	/// the one that starts OnPlayersReady.
	/// </summary>
	[NonSerialized]
	private static List<int> playersReady = new List<int>();

	[NonSerialized]
	private static NS playersReadyReceiver;

	[NonSerialized]
	private static float playersReadyTime;

	// A new view ID of this machine's player, for an object that is about to be created on every machine.
	public static NetworkSolutionViewID allocateViewID()
	{
		return new NetworkSolutionViewID(true);
	}

	// Registers this object's view under the fixed ID -9999 that NetworkSolutionMain keeps for the object that
	// lives through all scenes, so that the players' status RPCs find it.
	public virtual void Connect()
	{
		NSView.setup = true;
		NSView.setViewID(new NetworkSolutionViewID(-9999, new NetworkSolutionPlayer(-1)));
	}

	// A player has loaded the level; once both have, OnPlayersReady starts here, ping seconds later.
	public void PlayerReady(int playerId, float ping)
	{
		// A repeat report from the same player is not counted twice.
		if (!playersReady.Contains(playerId))
		{
			playersReady.Add(playerId);
		}
		playersReadyReceiver = this;
		// Each report moves the start time. E.g. a report with ping 0.5 at time 10 starts
		// OnPlayersReady no sooner than 10.5.
		playersReadyTime = Time.time + ping;
	}

	public static void Reset()
	{
		playersReady.Clear();
		playersReadyReceiver = null;
	}

	// Called every frame (MainLoader.Update).
	public static void update()
	{
		if (playersReadyReceiver == null) return;
		if (playersReady.Count < playersCount) return;
		if (Time.time < playersReadyTime) return;

		// Reset clears the receiver before the coroutine starts, so OnPlayersReady runs once for
		// each full round of reports.
		NS receiver = playersReadyReceiver;
		Reset();
		receiver.StartCoroutine(receiver.OnPlayersReady());
	}

	public virtual IEnumerator OnPlayersReady()
	{
		yield break;
	}

	// Level events (GlobalEventsExt)

	public virtual void OnLoad()
	{
	}

	public virtual void OnLateLoad()
	{
	}

	public virtual void OnApplicationQuit()
	{
	}

	// Localized objects (LocalizationSystem)

	public virtual string title { get; set; }

	public virtual string text { get; set; }

	public virtual void updateUI()
	{
	}

	// Players' status and Tapjoy (MainLoader)

	public virtual void sendStatusMain(int playerId)
	{
	}

	public virtual void sendStatusTime()
	{
	}

	public virtual void onPlayerReadyRPC(int playerId)
	{
	}

	public virtual void onPlayerTimeRPC(float time)
	{
	}

	public virtual IEnumerator onPlayerTimeRPCBack(float time)
	{
		yield break;
	}

	public virtual void tapjoyConnectSuccess()
	{
	}

	public virtual void tapPointsEarned(int points)
	{
	}

	public virtual void getTapPointsSucceeded(int points)
	{
	}

	public virtual void spendTapPointsSucceeded(int points)
	{
	}

	// Building places (BuildingPlace)

	public virtual int playerId { get; set; }

	/// <summary>
	/// By default nobody may build or catch here; subclasses that allow it override these.
	/// </summary>
	public virtual bool canBuild(int playerId)
	{
		return false;
	}

	public virtual bool canCatch(int playerId)
	{
		return false;
	}

	public virtual void showTurretWindow(GameObject gameObject)
	{
	}

	public virtual void onStartBuild(int playerId)
	{
	}

	public virtual void onBuild(int playerId)
	{
	}

	public virtual void onStartCatch(int playerId)
	{
	}

	public virtual void onCatch(int playerId)
	{
	}

	public virtual void onEndCatch(int playerId)
	{
	}

	public virtual void onStartDestroy(int playerId)
	{
	}

	public virtual void onDestroy()
	{
	}

	public virtual IEnumerator onDestroyYield()
	{
		yield break;
	}

	// Towers being built (TurretBuilding)

	public virtual void initialize(BuildingMain buildingMain, TurretInfo turretInfo, bool towerUpgrade)
	{
	}

	public virtual IEnumerator buildingProgress(bool destroy)
	{
		yield break;
	}

	public virtual void buildingCompleted()
	{
	}

	public virtual void buildingDestroyed(bool forUpgrade)
	{
	}

	public virtual void onDestroy(bool forUpgrade)
	{
	}

	// Path switchers (PathSwitcher)

	public virtual void startSwitch()
	{
	}

	public virtual void changeSwitch()
	{
	}

	public virtual void switchElement(GameObject @object)
	{
	}

	public virtual void switchElement(int wayIndex)
	{
	}

	public virtual void switchElementRPC(int value)
	{
	}

	public virtual void showVisualValues()
	{
	}

	public virtual void disableSwitcherFor(int playerId)
	{
	}

	public virtual void enableSwitcherFor(int playerId)
	{
	}

	public virtual void convertToPrior(float[] prior)
	{
	}

	public virtual void recalcSwitcherK(VillageMain myCastle, List<UnitCommon> enemyUnits, List<UnitCommon> myUnits)
	{
	}

	public virtual float getKBotValues()
	{
		return 0;
	}

	// The trebuchet (Trebuchet)

	public virtual void init()
	{
	}

	public virtual void initUnit()
	{
	}

	public virtual void reset()
	{
	}

	public virtual void reload()
	{
	}

	public virtual void hit()
	{
	}

	public virtual void fire(int trebuchetSlotIndex)
	{
	}

	public virtual void unitFire(Vector3 target, int count, float damage)
	{
	}

	public virtual void TrebuchetFire(Vector3 targetVector, bool initSkeletons, int trebuchetSlotIndex, int bulletCount, int currentCount, float _destroyRadius, float _damage, float _speed)
	{
	}

	public virtual void OnHit(int index, Vector3 point)
	{
	}

	// Hits and captures (UnitCommon)

	public virtual bool hit(NetworkSolutionViewID hitOwner, StorageUnit branchLevel, float damage, string spec, float specValue)
	{
		// By default a hit is not taken.
		return false;
	}

	public virtual bool hit(UnitMain hitOwner, StorageUnit branchLevel, float damage, string spec, float specValue)
	{
		return false;
	}

	public virtual void hitCallRPC(NetworkSolutionViewID hitOwner, Vector3 brLvl, float hitDamage, string spec, float specValue)
	{
	}

	public virtual void hitRPC(Vector3 brLvl, float hitDamage, NetworkSolutionViewID hitOwner, string spec, float specValue)
	{
	}

	protected virtual void OnHit(StorageUnit branchLevel, float hitDamage, string spec, float specValue)
	{
	}

	protected virtual void OnCapture(int playerId)
	{
	}

	protected virtual void capture(int playerId)
	{
	}

	protected virtual void captureLast()
	{
	}

	protected virtual void captureNet()
	{
	}

	// Worker trees (WorkerTree)

	public virtual void init(UnitMain unitMain)
	{
	}

	public virtual void initRPC(NetworkSolutionViewID viewID)
	{
	}

	public virtual void resetWorker()
	{
	}

	public virtual bool canCatch(UnitMain unitMain)
	{
		return false;
	}

	public virtual bool canHit(UnitMain unitMain)
	{
		return false;
	}

	public virtual float hit(float damage)
	{
		return 0;
	}

	public virtual IEnumerator dieRPC()
	{
		yield break;
	}
}
