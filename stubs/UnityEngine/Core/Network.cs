// Stand-in for UnityEngine.Network, NetworkView, RPC and RPCMode: Unity's legacy networking with no peers (neither client nor server; no connection is ever made).
using System;

namespace UnityEngine
{
	public enum RPCMode { Server = 0, Others = 1, All = 2, OthersBuffered = 5, AllBuffered = 6 }

	[AttributeUsage(AttributeTargets.Method)]
	public sealed class RPC : Attribute { }

	public static class Network
	{
		public static bool isClient { get { return false; } }
		public static bool isServer { get { return false; } }
		public static int maxConnections { get; set; }
	}

	public sealed class NetworkView : Behaviour { }
}
