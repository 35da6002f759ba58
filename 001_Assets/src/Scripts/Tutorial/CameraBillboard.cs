using UnityEngine;

// Keeps the object turned the way the camera camTr looks.
public class CameraBillboard : MonoBehaviour
{
	public Transform camTr;

	public void LateUpdate()
	{
		if (camTr != null) transform.rotation = camTr.rotation;
	}
}
