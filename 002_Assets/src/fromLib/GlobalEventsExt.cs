/*
 * Holds a set of process-wide static events that any script can subscribe to, each paired with a
 * static raiser method that forwards its arguments to the handlers. Subscribers attach with += and
 * detach with -=, as OnLoadTimedActive does for OnLoadMenuAfter in OnEnable and OnDisable. Raising
 * an event with no handlers attached does nothing. Each raiser runs its handlers at once on the
 * caller's thread, so handler work finishes before the raiser returns.
 */
using UnityEngine;

/// <summary>
/// Abstract and used only through its static members, so callers go through the type name and never
/// need an instance or a scene object.
/// </summary>
public abstract class GlobalEventsExt : MonoBehaviourExt
{
	/// <summary>
	/// One delegate type per event; most take no arguments, and the rest carry the data that their
	/// raiser passes through.
	/// </summary>
	public delegate void OnPrefsUpdateEventHandler ();							
	public delegate void OnLoadEventHandler ();
	public delegate void OnFirstLoadEventHandler ();
	public delegate void OnLateLoadEventHandler ();
	public delegate void OnLoadBeginEventHandler ();
	public delegate void OnLevelEndEventHandler ();
	public delegate void OnLoadMenuFirstEventHandler ();
	public delegate void OnLoadMenuEventHandler ();
	public delegate void OnLoadMenuAfterEventHandler ();
	public delegate void OnLoadMenuAfterLastEventHandler ();
	public delegate void OnUpgradesUnitSelectEventHandler ();
	public delegate void OnAchievementMakeEventHandler (string key);
	public delegate void OnUnitBuildEventHandler (int playerId, UnitCommon unitCommon);
	public delegate void OnUnitDieEventHandler (int ownerId, int killerId, UnitCommon unitCommon);
	public delegate void OnVillageAddEventHandler ();
	public delegate void OnUnitMenuUnlockEventHandler ();
	public delegate void OnSkillMenuUpEventHandler ();
	public delegate void OnCameraRotationEventHandler ();
	public delegate void OnNetworkSolutionLoadEventHandler ();
	public delegate void OnInternetStateChangeEventHandler (bool state);

	/// <summary>
	/// These static events belong to the type, not to any instance; a subscribed handler keeps its
	/// target object reachable until it is removed with -=.
	/// </summary>
	public static event OnPrefsUpdateEventHandler OnSetKey;
	public static event OnLoadEventHandler OnLoad;
	public static event OnFirstLoadEventHandler	OnFirstLoad;
	public static event OnLateLoadEventHandler OnLateLoad;
	public static event OnLoadBeginEventHandler OnLoadBegin;
	public static event OnLevelEndEventHandler OnLevelEnd;
	public static event OnLoadMenuFirstEventHandler	OnLoadMenuFirst;
	public static event OnLoadMenuEventHandler OnLoadMenu;
	public static event OnLoadMenuAfterEventHandler OnLoadMenuAfter;
	public static event OnLoadMenuAfterLastEventHandler OnLoadMenuAfterLast;
	public static event OnUpgradesUnitSelectEventHandler OnUpgradesUnitSelect;
	public static event OnAchievementMakeEventHandler OnAchievementMake;
	public static event OnUnitBuildEventHandler	OnUnitBuild;
	public static event OnUnitDieEventHandler OnUnitDie;
	public static event OnVillageAddEventHandler OnVillageAdd;
	public static event OnUnitMenuUnlockEventHandler OnUnitMenuUnlock;
	public static event OnSkillMenuUpEventHandler OnSkillMenuUp;
	public static event OnCameraRotationEventHandler OnCameraRotation;
	public static event OnNetworkSolutionLoadEventHandler OnNetworkSolutionLoad;
	public static event OnInternetStateChangeEventHandler OnInternetStateChange;

	/// <summary>
	/// Each raiser checks for null first because the event field is null while no handler is
	/// attached, and invoking a null delegate would throw NullReferenceException.
	/// </summary>
	public static void OnSetKeyEvent()
	{
		if (OnSetKey != null)
		{
			OnSetKey ();
		}
	}

	public static void OnLoadEvent()
	{
		if (OnLoad != null)
		{
			OnLoad ();
		}
	}

	public static void OnFirstLoadEvent()
	{
		if (OnFirstLoad != null)
		{
			OnFirstLoad ();
		}
	}

	public static void OnLateLoadEvent()
	{
		if (OnLateLoad != null)
		{
			OnLateLoad ();
		}
	}

	public static void OnLoadBeginEvent()
	{
		if (OnLoadBegin != null)
		{
			OnLoadBegin ();
		}
	}

	public static void OnLevelEndEvent()
	{
		if (OnLevelEnd != null)
		{
			OnLevelEnd ();
		}
	}

	public static void OnLoadMenuFirstEvent()
	{
		if (OnLoadMenuFirst != null)
		{
			OnLoadMenuFirst ();
		}
	}

	public static void OnLoadMenuEvent()
	{
		if (OnLoadMenu != null)
		{
			OnLoadMenu ();
		}
	}

	public static void OnLoadMenuAfterEvent()
	{
		if (OnLoadMenuAfter != null)
		{
			OnLoadMenuAfter ();
		}
	}

	public static void OnLoadMenuAfterLastEvent()
	{
		if (OnLoadMenuAfterLast != null)
		{
			OnLoadMenuAfterLast ();
		}
	}

	public static void OnUpgradesUnitSelectEvent()
	{
		if (OnUpgradesUnitSelect != null)
		{
			OnUpgradesUnitSelect ();
		}
	}

	/// <summary>
	/// The key is handed unchanged to every handler, in the order the handlers subscribed.
	/// </summary>
	public static void OnAchievementMakeEvent(string key)
	{
		if (OnAchievementMake != null)
		{
			OnAchievementMake (key);
		}
	}

	/// <summary>
	/// playerId and unitCommon are forwarded as given; every handler receives the same UnitCommon
	/// reference.
	/// </summary>
	public static void OnUnitBuildEvent(int playerId, UnitCommon unitCommon)
	{
		if (OnUnitBuild != null)
		{
			OnUnitBuild (playerId, unitCommon);
		}
	}

	/// <summary>
	/// Argument order matters here: ownerId comes before killerId, and handlers must read them in
	/// that order.
	/// </summary>
	public static void OnUnitDieEvent(int ownerId, int killerId, UnitCommon unitCommon)
	{
		if (OnUnitDie != null)
		{
			OnUnitDie (ownerId, killerId, unitCommon);
		}
	}

	public static void OnVillageAddEvent()
	{
		if (OnVillageAdd != null)
		{
			OnVillageAdd ();
		}
	}

	public static void OnUnitMenuUnlockEvent()
	{
		if (OnUnitMenuUnlock != null)
		{
			OnUnitMenuUnlock ();
		}
	}

	public static void OnSkillMenuUpEvent()
	{
		if (OnSkillMenuUp != null)
		{
			OnSkillMenuUp ();
		}
	}

	public static void OnCameraRotationEvent()
	{
		if (OnCameraRotation != null)
		{
			OnCameraRotation ();
		}
	}

	public static void OnNetworkSolutionLoadEvent()
	{
		if (OnNetworkSolutionLoad != null)
		{
			OnNetworkSolutionLoad ();
		}
	}

	/// <summary>
	/// The bool is forwarded as is, so handlers receive the new connection state directly.
	/// </summary>
	public static void OnInternetStateChangeEvent(bool state)
	{
		if (OnInternetStateChange != null)
		{
			OnInternetStateChange (state);
		}
	}
}
