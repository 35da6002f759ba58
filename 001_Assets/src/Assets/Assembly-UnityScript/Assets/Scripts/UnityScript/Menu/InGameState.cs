/*
 * Tracks whether a level or the menu is loaded: while enabled, it listens for both global load
 * events, and each one clears ObjectCache and sets App.inGame.
 */
using UnityEngine;
using System;
using Boo.Lang.Runtime;

[Serializable]
public class InGameState : MonoBehaviourExt
{
	public InGameState()
	{
	}

	public override void OnEnable()
	{
		GlobalEventsExt.OnLoad += new GlobalEventsExt.OnLoadEventHandler(OnLoadLevel);
		GlobalEventsExt.OnLoadMenu += new GlobalEventsExt.OnLoadMenuEventHandler(OnLoadMenu);
	}

	public override void OnDisable()
	{
		// Removal with a new delegate works because delegates compare equal by target and method.
		GlobalEventsExt.OnLoad -= new GlobalEventsExt.OnLoadEventHandler(OnLoadLevel);
		GlobalEventsExt.OnLoadMenu -= new GlobalEventsExt.OnLoadMenuEventHandler(OnLoadMenu);
	}

	private void OnLoadLevel()
	{
		ObjectCache.Reset();
		App.inGame = true;
	}

	private void OnLoadMenu()
	{
		ObjectCache.Reset();
		App.inGame = false;
	}
}
