/*
 * Groups scene references to UI panels and objects in one serializable class, so Unity can store
 * them as a nested field.
 */
using System;
using UnityEngine;

[System.Serializable]
public class PlayersLinks
{
	/// <summary>
	/// Starts as five null slots until references are assigned.
	/// </summary>
	public Transform[] mainObject = new Transform[5];
	
	public Transform buildingPanel;
	
	public Transform manaObject;
	
	public Transform panelTurrets;    
	
	public Transform panelUpgradesTurrets;
	
	public Transform panelVillages;
	
	public Transform resourcesPanel;
	
	public Transform upgradesPanel;

	public Transform topPanel;

	public Transform resourcesPanelContainer;
	public GameObject resourcesPanelNuts;
}
