/*
 * Keeps a static registry of live views keyed by view id, a buffer holding one package per id that
 * arrived before its view registered, and a counter for new view ids. Awake sets the static
 * instance and the shared NetworkSolutionView. It must run before Reset or any registration, since
 * those read instance. RPCDowncastCall queues a task through MEService.Threading.AddTask that
 * searches the view's components for an RPC method whose name and argument types fit.
 * RPCDowncastCallCompleted then invokes that method, starting a coroutine when it returns
 * IEnumerator.
 */
using UnityEngine;
using System;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Runtime;
using SimpleJSON;
using P31RestKit.Lib;

public class NetworkSolutionMain : MonoBehaviourExt {
	public WindowExt waitingWin;

	/// <summary>
	/// Set in Awake; Reset, RegisterBufferItem, ScanBuffer and Find dereference it without a null
	/// check.
	/// </summary>
	public static NetworkSolutionMain instance;
	private Dictionary<int, NetworkSolutionView> networkSolutionViewList = new Dictionary<int, NetworkSolutionView>();
	/// <summary>
	/// Holds at most one package per view id. Later packages for that id are dropped until
	/// ScanBuffer delivers and removes the stored one.
	/// </summary>
	private Dictionary<int, NetworkPackageStruct> networkSolutionViewListBuffer = new Dictionary<int, NetworkPackageStruct>();
	
	public static NetworkView netView = null;
	public static NetworkSolutionView netSView = null;

	public static float ping = 0;

	/// <summary>
	/// Last id handed out. AllocateNetworkID increments it before use, so after Awake the first
	/// allocation passes 1.
	/// </summary>
	private static int currentAllocatedId = 0;
	public static NetworkSolutionPlayer currentPlayer = new NetworkSolutionPlayer(-1);

	public void Awake()
	{
		instance = this;
		netView = this.networkView;
		netSView = this.GetComponent<NetworkSolutionView>();
		currentAllocatedId = 0;
		// The local player becomes id 0 here, replacing the initial -1 player.
		currentPlayer 	   = new NetworkSolutionPlayer(0);

		// Must follow the assignments above, because Reset reads instance and registers netSView.
		Reset();
	}

	public static void AddMsgCounter(string method)
	{
	}

	public static string GetMsgs()
	{
		return string.Empty;
	}

	/// <summary>
	/// True only when offline or in skirmish mode and the target is me or AllBuffered.
	/// </summary>
	public static bool offlineAndMe(NSTargets target)
	{
		if (!NetworkSolutionView.onlineMode || NetworkSolutionView.skirmishMode)
		{
			if (target.Equals(NSTargets.me) || target.Equals(NSTargets.AllBuffered)) return true;
			return false;
		}
		return false;
	}

	/// <summary>
	/// Offline or in skirmish mode every player counts as local; online, only currentPlayer's id
	/// matches.
	/// </summary>
	public static bool isMe(int playerId)
	{
		if (!NetworkSolutionView.onlineMode || NetworkSolutionView.skirmishMode)
			return true;

		if (playerId == currentPlayer.id) return true;

		return false;
	}

	/// <summary>
	/// A null entry in types matches any parameter, and other entries need exact type equality, so
	/// a derived argument does not match a base parameter. For example, parameters (int, string)
	/// with types {Int32, null} match. Parameters beyond the length of types are not checked, so
	/// the caller compares lengths first.
	/// </summary>
	public static bool CheckTypeMatch(ParameterInfo[] parameters, Type[] types)
	{
		if (parameters.Length < types.Length) return false;

		int index = 0;
		foreach (Type type in types)
		{
			if (type != null && parameters[index].ParameterType != type) return false;
			index++;
		}
		return true;
	}


	public static void GameCenterBytesReceived(byte[] bytes)
	{
		netSView.OnNSViewRPCReceived(bytes);
	}

	[RPC]
	public void RPCDowncastCallNetView(int viewId, int playerId, string method, params object[] parameters)
	{
		Debug.Log(viewId.ToString() + string.Empty + playerId.ToString() + string.Empty + method);
	}

