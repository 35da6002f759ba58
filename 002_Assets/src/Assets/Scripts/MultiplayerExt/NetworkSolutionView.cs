/*
 * Component that holds a view id and routes RPCs. Outside the lobby, when offlineAndMe allows it,
 * a call is dispatched locally. Otherwise it is packed into a NetworkPackage through
 * MEService.Threading.AddTask and handed on to sendRPC. Incoming bytes are unpacked the same way
 * and dispatched to the registered view with a matching id; buffered calls with no such view are
 * stored. The static lobbyMode, skirmishMode and onlineMode flags are shared with the matching
 * screen.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Reflection;

[AddComponentMenu ("Network Solution/Network Solution View")]
[ExecuteInEditMode]
public class NetworkSolutionView : IgnoreTime
{
	public static bool lobbyMode = false; //if make false, you can not be seek for new room
	public static bool skirmishMode = false; //if game against with bot
	[SerializeField]
	public NetworkSolutionViewID viewId;
	public bool setup = false;
	public Dictionary<Type, List<MethodInfo>> monoRPCMethodsCache = new Dictionary<Type, List<MethodInfo>> ();

	public static bool onlineMode = false;
	
	/// <summary>
	/// Runs the OnEnable logic at Awake as well.
	/// </summary>
	public void Awake ()
	{
		OnEnable ();
	}
	
	/// <summary>
	/// In the editor it makes sure a scene id exists. While playing it registers only views already
	/// marked as set up.
	/// </summary>
	public void OnEnable ()
	{
		if (!Application.isPlaying)
		{
			setupSceneID ();
		}
		
		if (setup && Application.isPlaying)
		{
			NetworkSolutionMain.RegisterNetworkSolutionView (this);
		}
	}
	
	public void OnDisable ()
	{
		if (Application.isPlaying)
		{
			NetworkSolutionMain.UnRegisterNetworkSolutionView (this);
		}
	}
	
	/// <summary>
	/// Offline, every view counts as this player's own; online, ownership compares the view's
	/// player id with the current player's.
	/// </summary>
	public bool isMine ()
	{
		if (!onlineMode)
		{
			return true;
		}
		
		if (viewId.player.id == NetworkSolutionMain.currentPlayer.id)
		{
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Keeps an existing id once set up; otherwise it creates a new id and marks the view as set
	/// up.
	/// </summary>
	public NetworkSolutionViewID setupSceneID ()
	{
		if (setup && viewId != null)
		{
			setup = true;
			return viewId;
		}
		
		setup = true;
		viewId = new NetworkSolutionViewID (true);
		
		return viewId;
	}

	public void setViewID (NetworkSolutionViewID viewID)
	{
		viewId = viewID;
		viewId.player = viewID.player;
		
		NetworkSolutionMain.RegisterNetworkSolutionView (this);
	}
	
	public NetworkSolutionViewID getViewID ()
	{
		return viewId;
	}
	
	/// <summary>
	/// The local path invokes the method by reflection and starts the result as a coroutine when it
	/// returns IEnumerator. Bot matches and offline mode send nothing.
	/// </summary>
	public void RPC (MonoBehaviour monob, MethodInfo mInfo, NSTargets target, params object[] parameters)
	{
		if (!lobbyMode && NetworkSolutionMain.offlineAndMe (target))
		{
			object results = mInfo.Invoke (monob, parameters);
			if (mInfo.ReturnType == typeof(System.Collections.IEnumerator))
			{
				StartCoroutine ((IEnumerator)results);
			}
			
			return;
		}

		if (skirmishMode)
		{
			return;
		}

		if (!NetworkSolutionView.onlineMode)
		{
			return;
		}
		
		RPC (mInfo.Name, target, parameters);
	}
	
	/// <summary>
	/// Counts the message first. The id and player are read before the task, and the task's lambda
	/// captures them.
	/// </summary>
	public void RPC (string method, NSTargets target, params object[] parameters)
	{
		NetworkSolutionMain.AddMsgCounter (method);
		if (!lobbyMode && NetworkSolutionMain.offlineAndMe (target))
		{
			NetworkSolutionMain.RPCDowncastCall (this, method, parameters);
			return;
		}
		
		NetworkSolutionViewID id = getViewID ();
		NetworkSolutionPlayer player = NetworkSolutionMain.currentPlayer;
		
		MEService.Threading.AddTask<NetworkPackage> (() =>
		{
			NetworkPackage p = new NetworkPackage (id, target, player, method, parameters);
			p.packedData = p.ToByteArray ();
			return p;
		}, sendPacked);
	}
	
	void sendPacked (NetworkPackage packData)
	{
		sendRPC (packData.getData ().method, packData.getData ().target, packData.packedData);
	}
	
	void sendRPC (string method, NSTargets target, byte[] data)
	{
	}

	[RPC]
	public void OnNSViewRPCReceived (byte[] data)
	{
		StartCoroutine (NSViewResult (data, false));
	}

	/// <summary>
	/// With a timeout and a positive ping, it waits for the ping first, using an unscaled wait
	/// while the time scale is 0.
	/// </summary>
	public IEnumerator NSViewResult (byte[] data, bool withTimeout)
	{
		if (withTimeout && NetworkSolutionMain.ping > 0)
		{
			if (Time.timeScale == 0f)
			{
				yield return StartCoroutine (WaitForSecondsIgnore (NetworkSolutionMain.ping));
			}
			else
			{
				yield return new WaitForSeconds (NetworkSolutionMain.ping);
			}
		}
		
		MEService.Threading.AddTask<NetworkPackageStruct> (() =>
			{
				NetworkPackage p = new NetworkPackage (data);
				return p.getData ();
			}, onUnpacked);
	}
	
	/// <summary>
	/// A null result means unpacking produced nothing, so the message is dropped.
	/// </summary>
	void onUnpacked (NetworkPackageStruct unpacked)
	{
		if (unpacked == null)
		{
			return;
		}
		
		NetworkSolutionView nsView = NetworkSolutionMain.Find (unpacked.id);
		
		// this object might be at a different owner, so it's intended we discard this!
		if (nsView == null)
		{
			if (unpacked.target == NSTargets.OthersBuffered || unpacked.target == NSTargets.AllBuffered)
			{
				NetworkSolutionMain.RegisterBufferItem (unpacked);
			}
			return;
		}
		
		callUnpackedResult (nsView, unpacked);
	}

	public void callUnpackedResult (NetworkSolutionView nsView, NetworkPackageStruct unpacked)
	{
		if (nsView == null)
		{
			return;
		}
			
		NetworkSolutionMain.RPCDowncastCall (nsView, unpacked.method, unpacked.data);
	}
}
