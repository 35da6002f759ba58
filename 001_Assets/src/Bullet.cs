/*
 * Moves a pooled projectile from its muzzle to a target and applies damage when it lands. Each
 * `fire` overload records the target, layer mask and damage, then parents the bullet under a new
 * rotation-point object. `Update` then either swings that point through 180 degrees for a high
 * arc, or slides it along a straight line for short shots. On a hit, `onCollide` and `onHit` apply
 * damage through `hitObject`. `destroy` then hides the bullet and schedules `destroyYield`, which
 * returns it to `UnitsPull` under "bullet" plus `bulletKey`. `Reset` must run before reuse, and
 * `fired` must be set, by `init` or `fireOnStart`, before `Update` or `onCollide` do anything.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang;

[System.Serializable]
public class Bullet : MonoBehaviourExt {
	public string bulletKey = string.Empty;
	public bool isFake = false;
	private bool bulletWithoutPhisics = false;
	private Transform attackTarget;
	public BuildingMain buildingMain = null;
	public bool initUnit = false;
	public StorageUnit unitObject;
	
	public Transform @object;
	
	public Vector3 startPosition;
	public Vector3 endPosition;
	public OnCollision onCollision = OnCollision.Destroy;
	public bool fireOnStart = true;
	/// <summary>
	/// Shots at least this long fly the rotating arc; shorter ones fly straight. A value of zero or
	/// less forces the arc branch in `Update`.
	/// </summary>
	public float shortDistance = 10f;
	public float destroyTime = 12f;
	/// <summary>
	/// Zero means a single-target bullet that hits by raycast. A positive value makes `onCollide`
	/// damage everything inside this sphere.
	/// </summary>
	public float destroyRadius = 0;

	public float speed = 1;
	private float fullTime;
	private float stepTime;
	
	public AnimationCurve curve;
	
	private Vector3 direction;
	private Vector3 backwardDirection;
	private bool fired = false;
	private bool started = false;
	private int playerId;
	private NetworkSolutionViewID hitOwner;
	
	private float distance;
	private StorageUnit branchLevel;
	private float damage;
	private float buildingDamageDivisor = 1;
	
	private LayerMask mask;
	
	private GameObject rotPoint;
	private float currentAngle;
	
	private Quaternion startRotation;
	private Vector3 startLocalPosition;
	private Vector3 startEuler;

	private System.Action<int, Vector3> OnHitEvent = null;
	private int index = 0;
	/// <summary>
	/// Length of the forward raycast in `checkCollision`; both `fire` overloads set it to 1.
	/// </summary>
	private float speedRay = 0;

	private string spec = string.Empty;
	private float specValue = 0;

	public virtual bool inited() {
		return started;
	}
	
	/// <summary>
	/// Sets only `fired`; a second call does nothing. `fire` separately sets `started`, and
	/// `Update` needs both flags.
	/// </summary>
	public virtual void init() {
		if (fired == true) return;
		if (!this) return;
		if (!transform) return;

		fired = true;
	}

	/// <summary>
	/// Hides the bullet at `Misc.Vector3Max`, untags it and frees the rotation point. It then
	/// replaces any pending `destroyYield` (including the one `fire` scheduled from `destroyTime`)
	/// with one at least 2 seconds away, so `destroy(1)` still waits 2 seconds.
	/// </summary>
	private void destroy(float timed) {
		transform.parent = null;
		if (rotPoint != null && rotPoint.gameObject != null) Destroy(rotPoint.gameObject, timed);
		transform.position = Misc.Vector3Max;
		gameObject.tag = "Untagged";
		
		if (timed <= 2) timed = 2;		
		CancelInvoke("destroyYield");
		Invoke("destroyYield", timed);
	}
	
	public virtual void destroyYield() {
		UnitsPull.Destroy("bullet"+bulletKey, gameObject);
	}

	/// <summary>
	/// Clears every per-shot field so a pooled instance starts clean. Coroutines and invokes are
	/// stopped first, so a pending `destroyYield` or `hitByTime` from the previous shot cannot fire
	/// on the reused bullet.
	/// </summary>
	public virtual void Reset(string bulletKey) {
		StopAllCoroutines();
		CancelInvoke();
		gameObject.SetActive(true);
		fired = false;
		started = false;
		currentAngle = 0;
		stepTime = 0;
		fullTime = 0;
		bulletWithoutPhisics = false;
        attackTarget = null;
		isFake = false;
		buildingMain = null;
		this.bulletKey = bulletKey;
		spec = string.Empty;
		specValue = 0;
		OnHitEvent = null;
		index = 0;
		speedRay = 0;
		hitOwner = null;
		branchLevel = null;
        if (!fireOnStart) return;
        
        init();
	}
	
	IEnumerator castUnitYield(Vector3 pos) {
		yield return new WaitForSeconds(1);
		buildingMain.unitCast(pos, unitObject);
	}
	
	/// <summary>
	/// For direct bullets, first casts a short ray ahead. It then casts back along the whole path
	/// from `startPosition`, which catches targets a fast frame stepped over. Area bullets only
	/// report a collision once `currentAngle` exceeds 180.
	/// </summary>
	public virtual bool checkCollision() {
		RaycastHit raycastHit = new RaycastHit();
		
		if (destroyRadius == 0) {
			if (Physics.Raycast(transform.position, transform.forward, out raycastHit, speedRay, mask) == true) {
				onCollide(raycastHit.transform);
				return true;
			} else {
				float travelled = Vector3.Distance(startPosition, transform.position);
				if (Physics.Raycast(startPosition, transform.position - startPosition, out raycastHit, travelled, mask) == true) {
					onCollide(raycastHit.transform);
					return true;
				}
			}
		} else if (currentAngle > 180) {
			onCollide(null);
			return true;
		}
		return false;
	}
	
	public virtual void onCollide(Transform collision) {
		if (!fired) return;
		
		bool needBoost = false;
		
		UnitMain movableMain = null;
		BuildingMain enterableMain = null;
		UnitInstance unitInstance = null;
		bool buildingHit = false;
		
		// Area branch: all colliders on the enemy mask inside `destroyRadius` are damaged. Passing
		// `buildingHit` along the loop means only the first building in the sphere takes damage.
		if (destroyRadius > 0) {
			if (OnHitEvent != null) {
				OnHitEvent.Call(new object[]{index, endPosition});
				App.mainCameraMovement.shakeCamera(0.1f, 0.5f);
			}

			started = false;
			fired = false;
			
			Collider[] cols = Physics.OverlapSphere(transform.position, destroyRadius, mask);
			if (cols != null && cols.Length > 0) {
				foreach (Collider col in cols) buildingHit = hitObject(col.transform, buildingHit);
			}
			
			foreach (ParticleSystem ps in GetComponentsInChildren(typeof(ParticleSystem))) ps.Stop();
			
			// Spawns a unit one second later at the nearest navmesh point within 2 units of the
			// landing spot. Nothing spawns if sampling finds no point.
			if (buildingMain != null && initUnit == true && !isFake) {
				NavMeshHit closestHit = new NavMeshHit();
				if (NavMesh.SamplePosition(endPosition, out closestHit, 2, -1) == true) StartCoroutine(castUnitYield(closestHit.position)); // cast worker on poin
			}

			// Dropping to y = -500 hides the shell at once, while `destroy(8)` keeps the object
			// alive long enough for the stopped particles to fade.
			Vector3 hiddenPosition = transform.position;
			hiddenPosition.y = -500;
			transform.position = hiddenPosition;
			
			destroy(8);
		} else {
			if (collision != null) hitObject(collision);
			
			onHit(collision);
		}
	}

	/// <summary>
	/// Ends the flight and disposes of the bullet: 10 seconds for `Parent` mode and 2 for `Destroy`
	/// mode.
	/// </summary>
	private void onHit(Transform collision) {
        started = false;
		fired = false;
		
		if (rotPoint) rotPoint.transform.Rotate(0.3f, 0, 0);

		if (onCollision == OnCollision.Parent) {
			if (collision != null) transform.parent = collision.transform;
			destroy(10);
		}
		if (onCollision == OnCollision.Destroy) destroy(2);
    }
	
	/// <summary>
	/// Deals damage only to objects whose owner differs from the shooter. Building damage is
	/// divided by `buildingDamageDivisor` and skipped once `buildingHit` is already true. The
	/// returned flag lets callers carry that state across several objects.
	/// </summary>
	private bool hitObject(Transform obj, bool buildingHit = false) {
		if (obj == null) return false;
		if (isFake == true) return false;
		
		UnitInstance unitInstance = obj.GetComponent(typeof(UnitInstance)) as UnitInstance;
		if (unitInstance != null) {
			if (unitInstance.getPlayerIdUnitMain != null && playerId != unitInstance.getOwner()) unitInstance.getPlayerIdUnitMain.hit(hitOwner, null,  damage, spec, specValue);
			if (unitInstance.getPlayerIdBuildingMain != null && playerId != unitInstance.getOwner() && !buildingHit) {
				buildingHit = true;
				unitInstance.getPlayerIdBuildingMain.hit(hitOwner, null, damage/buildingDamageDivisor, spec, specValue);
			}
		}
		
		if (Tutorial.instance != null) {
			TutorialTrigger trigger = obj.GetComponent(typeof(TutorialTrigger)) as TutorialTrigger;
			if (trigger) trigger.hit();
		}
		
		return buildingHit;
	}
	
	public override void Update () {
		if (!fired) return;
		if (!started) return;
		if (App.isPaused() == true) return;
		
		// Arc finished: `stepTime` has reached 1 after `fullTime` seconds.
		if (stepTime >= 1 && distance >= shortDistance) {
			onCollide(null);
		} else if (shortDistance <= 0 || distance >= shortDistance) {
			if (@object == null) @object = (Transform)GetComponentInChildren(typeof(Transform));
			if (@object != null) {
				// `stepTime` runs from 0 to 1 over `fullTime` seconds. The point's pitch is lerped
				// from `startEuler.x` to +180, so `currentAngle` goes from 0 to 180.
				stepTime += Time.deltaTime/fullTime;

				Vector3 euler = startEuler;
				euler.x += 180;
				Vector3 lerpEuler = Vector3.Lerp(startEuler, euler, stepTime);
				currentAngle = lerpEuler.x - startEuler.x;
				if (currentAngle > 360) currentAngle -= 360;
				rotPoint.transform.localRotation = Quaternion.Euler(lerpEuler);
				// Drops the projectile below the rotation point by `curve` times `distance`. For
				// example, with `distance` 20 and the curve at 0.25 halfway (`currentAngle` 90),
				// the local y becomes -5.
				float y = curve.Evaluate(currentAngle/180)*distance;
				Vector3 yPos = @object.localPosition;
				yPos.y = -y;
				@object.localPosition = yPos;

				// Aims the model at the target, then adds the stored `startRotation` components to
				// the quaternion one axis at a time.
				@object.LookAt(endPosition);
				Quaternion rot = @object.localRotation;
				rot.x += startRotation.x;
				@object.localRotation = rot;
				rot = @object.localRotation;
				rot.y += startRotation.y;
				@object.localRotation = rot;
				rot = @object.localRotation;
				rot.z += startRotation.z;
				@object.localRotation = rot;
			}
			
			checkCollision();
		} else {
			// Straight branch: `currentAngle` is used as a 0..1 lerp fraction. With `distance` 5
			// and `speed` 10 it gains 2 per second, reaching 1 after 0.5 seconds.
			currentAngle += Time.deltaTime/(distance/speed);
			rotPoint.transform.position = Vector3.Lerp(startPosition, endPosition, currentAngle);
			// Physics-less bullets never raycast; `hitByTime` applies their damage on a timer.
			if (bulletWithoutPhisics == true) return;
			if (checkCollision()) return; //if collided - stop so

            // The end of the line is reached with no collision, so the flight ends without damage.
            if (currentAngle >= 1) onHit(null);
        }
	}

	/// <summary>
	/// Runs `distance / speed` seconds after `fire` for physics-less bullets. It damages the stored
	/// `attackTarget` directly.
	/// </summary>
	private void hitByTime() {
		hitObject(attackTarget);
		onHit(attackTarget);
	}

	/// <summary>
	/// Area shot: buildings take a third of the damage. With `count` above 1 the target is
	/// scattered through `Misc.randomVector3` with 5. The returned point is the final, raised
	/// target, or zero when the shot is skipped.
	/// </summary>
	public virtual Vector3 fire(Transform barsPanel, int index, int playerId, Vector3 target, float damage, float destroyRadius, System.Action<int, Vector3> OnHitEvent, int count) {
		if (App.godMode == App.GodMode.All) return Vector3.zero;
		if (!this) return Vector3.zero;
		if (!transform) return Vector3.zero;

		buildingDamageDivisor = 3;
		
		this.index = index;
		if (CameraEffect.current) StartCoroutine(CameraEffect.current.play(transform, CameraEffectList.FollowObjectBehind, CameraEffectStartEnd.StartEnd));
		this.playerId = playerId;
		this.damage = damage;
		speedRay = 1;
		if (count > 1) target = Misc.randomVector3(target, 5);
		target += new Vector3(0, 0.5f, 0);
		startPosition = transform.position;
		endPosition = target;
		distance = Vector3.Distance(startPosition, endPosition);
		mask = Players.getEnemiesLayerMask(playerId);
		
		rotPoint = new GameObject("TrebuchetRotationPoint");
		if (barsPanel != null) rotPoint.layer = barsPanel.gameObject.layer;
		rotPoint.transform.parent = null;
		rotPoint.transform.position = (startPosition + endPosition)/2;
		rotPoint.transform.LookAt(target);
		startEuler = rotPoint.transform.localEulerAngles;
		
		transform.parent = rotPoint.transform;
		Quaternion worldRotation = transform.rotation;
		worldRotation.eulerAngles = Vector3.zero;
		transform.rotation = worldRotation;
		Quaternion localRotation = transform.localRotation;
		localRotation.eulerAngles = new Vector3(-90, 0, 0);
		transform.localRotation = localRotation;
		startLocalPosition = transform.localPosition;
		
		// Time to travel half a circle of diameter `distance`. For example, `distance` 20 and
		// `speed` 10 gives π·10/10 ≈ 3.14 seconds.
		fullTime = Mathf.PI * (distance/2)/speed;

		// Only half the given radius is used for the overlap sphere.
		this.destroyRadius = destroyRadius/2;
		this.OnHitEvent = OnHitEvent;
		if (destroyTime != 0) Invoke("destroyYield", destroyTime);
		started = true;
		
		return target;
	}
	
	/// <summary>
	/// Direct shot with full building damage. The rotation point is chosen by `shortDistance`: at
	/// the midpoint for an arc, or at the muzzle with pitch flattened for a straight flight.
	/// </summary>
	public virtual void fire(int playerId, NetworkSolutionViewID hitOwner, Vector3 target, StorageUnit branchLevel, float damage, string spec, float specValue, bool bulletWithoutPhisics, Transform attackTarget) {
		if (!this) return;
		if (!transform) return;
		
		buildingDamageDivisor = 1;
		
		this.spec = spec;
		this.specValue = specValue;
		this.hitOwner = hitOwner;
		this.playerId = playerId;
		this.branchLevel = branchLevel;
		this.damage = damage;
		speedRay = 1;
		// Aims half a unit above the given point.
		target += new Vector3(0, 0.5f, 0);
		startPosition = transform.position;
		endPosition = target;
		distance = Vector3.Distance(startPosition, endPosition);
		mask = Players.getEnemiesLayerMask(playerId);
		direction = (endPosition - startPosition).normalized;
		backwardDirection = -(endPosition - startPosition).normalized;
		
		rotPoint = new GameObject("BulletRotationPoint");
		if (@object) startRotation = @object.localRotation;
		
		if (distance >= shortDistance) {
			rotPoint.transform.position = (startPosition + endPosition)/2;
			rotPoint.transform.LookAt(target);
			startEuler = rotPoint.transform.localEulerAngles;
			
			transform.parent = rotPoint.transform;
			Quaternion worldRotation = transform.rotation;
			worldRotation.eulerAngles = Vector3.zero;
			transform.rotation = worldRotation;
			Quaternion localRotation = transform.localRotation;
			localRotation.eulerAngles = new Vector3(-90, 0, 0);
			transform.localRotation = localRotation;
		} else {
			rotPoint.transform.position = startPosition;
			rotPoint.transform.LookAt(target);
			Vector3 euler = rotPoint.transform.eulerAngles;
			euler.x = 0;
			rotPoint.transform.eulerAngles = euler;
			
			transform.parent = rotPoint.transform;
			Quaternion worldRotation = transform.rotation;
			worldRotation.eulerAngles = Vector3.zero;
			transform.rotation = worldRotation;
			Quaternion localRotation = transform.localRotation;
			localRotation.eulerAngles = Vector3.zero;
			transform.localRotation = localRotation;
			transform.LookAt(target);
		}
		
		fullTime = Mathf.PI * (distance/2)/speed;
		startLocalPosition = transform.localPosition;

		if (destroyTime != 0) Invoke("destroyYield", destroyTime);
		
		this.bulletWithoutPhisics = bulletWithoutPhisics;
		this.attackTarget = attackTarget;
		if (this.bulletWithoutPhisics == true) Invoke("hitByTime", distance/speed);
		
		started = true;
	}

	[System.Serializable]
	public enum OnCollision {
		Parent,
		Destroy,
	}
}
