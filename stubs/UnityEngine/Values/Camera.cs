// Stand-in for UnityEngine.Camera: a camera's settings and a simple, self-consistent projection (perspective or orthographic).
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public float nearClipPlane = 0.3f;
		public Color backgroundColor = new Color(0.192f, 0.302f, 0.475f, 0f);
		public int cullingMask = -1;

		// the first enabled camera tagged "MainCamera"
		public static Camera main
		{
			get
			{
				foreach (Object o in FindObjectsOfType(typeof(Camera)))
				{
					Camera c = (Camera)o;
					if (c.enabled && c.gameObject.tag == "MainCamera") return c;
				}
				return null;
			}
		}

		public float aspect { get { return (float)Screen.width / Screen.height; } }

		// the camera-space offset of a screen point at depth z (camera looks along +z)
		Vector3 ScreenToLocal(Vector3 position, float z)
		{
			float nx = 2f * position.x / Screen.width - 1f;
			float ny = 2f * position.y / Screen.height - 1f;
			float halfHeight = orthographic ? orthographicSize : z * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector3(nx * halfHeight * aspect, ny * halfHeight, z);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			Transform t = transform;
			Vector3 onNear = t.position + t.rotation * ScreenToLocal(position, nearClipPlane);
			Vector3 direction = orthographic ? t.rotation * Vector3.forward : onNear - t.position;
			return new Ray(onNear, direction);
		}
	}
}
