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
		this.objectsOpenedVectors = new UnityEngine.Vector3[((System.Array)this.objects).Length];
		this.objectsClosedVectors = new UnityEngine.Vector3[((System.Array)this.objects).Length];
		this.layerMask = this.buildingMain.playerMain.getUnitsLayerList();
		int i = 0;
		UnityEngine.Transform[] array = this.objects;
		for (int j = 0; j < ((System.Array)array).Length; j++)
		{
			UnityEngine.Transform transform = array[j];
			if (this.openType == TurretGate.OpenType.Position)
			{
				this.objectsClosedVectors[i] = transform.localPosition;
			}
			if (this.openType == TurretGate.OpenType.Rotation)
			{
				this.objectsClosedVectors[i] = transform.localEulerAngles;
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
			if (this.state == TurretGateState.Opening || this.state == TurretGateState.Closing)
			{
				return;
			}
			this.nextCheckTime = UnityEngine.Time.time + this.stepCheckTime;
			UnityEngine.Collider[] array = UnityEngine.Physics.OverlapSphere(this.transform.position, this.colliderRadius, this.layerMask);
			if (array != null && ((System.Array)array).Length > 0)
			{
				this.StartCoroutine_Auto(this.onUnitsStay(array));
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
		UnityEngine.Transform[] array;
		int j;
		int length;
		UnityEngine.Vector3 v0;
		UnityEngine.Vector3 v1;
		UnityEngine.Vector3 vector;
		UnityEngine.Vector3 vector2;
		array = this.objects;
		j = 0;
		length = ((System.Array)array).Length;
		for (; j < length; j++)
		{
			UnityEngine.Transform transform;
			transform = array[j];
			if (this.openType == TurretGate.OpenType.Particle)
			{
				if (this.state == TurretGateState.Opening)
				{
					transform.particleSystem.Stop();
				}
				else
				{
					transform.particleSystem.Play();
				}
			}
			else
			{
				v0 = this.objectsOpenedVectors[i];
				v1 = this.objectsClosedVectors[i];
				vector = v0;
				vector2 = v1;
				if (this.state == TurretGateState.Opening)
				{
					vector = v1;
					vector2 = v0;
				}
				if (this.openType == TurretGate.OpenType.Position)
				{
					transform.localPosition = UnityEngine.Vector3.Lerp(vector, vector2, timer);
				}
				if (this.openType == TurretGate.OpenType.Rotation)
				{
					transform.localEulerAngles = UnityEngine.Vector3.Lerp(vector, vector2, timer);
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