	public struct RPCDowncastArray 
	{
		public MonoBehaviour monob;
		public MethodInfo mInfo;
		public object[] parameters;
		
		public RPCDowncastArray(MonoBehaviour monob, MethodInfo mInfo, object[] parameters)
		{
			this.monob		= monob;
			this.mInfo		= mInfo;
			this.parameters	= parameters;
		}

		private static bool createdEmpty = false;
		private static RPCDowncastArray emptyStruct;
		/// <summary>
		/// A default struct with every field null. RPCDowncastCallCompleted compares results
		/// against it by value, and a found result, which has its component and method set, never
		/// equals it.
		/// </summary>
		public static RPCDowncastArray Empty{
			get{
				if (!createdEmpty)
				{
					emptyStruct = new RPCDowncastArray();
					createdEmpty = true;
				}
				return emptyStruct;
			}
		}
	}
	
	/// <summary>
	/// The components are gathered before the task is queued. The task builds the argument types
	/// and searches the RPC methods, then passes its result to RPCDowncastCallCompleted.
	/// </summary>
	public static void RPCDowncastCall(NetworkSolutionView nsView, string method, params object[] parameters)
	{
		MonoBehaviour[] monobs  = nsView.GetComponents<MonoBehaviour>();
		MEService.Threading.AddTask<RPCDowncastArray>(delegate()
        {
			Type[] types			= Type.EmptyTypes;
			if (parameters.Length > 0)
			{
				types				= new Type[parameters.Length];
				int index = 0;
				foreach (var parameter in parameters)
				{
					// A null argument has no type, so null is recorded and CheckTypeMatch treats
					// it as a wildcard.
					if (parameter == null)
						types[index] = null;
					else
						types[index] = parameter.GetType();
					
					index++;
				}
			}

			foreach (MonoBehaviour monob in monobs)
			{
				Type type					               = monob.GetType();
				List<MethodInfo> methodsWithRPCAttribute   = null;
				
				if (nsView.monoRPCMethodsCache.ContainsKey(type))
				{
					methodsWithRPCAttribute = nsView.monoRPCMethodsCache[type];
				} 
                methodsWithRPCAttribute = null;
                if (methodsWithRPCAttribute == null)
				{
					methodsWithRPCAttribute = new List<MethodInfo>();
					
					MethodInfo[] instanceMethods = type.GetMethods(
						BindingFlags.NonPublic 
						| BindingFlags.Public 
						| BindingFlags.Instance);

		            // Collects public and non-public instance methods that carry the RPC
		            // attribute; the false flag ignores attributes inherited from overridden base
		            // methods.
		            for (int i=0; i<instanceMethods.Length; i++)
		            {
						if (instanceMethods[i].IsDefined(typeof(RPC), false))
			            {
			                methodsWithRPCAttribute.Add(instanceMethods[i]);
			            }
		            }
					
					nsView.monoRPCMethodsCache[type] = methodsWithRPCAttribute;
				}

				foreach (MethodInfo mInfo in methodsWithRPCAttribute)
				{
					// The first method, in component order, with the same name, parameter count
					// and matching types wins, and no later candidate is tried.
					if (mInfo.Name == method)
					{
						ParameterInfo[] mInfoParameters = mInfo.GetParameters();
						if (mInfoParameters.Length == types.Length)
						{
							if (CheckTypeMatch(mInfoParameters, types))
							{
								return new RPCDowncastArray(monob, mInfo, parameters);
							}
						}
					}
				}

			}
            // With no match, Empty makes the completion step do nothing.
            return RPCDowncastArray.Empty;
        }, RPCDowncastCallCompleted);
	}

	private static void RPCDowncastCallCompleted(RPCDowncastArray found)
	{
		if (!found.Equals(RPCDowncastArray.Empty))
		{
			if (found.monob == null)
				return;
			
			if (found.parameters == null)
				return;
			
			if (found.mInfo == null)
				return;

			// The method is invoked in the completion callback. A method returning IEnumerator
			// runs only when started as a coroutine on its own component.
			object result = found.mInfo.Invoke(found.monob, found.parameters);
			
			if (found.mInfo.ReturnType == typeof(IEnumerator))
			{
				found.monob.StartCoroutine((IEnumerator)result);
			}

		}
	}

