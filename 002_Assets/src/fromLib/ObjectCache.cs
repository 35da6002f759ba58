/*
 * Static asset lookup: the setCache, setCacheAll and Reset methods have empty bodies, and getCache
 * loads each key directly from Resources.
 */
using UnityEngine;

public static class ObjectCache
{
	#region new-functions
	public static void Reset()
	{
	}

	public static void setCache(string key, string obj)
	{
	}

	public static void setCache(string key, Object obj)
	{

	}

	public static void setCache(string key, Object[] objs)
	{
	}

	public static void setCacheAll(string key)
	{
	}

	public static Object getCache(string key)
	{
		// Resources.Load returns null when no asset exists at the key path.
		return Resources.Load(key);
	}
	#endregion
}
