/*
 * Holds a serializable player id that spreads allocated ids into separate per-player ranges.
 */
using UnityEngine;
using System;

[Serializable]
public class NetworkSolutionPlayer
{
	public int id = -1;

	public NetworkSolutionPlayer (int id)
	{
		this.id = id;
	}

	/// <summary>
	/// Example: id 2 and counter 5 give 5 + 2 * 10000 = 20005.
	/// </summary>
	public int getAllocatedId (int counter)
	{
		return counter + id * 10000;
	}

	public override string ToString ()
	{
		return "ID: " + id;
	}
}
