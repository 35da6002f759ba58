/*
 * Menu button handlers. They toggle two target objects, store a clicked object's StorageInt as the
 * chosen level, and write a single or multiplayer flag before loading the loader scene.
 */
using System;
using UnityEngine;

[Serializable]
public class Actions : MonoBehaviourExt
{

	public GameObject targetAll;

	public GameObject targetMainWindow;

	public Actions()
	{
	}

	public virtual void show()
	{
		this.targetMainWindow.SetActive(true);
		this.targetAll.SetActive(true);
	}

	public virtual void hide()
	{
		this.targetAll.SetActive(false);
		this.targetMainWindow.SetActive(true);
	}

	public virtual void LoadMapMulti()
	{
		PlayerPrefsExt.SetInt("LevelMulti", 1);
		Application.LoadLevel("loader");
	}

	public virtual void LoadMap()
	{
		PlayerPrefsExt.SetInt("LevelMulti", 0);
		Application.LoadLevel("loader");
	}

	/// <summary>
	/// An object without a StorageInt leaves the stored Level value unchanged.
	/// </summary>
	public virtual void setLevelId(GameObject obj)
	{
		StorageInt storageInt = ((obj.GetComponent(typeof(StorageInt)) as StorageInt));
		if (storageInt)
		{
			PlayerPrefsExt.SetInt("Level", storageInt.value);
		}
	}
}
