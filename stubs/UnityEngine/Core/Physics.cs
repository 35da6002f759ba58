// Stand-in for UnityEngine.Physics, Collider, BoxCollider, SphereCollider, Rigidbody and RigidbodyConstraints: ray and sphere queries over the colliders of active objects (boxes as world-aligned bounds, spheres exact).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		internal static readonly List<Collider> all = new List<Collider>();

		public bool enabled = true;
		public bool isTrigger;

		public Collider() { all.Add(this); }

		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody body = t.GetComponent<Rigidbody>();
					if (body != null) return body;
				}
				return null;
			}
		}

		// the world-space box around the collider
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

		internal bool IsLive() { return !destroyed && enabled && gameObjectValue != null && !gameObjectValue.isAsset && gameObjectValue.activeNotified; }

		internal static List<Collider> Live()
		{
			all.RemoveAll(c => c.destroyed);
			return all.FindAll(c => c.IsLive());
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		public override Bounds bounds
		{
			get
			{
				Bounds b = new Bounds(transform.TransformPoint(center), Vector3.zero);
				for (int i = 0; i < 8; i++)
					b.Encapsulate(transform.TransformPoint(center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1))));
				return b;
			}
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;

		internal Vector3 worldCenter { get { return transform.TransformPoint(center); } }
		internal float worldRadius
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
			}
		}

		public override Bounds bounds { get { float r = worldRadius; return new Bounds(worldCenter, new Vector3(r, r, r) * 2f); } }
	}

	public enum RigidbodyConstraints
	{
		None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32,
		FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
	}

	// Holds the body's settings; there is no simulation of forces (nothing in the game pushes bodies).
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool isKinematic;
		public bool useGravity = true;
		public RigidbodyConstraints constraints;
	}

	public static class Physics
	{
		static IEnumerable<Collider> InMask(int layerMask)
		{
			foreach (Collider c in Collider.Live())
				if ((layerMask & (1 << c.gameObjectValue.layer)) != 0) yield return c;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			Vector3 dir = direction.normalized;
			bool found = false;
			foreach (Collider c in InMask(layerMask))
			{
				float d;
				Vector3 normal;
				// A ray whose origin lies inside a collider hits it here at distance 0, because
				// Hit clamps spheres to 0 and boxes keep tMin at 0. Unity's Raycast does not
				// report colliders that contain the origin.
				if (!Hit(c, origin, dir, out d, out normal) || d > distance || (found && d >= hitInfo.distance)) continue;
				found = true;
				hitInfo.distance = d;
				hitInfo.point = origin + dir * d;
				hitInfo.normal = normal;
				hitInfo.collider = c;
			}
			return found;
		}
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask) { return Raycast(ray.origin, ray.direction, out hitInfo, distance, layerMask); }

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
		{
			List<Collider> list = new List<Collider>();
			foreach (Collider c in InMask(layerMask))
				if (SphereTouches(c, position, radius)) list.Add(c);
			return list.ToArray();
		}

		public static bool CheckSphere(Vector3 position, float radius, int layerMask) { return OverlapSphere(position, radius, layerMask).Length > 0; }

		static bool SphereTouches(Collider c, Vector3 p, float r)
		{
			SphereCollider s = c as SphereCollider;
			if (s != null) return (s.worldCenter - p).sqrMagnitude <= (s.worldRadius + r) * (s.worldRadius + r);
			Bounds b = c.bounds;
			Vector3 lo = b.min, hi = b.max;
			Vector3 q = new Vector3(Mathf.Clamp(p.x, lo.x, hi.x), Mathf.Clamp(p.y, lo.y, hi.y), Mathf.Clamp(p.z, lo.z, hi.z));
			return (q - p).sqrMagnitude <= r * r;
		}

		// do two colliders touch (for triggers)
		internal static bool Overlap(Collider a, Collider b)
		{
			SphereCollider sa = a as SphereCollider, sb = b as SphereCollider;
			if (sa != null) return SphereTouches(b, sa.worldCenter, sa.worldRadius);
			if (sb != null) return SphereTouches(a, sb.worldCenter, sb.worldRadius);
			return a.bounds.Intersects(b.bounds);
		}

		// distance along a normalized ray to where it enters the collider (0 when it starts inside)
		static bool Hit(Collider c, Vector3 o, Vector3 d, out float t, out Vector3 normal)
		{
			t = 0f;
			normal = -d;
			SphereCollider s = c as SphereCollider;
			if (s != null)
			{
				Vector3 m = o - s.worldCenter;
				float r = s.worldRadius, bq = Vector3.Dot(m, d), cq = m.sqrMagnitude - r * r;
				if (cq > 0f && bq > 0f) return false;
				float disc = bq * bq - cq;
				if (disc < 0f) return false;
				t = Math.Max(0f, -bq - (float)Math.Sqrt(disc));
				normal = (o + d * t - s.worldCenter).normalized;
				return true;
			}
			// A box, even a rotated one, is tested as its world-aligned bounds. A ray through an
			// empty corner of those bounds still hits it, unlike Unity's oriented box.
			Bounds b = c.bounds;
			float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, los = { b.min.x, b.min.y, b.min.z }, his = { b.max.x, b.max.y, b.max.z };
			float tMin = 0f, tMax = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(ds[i]) < 1e-8f)
				{
					if (os[i] < los[i] || os[i] > his[i]) return false;
					continue;
				}
				float t1 = (los[i] - os[i]) / ds[i], t2 = (his[i] - os[i]) / ds[i];
				if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; }
				if (t1 > tMin)
				{
					tMin = t1;
					float n = ds[i] > 0f ? -1f : 1f;
					normal = new Vector3(i == 0 ? n : 0f, i == 1 ? n : 0f, i == 2 ? n : 0f);
				}
				tMax = Math.Min(tMax, t2);
				if (tMin > tMax) return false;
			}
			t = tMin;
			return true;
		}
	}
}
