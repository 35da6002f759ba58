/*
 * Both static methods have empty bodies, so calling them has no effect.
 */
using UnityEngine;

public class Notifications : MonoBehaviourExt
{
	public static void Initialize()
	{
	}

	public static void RegisterNotificationNuts()
	{
	}
}
