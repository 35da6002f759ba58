/// <summary>
/// Opens and closes a gate made of several transforms when units on the owning player's unit layers
/// come within colliderRadius of it. start must be called first: it records each part's closed
/// local pose and derives the open pose, and Update does nothing until then. Update polls once per
/// stepCheckTime and starts a coroutine that runs open or close, moving state through Opening or
/// Closing to Opened or Closed. setVectors reads state to choose the direction. Particle mode skips
/// the motion and instead stops or plays each part's particle system.
/// </summary>
[System.Serializable]
public class TurretGate : MonoBehaviourExt
{
	public TurretGateState state;

	public BuildingMain buildingMain;

	public UnityEngine.Transform[] objects;

	public UnityEngine.Vector3[] objectsOpenVectors;

	UnityEngine.Vector3[] objectsOpenedVectors;

	UnityEngine.Vector3[] objectsClosedVectors;

	public TurretGate.OpenType openType;

	public float speed;

	public float colliderRadius;

	UnityEngine.LayerMask layerMask;

	bool started;

	float nextCheckTime;

	float stepCheckTime;

	float lastOpenedTime;

	public TurretGate() : base()
	{
		this.state = TurretGateState.Closed;
		this.openType = TurretGate.OpenType.Position;
		this.speed = 0.5f;
		this.colliderRadius = 20f;
		this.stepCheckTime = 1f;
	}

	public virtual new void start()
	{
		// For Position and Rotation, objectsOpenVectors must be at least as long as objects, since
		// the open pose is the closed pose plus the offset: closed (0,0,0) plus offset (0,3,0)
		// opens to (0,3,0). Particle mode leaves both arrays zeroed.
		this.objectsOpenedVectors = new UnityEngine.Vector3[this.objects.Length];
		this.objectsClosedVectors = new UnityEngine.Vector3[this.objects.Length];
		this.layerMask = this.buildingMain.playerMain.getUnitsLayerList();
		int i = 0;
		UnityEngine.Transform[] parts = this.objects;
		for (int j = 0; j < parts.Length; j++)
		{
			UnityEngine.Transform part = parts[j];
			if (this.openType == TurretGate.OpenType.Position)
			{
				this.objectsClosedVectors[i] = part.localPosition;
			}
			if (this.openType == TurretGate.OpenType.Rotation)
			{
				this.objectsClosedVectors[i] = part.localEulerAngles;
			}
			if (this.openType == TurretGate.OpenType.Position || this.openType == TurretGate.OpenType.Rotation)
			{
				this.objectsOpenedVectors[i] = this.objectsClosedVectors[i] + this.objectsOpenVectors[i];
			}
			i++;
		}
		this.started = true;
	}

	public virtual new void Update()
	{
		if (!this.started)
		{
			return;
		}
		if (UnityEngine.Time.time > this.nextCheckTime)
		{
			// While the gate is moving the check is skipped without advancing nextCheckTime, so
			// the next check runs on the first frame after the motion finishes.
			if (this.state == TurretGateState.Opening || this.state == TurretGateState.Closing)
			{
				return;
			}
			this.nextCheckTime = UnityEngine.Time.time + this.stepCheckTime;
			UnityEngine.Collider[] colliders = UnityEngine.Physics.OverlapSphere(this.transform.position, this.colliderRadius, this.layerMask);
			// Any overlapping collider keeps or opens the gate; an empty result closes it.
			if (colliders != null && colliders.Length > 0)
			{
				this.StartCoroutine_Auto(this.onUnitsStay(colliders));
			}
			else
			{
				this.StartCoroutine_Auto(this.onUnitsGone());
			}
		}
	}

	/// <returns>A Coroutine</returns>
	public virtual new System.Collections.IEnumerator onUnitsGone()
	{
		// An already closed gate starts no motion; any other state goes through Closing to Closed.
		if (this.state == TurretGateState.Closed)
		{
			yield break;
		}
		this.state = TurretGateState.Closing;
		yield return this.StartCoroutine_Auto(this.close());
		this.state = TurretGateState.Closed;
	}

	/// <returns>A Coroutine</returns>
	public virtual new System.Collections.IEnumerator onUnitsStay(UnityEngine.Collider[] colliders)
	{
		if (this.state == TurretGateState.Opened)
		{
			yield break;
		}
		this.state = TurretGateState.Opening;
		yield return this.StartCoroutine_Auto(this.open());
		this.state = TurretGateState.Opened;
	}

	/// <returns>A Coroutine</returns>
	public virtual new System.Collections.IEnumerator open()
	{
		float timer = 0f;
		if (this.openType == TurretGate.OpenType.Particle)
		{
			this.setVectors(timer);
		}
		else
		{
			while (timer < 1f)
			{
				// speed is the duration of a full swing in seconds: with 0.5 the timer reaches 1
				// after half a second. The last step can overshoot 1, which Vector3.Lerp clamps to
				// the end pose.
				timer += UnityEngine.Time.deltaTime / this.speed;
				this.setVectors(timer);
				yield return null;
			}
		}
	}

	/// <returns>A Coroutine</returns>
	public virtual new System.Collections.IEnumerator close()
	{
		float timer = 0f;
		if (this.openType == TurretGate.OpenType.Particle)
		{
			this.setVectors(timer);
		}
		else
		{
			while (timer < 1f)
			{
				timer += UnityEngine.Time.deltaTime / this.speed;
				this.setVectors(timer);
				yield return null;
			}
		}
	}

	public virtual new void setVectors(float timer)
	{
		int i = 0;
		UnityEngine.Transform[] parts;
		int j;
		int length;
		UnityEngine.Vector3 opened;
		UnityEngine.Vector3 closed;
		UnityEngine.Vector3 from;
		UnityEngine.Vector3 to;
		parts = this.objects;
		j = 0;
		length = parts.Length;
		for (; j < length; j++)
		{
			UnityEngine.Transform part;
			part = parts[j];
			if (this.openType == TurretGate.OpenType.Particle)
			{
				// Stops the particles while opening and plays them in any other state, so closing
				// restores them.
				if (this.state == TurretGateState.Opening)
				{
					part.particleSystem.Stop();
				}
				else
				{
					part.particleSystem.Play();
				}
			}
			else
			{
				opened = this.objectsOpenedVectors[i];
				closed = this.objectsClosedVectors[i];
				from = opened;
				to = closed;
				// Opening interpolates from closed to opened. Any other state runs the reverse,
				// which is what close sees while state is Closing.
				if (this.state == TurretGateState.Opening)
				{
					from = closed;
					to = opened;
				}
				if (this.openType == TurretGate.OpenType.Position)
				{
					part.localPosition = UnityEngine.Vector3.Lerp(from, to, timer);
				}
				if (this.openType == TurretGate.OpenType.Rotation)
				{
					// Euler angles are interpolated per component, e.g. halfway between (0,0,0)
					// and (0,90,0) is (0,45,0).
					part.localEulerAngles = UnityEngine.Vector3.Lerp(from, to, timer);
				}
			}
			i++;
		}
	}

	[System.Serializable]
	public enum OpenType
	{
		Position = 0,
		Rotation = 1,
		Particle = 2
	}
}
