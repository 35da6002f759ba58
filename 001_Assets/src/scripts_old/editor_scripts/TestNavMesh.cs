using UnityEngine;

[System.Serializable]
public class TestNavMesh : MonoBehaviour {

	Vector3 point;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		NavMeshHit hit;
		if (NavMesh.SamplePosition (transform.position, out hit, 2.0f, -1)) {
			point = hit.position;
			Debug.Log ("FOUND");
		}
	}

	void OnDrawGizmos() {
		Gizmos.DrawSphere (point, 3);
	}
}
