/*
 * Empty Start, Update and Main methods; the component adds no behaviour.
 */
using System;
using UnityEngine;

[System.Serializable]
public class UIPanelControllerAnchor : MonoBehaviour
{
	public UIPanelControllerAnchor ( )
	{
	}
	
	public virtual  void  Start ( )
	{
	}
	
	public virtual  void  Update ( )
	{
	}

    public virtual void Main() { }
}
