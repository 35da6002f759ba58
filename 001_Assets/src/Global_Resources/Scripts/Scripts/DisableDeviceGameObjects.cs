using UnityEngine;

[System.Serializable]
public class DisableDeviceGameObjects : MonoBehaviourExt 
{
	public GameObject[] gameobjects;
	public bool updateTable;
	UITable uiTable;
	public bool onIphoneHide;
	public bool onAndroidShow;
	
	public override void Start () 
	{
		// The as cast leaves uiTable null when the parent has no UITable, so the reposition below
		// is skipped.
		uiTable = transform.parent.GetComponent(typeof(UITable)) as UITable;
		
		if(onAndroidShow == true)
			show();
		else
			hide();
		
		// This runs after the toggle so the table lays out against the new active states.
		if(uiTable != null)
			uiTable.Reposition();
	}
	
	void show()
	{
		foreach(GameObject go in gameobjects)
			go.SetActive(true);
	}
	
	void hide ()
	{
		foreach(GameObject go in gameobjects)
			go.SetActive(false);
	}
}
