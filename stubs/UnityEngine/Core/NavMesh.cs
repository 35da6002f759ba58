// Stand-in for UnityEngine.NavMesh, NavMeshHit, NavMeshAgent, NavMeshPathStatus and ObstacleAvoidanceType: no baked mesh; the walkable area is the top of the scene's ground (its "Terrain" layer) and an agent walks straight to its destination.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum NavMeshPathStatus { PathComplete = 0, PathPartial = 1, PathInvalid = 2 }

	public enum ObstacleAvoidanceType { NoObstacleAvoidance = 0, LowQualityObstacleAvoidance = 1, MedQualityObstacleAvoidance = 2, GoodQualityObstacleAvoidance = 3, HighQualityObstacleAvoidance = 4 }

	public struct NavMeshHit
	{
		public Vector3 position { get; set; }
		public float distance { get; set; }
		public bool hit { get; set; }
	}

	public static class NavMesh
	{
		public const int AllAreas = -1;

		// The walkable area is the top of the scene's ground, the colliders on the "Terrain" layer (where a baked mesh
		// would lie): its nearest point within maxDistance, if there is one.
		public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
		{
			hit = new NavMeshHit();
			int terrain = LayerMask.NameToLayer("Terrain");
			foreach (Collider ground in Collider.Live())
			{
				if (ground.gameObjectValue.layer != terrain) continue;
				Bounds b = ground.bounds;
				Vector3 point = new Vector3(Mathf.Clamp(sourcePosition.x, b.min.x, b.max.x), b.max.y, Mathf.Clamp(sourcePosition.z, b.min.z, b.max.z));
				float distance = Vector3.Distance(point, sourcePosition);
				if (distance <= maxDistance && (!hit.hit || distance < hit.distance))
					hit = new NavMeshHit { position = point, distance = distance, hit = true };
			}
			return hit.hit;
		}
	}

	public class NavMeshAgent : Behaviour
	{
		internal static readonly List<NavMeshAgent> all = new List<NavMeshAgent>();

		public float speed = 3.5f;
		public float angularSpeed = 120f;
		public float acceleration = 8f;
		public float stoppingDistance;
		public bool autoBraking = true;
		public bool autoRepath = true;
		public bool autoTraverseOffMeshLink = true;
		public float radius = 0.5f;
		public float height = 2f;
		public ObstacleAvoidanceType obstacleAvoidanceType = ObstacleAvoidanceType.HighQualityObstacleAvoidance;

		Vector3 destinationValue;
		bool stopped;

		public NavMeshAgent() { all.Add(this); }

		public Vector3 velocity { get; set; }
		public bool hasPath { get; private set; }
		public NavMeshPathStatus pathStatus { get { return NavMeshPathStatus.PathComplete; } }
		public float remainingDistance { get { return hasPath ? Vector3.Distance(transform.position, destinationValue) : 0f; } }
		public Vector3 destination { get { return destinationValue; } set { SetDestination(value); } }

		public bool SetDestination(Vector3 target)
		{
			destinationValue = target;
			hasPath = true;
			return true;
		}

		public void Stop() { Stop(false); }
		public void Stop(bool stopUpdates)
		{
			stopped = true;
			velocity = Vector3.zero;
		}
		public void Resume() { stopped = false; }

		public void ResetPath()
		{
			hasPath = false;
			velocity = Vector3.zero;
		}

		// one frame of walking: straight on at speed, facing the way it goes, until within stoppingDistance
		internal void Move(float dt)
		{
			if (destroyed) { all.RemoveAll(a => ReferenceEquals(a, this)); return; }
			if (!enabled || !hasPath || stopped || gameObjectValue.isAsset || !gameObjectValue.activeNotified) return;
			Vector3 to = destinationValue - transform.position;
			float left = to.magnitude - stoppingDistance;
			if (left <= 0f || dt <= 0f) { velocity = Vector3.zero; return; }
			Vector3 dir = to.normalized;
			float step = Mathf.Min(speed * dt, left);
			transform.position += dir * step;
			velocity = dir * (step / dt);
			Vector3 flat = new Vector3(dir.x, 0f, dir.z);
			if (flat.sqrMagnitude > 0f) transform.rotation = Quaternion.LookRotation(flat);
		}
	}
}
