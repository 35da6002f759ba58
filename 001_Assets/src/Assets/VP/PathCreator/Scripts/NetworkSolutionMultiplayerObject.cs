using UnityEngine;

// Tells in which games an object of the map takes part: always (Off), only offline or only online.
[System.Serializable]
public class NetworkSolutionMultiplayerObject : MonoBehaviourExt
{
	public NetworkSolutionMultiplayerObject.Mode mode;

	[System.Serializable]
	public enum Mode
	{
		Off,
		OfflineOnly,
		OnlineOnly
	}
}
