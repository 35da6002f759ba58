/*
 * Describes one node of a waypoint graph: its next and previous points, optional switchers, and
 * wait and ownership settings. getNextPathPoint turns a branch index into a neighbouring
 * PathPoint. getSwitcherBotValue and getSwitcherValue choose that index from a PathSwitcher, a
 * neutral-bot switcher, a village owner, a round-robin counter or a random pick. catchPoint and
 * Main are empty virtual hooks.
 */
using UnityEngine;

[System.Serializable]
[ExecuteInEditMode]
public class PathPoint : MonoBehaviourExt
{
	public float botPointK = 0;
	public bool waitForGroup = false;

	public int prevPointSize;
	public int nextPointSize;

	public Transform[] nextPoint;
	public Transform[] prevPoint;

	public Transform switcher;
	public Transform village;
	public Transform bot;
	
	public int id;
	public bool neutral;	
	public string group = string.Empty;
	
	//Wait
	public float waitFrom;
	public float waitTo;
	public bool drawDotOnMinimap = true;
	public bool switchOrdered = false;
	public bool switchTeleport = false;
	public string setUnitTag = string.Empty;
	public int switcherPlayerId = 0;

	public bool switchVillage;		
	public Transform villageSwitcher;

	public bool switchNPC;		
	public Transform npcSwitcher;
	public bool needToReverse;

	/// <summary>
	/// Round-robin counter for switchOrdered. It is incremented before use, so with three
	/// neighbours the picks run 1, 2, 0, 1.
	/// </summary>
	int lastSwitchOrderIndex = 0;	

	public bool refreshReverse = false;
	[HideInInspector]
	public bool reverse = false;

	public bool wayPointsCheckedPlayer1 = false;
	public bool wayPointsCheckedPlayer2 = false;

	//for editor
	[HideInInspector]
	public bool insEdit = false;
		
	/// <summary>
	/// Only player ids 1 and 2 have flags, so any other id gives false.
	/// </summary>
	public virtual bool wayPointChecked(int playerId)
	{
		return (playerId == 1 && wayPointsCheckedPlayer1) || (playerId == 2 && wayPointsCheckedPlayer2);
	}

	public override void Awake() {
		if (switcher != null) {
			PathSwitcher ps = switcher.GetComponent(typeof(PathSwitcher)) as PathSwitcher;
			if (ps != null)
				switcherPlayerId = ps.playerId;
		}
	}
	
	public virtual PathPoint getNextPathPoint(int wayIndex, bool reverse)
	{
		PathPoint pp = null;
		if (reverse) {
			// An index past the end falls back to the last neighbour. With no neighbours the
			// result is null.
			if (prevPoint.Length <= wayIndex)
				wayIndex = prevPoint.Length - 1; //no target path points hack
			pp = (prevPoint.Length > 0 ? prevPoint[wayIndex].GetComponent(
				typeof(PathPoint)) as PathPoint : null);
		} else {
			if (nextPoint.Length <= wayIndex)
				wayIndex = nextPoint.Length - 1; //no target path points hack
			pp = (nextPoint.Length > 0?nextPoint[wayIndex].GetComponent(
				typeof(PathPoint)) as PathPoint:null);
		}
		return pp;
	}
	
	public virtual void catchPoint(int playerId, bool reverse, Transform currentPointTr, Transform prevPointTr) {

	}
	
	//Instructions for bot next point
	public virtual int getSwitcherBotValue(int maxIndex) {
		int deepSwitcherValue = 0;
		int manualValue = -1;
		refreshReverse = false;
		if (switcher == null) {
			if (switchNPC && npcSwitcher != null) {
				NeutralBotSwitcher nbs = (NeutralBotSwitcher)npcSwitcher.GetComponent(typeof(NeutralBotSwitcher));
				if (nbs != null) {
					manualValue = nbs.getValue(maxIndex);
				}
			}	
			// A village owned by a player overrides every other choice. The point adopts that
			// player's reverse flag, sets refreshReverse and returns 0.
			if (switchVillage && villageSwitcher != null) {
				VillageMain vm = (VillageMain)villageSwitcher.GetComponent(typeof(VillageMain));
				if (vm != null && vm.playerId != 0) {
					refreshReverse = true;
					reverse = vm.playerMain.reverse;
					deepSwitcherValue = 0;
					return deepSwitcherValue;
				}
			}	
			// Ordered switching counts both next and previous points and replaces any neutral-bot
			// value.
			if (switchOrdered) {
				maxIndex = nextPoint.Length + prevPoint.Length;
				lastSwitchOrderIndex ++;
				if (lastSwitchOrderIndex >= maxIndex) 
					lastSwitchOrderIndex = 0;
				manualValue = lastSwitchOrderIndex;
			}
			// The integer Random.Range excludes maxIndex, so picks run from 0 to maxIndex-1.
			deepSwitcherValue = manualValue < 0 ? Random.Range(0, maxIndex) : manualValue;
		} else {
			PathSwitcher ps = (PathSwitcher)switcher.GetComponent(typeof(PathSwitcher));
			deepSwitcherValue = 0;
			if (ps.disabled) {
				deepSwitcherValue = ps.switcherValue;
			}  else {
				// Weighted pick. Weights [2,1,3] sum to 6, and rnd 1–2 gives 0, 3 gives 1, and 4–6
				// gives 2. With no positive weight the loop never returns, and a uniform pick is
				// used.
				int prior = 0;
				foreach(int i in ps.switcherPathsPrior) {
					prior += i;
				}
				int rnd = Random.Range(1, prior+1);
				int n = 0;
				deepSwitcherValue = 0;
				foreach(int i in ps.switcherPathsPrior) {
					n += i;
					if (n >= rnd) {
						return deepSwitcherValue;
					}
					deepSwitcherValue ++;
				}
				deepSwitcherValue = Random.Range(0, maxIndex);
			}
		}
		return deepSwitcherValue;
	}		
		
	//For waypoint switching
	public virtual int getSwitcherValue(int maxIndex) {
		int ret;
		if (switchNPC && npcSwitcher != null) {
			NeutralBotSwitcher nbs = (NeutralBotSwitcher)npcSwitcher.GetComponent(typeof(NeutralBotSwitcher));
			if (nbs != null) {
				return nbs.getValue(maxIndex);
			}
		}
		// Without a switcher the pick is uniform. A switcher that lacks a PathSwitcher yields 0.
		if (!switcher) {
			ret = Random.Range(0, maxIndex);
		} else {
			int deepSwitcherValue = 0;
			PathSwitcher ps = switcher.GetComponent(typeof(PathSwitcher)) as PathSwitcher;
			if (ps)
				deepSwitcherValue = ps.switcherValue;
			ret = deepSwitcherValue;
		}
		return ret;
	}
	
	public override void Main() {
	}
}
