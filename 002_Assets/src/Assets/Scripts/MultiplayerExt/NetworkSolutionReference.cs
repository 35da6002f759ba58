/*
 * Converts NSTargets into Unity RPCMode values and to and from small integers. Unknown values fall
 * back to All or Others. convertTargetToOthers always leaves out the sender and keeps only whether
 * the call is buffered.
 */
using UnityEngine;

public class NetworkSolutionReference : MonoBehaviourExt
{
	public static MultiplayerMode multiplayerMode = MultiplayerMode.GameCenter;
	
	public static RPCMode convertTargetToOthers (NSTargets target)
	{
		switch (target)
		{
			case NSTargets.All: return RPCMode.Others;
			case NSTargets.Others: return RPCMode.Others;
			case NSTargets.AllBuffered: return RPCMode.OthersBuffered;
			case NSTargets.OthersBuffered: return RPCMode.OthersBuffered;
			default: return RPCMode.Others;
		}
	}
	
	public static RPCMode convertTarget (NSTargets target)
	{
		switch (target)
		{
			case NSTargets.All: return RPCMode.All;
			case NSTargets.Others: return RPCMode.Others;
			case NSTargets.AllBuffered: return RPCMode.AllBuffered;
			case NSTargets.OthersBuffered: return RPCMode.OthersBuffered;
			default: return RPCMode.All;
		}
	}
	
	public static int convertTargetToInt (NSTargets target)
	{
		switch (target)
		{
			case NSTargets.All: return 0;
			case NSTargets.Others: return 1;
			case NSTargets.AllBuffered: return 2;
			case NSTargets.OthersBuffered: return 3;
			default: return 0;
		}
	}
	
	/// <summary>
	/// Inverse of convertTargetToInt for 0 to 3. Any other integer becomes All.
	/// </summary>
	public static NSTargets convertTargetFromInt (int target)
	{
		switch (target)
		{
			case 0: return NSTargets.All;
			case 1: return NSTargets.Others;
			case 2: return NSTargets.AllBuffered;
			case 3: return NSTargets.OthersBuffered;
			default: return NSTargets.All;
		}
	}
}
