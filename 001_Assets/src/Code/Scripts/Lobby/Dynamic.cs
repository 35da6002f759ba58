/*
 * A MonoBehaviour whose virtual Start, Update and Main methods have empty bodies.
 */
using System;
using UnityEngine;
using UnityScript;
using UnityScript.Lang;
using Boo.Lang.Runtime;

[Serializable]
public class Dynamic : MonoBehaviour
{
	public Dynamic()
	{
	}

	public virtual void Start()
	{
	}

	public virtual void Update()
	{
	}

	public virtual void Main()
	{
	}
}