	/// <summary>
	/// Replaces the view registry with an empty one and re-registers the shared view. The package
	/// buffer is kept; ResetBuffer clears it.
	/// </summary>
	public static void Reset()
	{
		instance.networkSolutionViewList = new Dictionary<int, NetworkSolutionView>();
		RegisterNetworkSolutionView(netSView);
	}

	public static void ResetBuffer()
	{
		instance.networkSolutionViewListBuffer.Clear();
	}

	public static void RegisterNetworkSolutionView(NetworkSolutionView view)
	{
		if (view == null) return;
		if (view.viewId == null) return;
		if (instance == null) return;
		// A new id is stored, and any package buffered for it is delivered at once by ScanBuffer.
		// A known id is overwritten by the new view, unless the view has id -9999 and player -1,
		// which leaves the existing entry in place.
		if (!instance.networkSolutionViewList.ContainsKey(view.viewId.id))
		{
			instance.networkSolutionViewList.Add(view.viewId.id, view);
			ScanBuffer(view.viewId.id);
		}
		else
		{
			if (view.viewId.id == -9999 && view.viewId.player.id == -1) return;
			instance.networkSolutionViewList[view.viewId.id] = view;
		}
	}

	public static void UnRegisterNetworkSolutionView(NetworkSolutionView view)
	{
		if (view == null) return;
		if (view.viewId == null) return;
		if (instance == null) return;
		if (instance.networkSolutionViewList.ContainsKey(view.viewId.id)) instance.networkSolutionViewList.Remove(view.viewId.id);
	}

	/// <summary>
	/// Only the first package per id is kept, and unpacked.id must be non-null.
	/// </summary>
	public static void RegisterBufferItem(NetworkPackageStruct unpacked)
	{
		if (!instance.networkSolutionViewListBuffer.ContainsKey(unpacked.id.id)) instance.networkSolutionViewListBuffer.Add(unpacked.id.id, unpacked);
	}

	private static void ScanBuffer(int id)
	{
		if (instance.networkSolutionViewListBuffer.ContainsKey(id))
		{
			NetworkPackageStruct found = null;
			instance.networkSolutionViewListBuffer.TryGetValue(id, out found);
			if (netSView != null && found != null)
			{
				// Looks the view up by the package's id, which is the id just registered, and
				// passes it with the package to the shared view for dispatch.
				NetworkSolutionView nsView = Find (found.id);
				netSView.callUnpackedResult(nsView, found);
			}
			instance.networkSolutionViewListBuffer.Remove(id);
		}
	}

	/// <summary>
	/// Returns null for a null id, a null owner or an unregistered id. The lookup uses the id
	/// number only and does not compare the owner.
	/// </summary>
	public static NetworkSolutionView Find(NetworkSolutionViewID viewID){
		if (viewID == null) return null;
		if (viewID.player == null) return null;
		NetworkSolutionView ret = null;
		instance.networkSolutionViewList.TryGetValue(viewID.id, out ret);
		return ret;
	}

	/// <summary>
	/// Outside play mode the local player's id is set to -1 before allocating. The counter rises by
	/// one per call, and currentPlayer.getAllocatedId produces the returned value from it.
	/// </summary>
	public static int AllocateNetworkID(){
		if (!Application.isPlaying)
		{
			currentPlayer.id = -1;
		}
		currentAllocatedId++;
		return currentPlayer.getAllocatedId(currentAllocatedId);
	}

	public static bool IsMainThread()
	{
		// True only for a live, foreground, non-pool thread in a single-threaded apartment.
		if (System.Threading.Thread.CurrentThread.GetApartmentState() == System.Threading.ApartmentState.STA 
	    && !System.Threading.Thread.CurrentThread.IsBackground 
	    && !System.Threading.Thread.CurrentThread.IsThreadPoolThread 
	    && System.Threading.Thread.CurrentThread.IsAlive)
		{
			return true;
		}

		return false;
	}

}
