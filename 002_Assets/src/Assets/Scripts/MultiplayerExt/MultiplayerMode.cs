/*
 * Six serializable multiplayer modes, numbered 0 to 5 in declaration order.
 */
using System;

[Serializable]
public enum MultiplayerMode
{
	Local,
	Host,
	GameCenter,
	NativeUnity,
	OfflineCoin,
	PHOTON
}
