using UnityEngine;

/// <summary>
/// Start and Update are empty, so this component does nothing yet.
/// </summary>
[System.Serializable]
public class PathAgent : MonoBehaviour {

	
	// Use this for initialization
	public virtual void Start () {
		
	}
	
	// Update is called once per frame
	public virtual void Update () {
	
	}
	
}
