/*
 * Unity component exposing a cheatCastleIn method taking a GameObject; its body and Main's are
 * empty.
 */
using System;
using UnityEngine;
using UnityScript;
using UnityScript.Lang;
using Boo.Lang.Runtime;

[Serializable]
public class CheatCastleIn : MonoBehaviour
{
	public CheatCastleIn()
	{
	}

	public virtual void cheatCastleIn(GameObject obj)
	{
	}

	public virtual void Main()
	{
	}
}
