using System;

/// <summary>
/// Who an RPC sent through NetworkSolutionView.RPC is for.
/// All, Others, AllBuffered and OthersBuffered are the four targets a package carries (NetworkSolutionReference.convertTargetToInt).
/// The other names are the same targets under the names the callers use: the targets that include this machine share
/// the value of me, so that NetworkSolutionMain.offlineAndMe runs them here when the game is offline.
/// </summary>
[Serializable]
public enum NSTargets
{
	/// <summary>
	/// These names share values, so comparing or switching on them cannot tell, say, me from All or
	/// Everyone.
	/// </summary>
	All = 0,
	Others = 1,
	AllBuffered = 2,
	OthersBuffered = 3,
	Server = 4,

	me = All,
	Everyone = All,
	EveryButMe = Others,
	AllInCurrentGame = All,
	Other = Others
}
