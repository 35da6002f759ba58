/*
 * Drives a trebuchet unit that spends per-slot ammunition, broadcasts each shot to all clients,
 * spawns its bullets and impact effects, and counts the hits. Ammo counts for slots 2 and 1 are
 * kept in secure player prefs and mirrored in the user's service properties; slot 1 needs no
 * stock. A shot runs fire, then the TrebuchetFire RPC on every client, then reload and hit, then
 * one OnHit callback per bullet. Nothing fires until init has run, which OnLateLoad triggers for a
 * nonzero playerId.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityEngine.Internal;

[Serializable]
public class Trebuchet : NS
{
	/// <summary>
	/// A value of 0 makes OnLateLoad skip init, so fire stays a no-op.
	/// </summary>
	public int playerId = 0;

	public Transform bulletPoint;

	public Animation objectAnimation;

	public float damage = 0f;

	public float destroyRadius = 0f;

	public float destroyTime = 0f;

	public bool animated = true;

	private int trebuchetSlotIndex;

	private float _destroyRadius;

	private float _damage;

	private float _speed;

	private bool initSkeletons;

	public Vector3 targetVector = Vector3.zero;

	public BuildingMain buildingMain;

	private GameObject[] effects;

	private GameObject[] aims;

	private bool inited;

	private Bullet[] bulletInstance;

	/// <summary>
	/// Set per shot: 1 by default, 10 for slot 2, 5 for slot 3, or whatever count unitFire passes.
	/// </summary>
	private int bulletCount = 1;

	/// <summary>
	/// Counts OnHit calls for the current shot; when it reaches bulletCount, ready is set back to
	/// true.
	/// </summary>
	private int currentCount = 0;

	private Transform barsPanel;

	[NonSerialized]
	private static string bullet = "TrebuchetBullet";

	[NonSerialized]
	private static string bulletAim = "TrebuchetAim";

	[NonSerialized]
	private static string bulletEffect = "TrebuchetEffect";

	/// <summary>
	/// Cleared when fire starts and set again only once every bullet of the volley has reported a
	/// hit.
	/// </summary>
	private bool ready = true;

	/// <summary>
	/// Seeds the service's init value for keys "Trebuchet.bullets.1" and "Trebuchet.bullets.2" in
	/// the given slot from the locally stored counts, defaulting to 0.
	/// </summary>
	public static void onInitUser(int slotId)
	{
		{
			int i = 0;
			i = 1;
			MEService.Service.SetInitValue(
				RuntimeServices.op_Addition("Trebuchet.bullets.", i),
				((uint)(slotId)),
				((double)(PlayerPrefsExt.GetInt(RuntimeServices.op_Addition("Trebuchet.bullets.", i), 0)))
				);
		}
		{
			int i = 0;
			i = 2;
			MEService.Service.SetInitValue(
				RuntimeServices.op_Addition("Trebuchet.bullets.", i),
				((uint)(slotId)),
				((double)(PlayerPrefsExt.GetInt(RuntimeServices.op_Addition("Trebuchet.bullets.", i), 0)))
				);
		}
	}

	/// <summary>
	/// On DONE it refreshes user resources first; on DONE or SKIP it overwrites both local secure
	/// counts with the values held in the user's properties.
	/// </summary>
	public static void onRegisterUser(MEService.WWW.ResponseState state, MEService.User user)
	{
		if (state == MEService.WWW.ResponseState.DONE)
		{
			MainLoader.updateUserResources();
		}
		if (state == MEService.WWW.ResponseState.DONE || state == MEService.WWW.ResponseState.SKIP)
		{
			{
				int i = 0;
				i = 1;
				PlayerPrefsExt.SetIntSecure(
					RuntimeServices.op_Addition("Trebuchet.bullets.", i),
					((int)MEService.Service.user.properties.getValue(RuntimeServices.op_Addition("Trebuchet.bullets.", i)))
					);
			}
			{
				int i = 0;
				i = 2;
				PlayerPrefsExt.SetIntSecure(
					RuntimeServices.op_Addition("Trebuchet.bullets.", i),
					((int)MEService.Service.user.properties.getValue(RuntimeServices.op_Addition("Trebuchet.bullets.", i)))
					);
			}
		}
	}

	/// <summary>
	/// Only indexes above 1 are stored, so adding to slot 1 has no effect. The server property and
	/// the local count both grow by value, then RegisterUser runs, and its callback rewrites the
	/// local count from the server.
	/// </summary>
	public static void addBullets(int bulletIndex, int value)
	{
		if (value == 0)
		{
			return;
		}
		if (bulletIndex > 1)
		{
			MEService.Service.user.properties.addValue(
				RuntimeServices.op_Addition("Trebuchet.bullets.", bulletIndex),
				value
				);
			PlayerPrefsExt.SetIntSecure(
				RuntimeServices.op_Addition("Trebuchet.bullets.", bulletIndex),
				PlayerPrefsExt.GetIntSecure(RuntimeServices.op_Addition("Trebuchet.bullets.", bulletIndex), 0) + value
				);
			MEService.Service.RegisterUser( new Action<MEService.WWW.ResponseState, MEService.User>(onRegisterUser));
		}
	}

	/// <summary>
	/// Slot 1 always succeeds without spending. Higher slots spend one from both the server
	/// property and the local count, but only while the local count is positive; otherwise it
	/// returns false and nothing changes.
	/// </summary>
	public static bool subBullet(int bulletIndex)
	{
		if (bulletIndex == 1)
		{
			return true;
		}
		else if (bulletIndex > 1 && PlayerPrefsExt.GetIntSecure(RuntimeServices.op_Addition("Trebuchet.bullets.", bulletIndex), 0) > 0)
		{
			MEService.Service.user.properties.subValue(
				RuntimeServices.op_Addition("Trebuchet.bullets.", bulletIndex),
				1
				);
			PlayerPrefsExt.SetIntSecure(
				RuntimeServices.op_Addition("Trebuchet.bullets.", bulletIndex),
				PlayerPrefsExt.GetIntSecure(RuntimeServices.op_Addition("Trebuchet.bullets.", bulletIndex), 0) - 1
				);
			return true;
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// Runs the same test as subBullet without spending anything.
	/// </summary>
	public static bool isBullet(int bulletIndex)
	{
		return bulletIndex == 1 || (bulletIndex > 1 && PlayerPrefsExt.GetIntSecure(RuntimeServices.op_Addition("Trebuchet.bullets.", bulletIndex), 0) > 0);
	}

	public override void OnEnable()
	{
		GlobalEventsExt.OnLateLoad += new GlobalEventsExt.OnLateLoadEventHandler(OnLateLoad);
	}

	public override void OnDisable()
	{
		GlobalEventsExt.OnLateLoad -= new GlobalEventsExt.OnLateLoadEventHandler(OnLateLoad);
	}

	/// <summary>
	/// Units with playerId 0 are left uninitialised.
	/// </summary>
	public override void OnLateLoad()
	{
		if (playerId == 0)
		{
			return;
		}
		else
		{
			init();
			return;
		}
	}

	public override void initUnit()
	{
		if (barsPanel == null)
		{
			barsPanel = App.barsPanel;
		}
	}

	/// <summary>
	/// Stays un-inited until bulletPoint is assigned. Once inited is set, later calls return at
	/// once.
	/// </summary>
	public override void init()
	{
		if (inited)
		{
			return;
		}
		if (!(bulletPoint != null))
		{
			return;
		}
		if (string.IsNullOrEmpty(bullet))
		{
			return;
		}
		if (barsPanel == null)
		{
			barsPanel = App.barsPanel;
		}
		inited = true;
	}

	/// <summary>
	/// Maps a slot to a prefab suffix: with animated on, 2 gives "2", 3 gives "3", and any other
	/// slot gives "1". Non-animated units always use "1".
	/// </summary>
	private string getBulletString(int index)
	{
		return (animated ? (index == 2 ? RuntimeServices.op_Addition(bullet, "2") : index == 3 ? RuntimeServices.op_Addition(bullet, "3") : RuntimeServices.op_Addition(bullet, "1")) : RuntimeServices.op_Addition(bullet, "1"));
	}

	private float getBulletSpeed(int index)
	{
		return 50f;
	}

	/// <summary>
	/// Allocates fresh bullet, aim and effect arrays of bulletCount. It then pulls each bullet from
	/// the pool by name "bullet"+suffix, parents it at bulletPoint and copies the shot parameters
	/// into it. Bullets of remote players are flagged as fakes.
	/// </summary>
	public override void reload()
	{
		bulletInstance = new Bullet[bulletCount];
		aims = new GameObject[bulletCount];
		effects = new GameObject[bulletCount];
		reset();
		GameObject bulletObject = null;
		string bulletName = null;
		for (int k = 0; k < bulletCount; k++)
		{
			bulletName = getBulletString(trebuchetSlotIndex);
			bulletObject = UnitsPull.Instantiate(RuntimeServices.op_Addition("bullet", bulletName), RuntimeServices.op_Addition("Prefabs/Bullets/", bulletName));
			bulletObject.transform.position = bulletPoint.position;
			bulletObject.transform.rotation = bulletPoint.rotation;
			bulletObject.transform.parent = bulletPoint;
			bulletObject.transform.localPosition = Vector3.zero;
			bulletInstance[k] = bulletObject.GetComponent(typeof(Bullet)) as Bullet;
			bulletInstance[k].Reset(bulletName);
			bulletInstance[k].speed = _speed;
			bulletInstance[k].destroyTime = destroyTime;
			bulletInstance[k].initUnit = initSkeletons;
			bulletInstance[k].buildingMain = buildingMain;
			if (!NetworkSolutionMain.isMe(playerId))
			{
				bulletInstance[k].isFake = true;
			}
		}
		bulletObject = null;
		// Turns the model toward the target on the horizontal plane. It drops pitch and roll and
		// adds 90 degrees of yaw, so a yaw of 30 after LookAt ends as 120.
		if (animated)
		{
			objectAnimation.transform.LookAt(targetVector);
			Vector3 angles = objectAnimation.transform.localEulerAngles;
			angles.x = 0f;
			objectAnimation.transform.localEulerAngles = angles;
			float turnedY = objectAnimation.transform.localEulerAngles.y + 90f;
			Vector3 turned = objectAnimation.transform.localEulerAngles;
			turned.y = turnedY;
			objectAnimation.transform.localEulerAngles = turned;
			Vector3 upright = objectAnimation.transform.localEulerAngles;
			upright.z = 0f;
			objectAnimation.transform.localEulerAngles = upright;
		}
	}

	/// <summary>
	/// Each bullet's fire returns its impact point, where an aim marker and an effect are placed.
	/// Both are scaled in x and y by _destroyRadius and tilted flat by the 90-degree x rotation.
	/// </summary>
	public override void hit()
	{
		StopAllCoroutines();
		int n;
		Vector3 hitPoint;
		for (n = 0; n < bulletInstance.Length; n++)
		{
			bulletInstance[n].init();
			hitPoint = bulletInstance[n].fire(barsPanel, n, playerId, targetVector, _damage, _destroyRadius,  new System.Action<int, Vector3>(OnHit), bulletCount);
			// Only the local, non-bot, animated shooter sees aim markers.
			if (Players.isBot(playerId) || !NetworkSolutionMain.isMe(playerId) || !animated)
			{
				aims[n] = null;
			}
			else
			{
				aims[n] = UnitsPull.Instantiate(RuntimeServices.op_Addition("bullet", bulletAim), RuntimeServices.op_Addition("Prefabs/Bullets/", bulletAim));
				aims[n].transform.position = hitPoint;
				aims[n].transform.rotation = Quaternion.identity;
				aims[n].transform.parent = barsPanel;
				aims[n].transform.localEulerAngles = new Vector3(90f, 0f, 0f);
				aims[n].transform.localScale = new Vector3(_destroyRadius, _destroyRadius, 1f);
			}
			effects[n] = UnitsPull.Instantiate(RuntimeServices.op_Addition("bullet", bulletEffect), RuntimeServices.op_Addition("Prefabs/Bullets/", bulletEffect));
			{
				int k = 0;
				Component[] tweeners = effects[n].GetComponentsInChildren(typeof(UITweener));
				for (int count = tweeners.Length; k < count; k++)
				{
					((UITweener)tweeners[k]).Reset();
				}
			}
			effects[n].transform.position = hitPoint;
			effects[n].transform.rotation = Quaternion.identity;
			effects[n].transform.parent = barsPanel;
			effects[n].transform.localEulerAngles = new Vector3(90f, 0f, 0f);
			effects[n].transform.localScale = new Vector3(_destroyRadius, _destroyRadius, 1f);
			if (aims[n] != null)
			{
				UnityEngine.Object.Destroy(aims[n].GetComponent(typeof(UIPanel)));
			}
			UnityEngine.Object.Destroy(effects[n].GetComponent(typeof(UIPanel)));
			// Non-animated effects are also handed back to the pool with a 20-second delay, on top
			// of the 5-second release in OnHit.
			if (!animated)
			{
				UnitsPull.Destroy(RuntimeServices.op_Addition("bullet", bulletEffect), effects[n], 20f);
			}
		}
	}

	/// <summary>
	/// Sets up a volley without spending ammo or sending an RPC. It always uses slot 2 rules with
	/// the caller's count and damage, and halves the skill-adjusted radius.
	/// </summary>
	public override void unitFire(Vector3 target, int count, float damage)
	{
		trebuchetSlotIndex = 2;
		initSkeletons = false;
		currentCount = 0;
		bulletCount = count;
		targetVector = target;
		_destroyRadius = Skills.getValue( playerId, "trebuchet.fire.destroyRadius",  destroyRadius, SkillType.Plus) / 2;
		_damage = damage;
		_speed =  Skills.getValue(playerId, "trebuchet.fire.speed", getBulletSpeed(trebuchetSlotIndex), SkillType.Plus);
	}

	/// <summary>
	/// The slot is stored before the inited check, so an ignored call still changes
	/// trebuchetSlotIndex. Bots fire for free, and players must spend a bullet.
	/// </summary>
	public override void fire(int trebuchetSlotIndex)
	{
		this.trebuchetSlotIndex = trebuchetSlotIndex;
		if (!inited)
		{
			return;
		}
		ready = false;
		bool canFire = false;
		if (Players.isBot(playerId))
		{
			canFire = true;
		}
		else if (subBullet(this.trebuchetSlotIndex))
		{
			canFire = true;
		}
		if (canFire)
		{
			currentCount = 0;
			bulletCount = 1;
			int radiusDivisor = 1;
			initSkeletons = false;
			// Example: with a skill-adjusted radius of 8, slot 2 fires 10 bullets of radius 4,
			// slot 3 fires 5 bullets of radius 4 with skeletons, and any other slot fires 1 bullet
			// of radius 8.
			if (this.trebuchetSlotIndex == 2)
			{
				bulletCount = 10;
				radiusDivisor = 2;
			}
			if (this.trebuchetSlotIndex == 3)
			{
				bulletCount = 5;
				radiusDivisor = 2;
				initSkeletons = true;
			}
			_destroyRadius =  Skills.getValue( playerId, "trebuchet.fire.destroyRadius",  destroyRadius, SkillType.Plus) / radiusDivisor;
			_damage =  Skills.getValue( playerId, "trebuchet.fire.damage",  damage, SkillType.Plus);
			_speed =  Skills.getValue( playerId, "trebuchet.fire.speed", getBulletSpeed(this.trebuchetSlotIndex), SkillType.Plus);
			// The shot is computed once by the caller and sent to all clients, including this one,
			// so every client applies the same parameters.
			NSView.RPC(this, new Action<Vector3, bool, int, int, int, float, float, float>(TrebuchetFire).Method, NSTargets.All, new object[] { targetVector, initSkeletons, this.trebuchetSlotIndex, bulletCount, currentCount, _destroyRadius, _damage, _speed });
		}
	}

	/// <summary>
	/// Copies the broadcast parameters into the fields that reload and hit read. Animated units
	/// only start the animation here, while non-animated units spawn and fire at once.
	/// </summary>
	[RPC]
	public override void TrebuchetFire(Vector3 targetVector, bool initSkeletons, int trebuchetSlotIndex, int bulletCount, int currentCount, float _destroyRadius, float _damage, float _speed)
	{
		this.targetVector = targetVector;
		this.initSkeletons = initSkeletons;
		this.bulletCount = bulletCount;
		this.currentCount = currentCount;
		this._destroyRadius = _destroyRadius;
		this._damage = _damage;
		this._speed = _speed;
		this.trebuchetSlotIndex = trebuchetSlotIndex;
		if (animated)
		{
			objectAnimation.Play();
		}
		else
		{
			reload();
			hit();
		}
	}

	/// <summary>
	/// Re-enables and rewinds every tweener on each existing effect, including inactive children.
	/// Empty effect slots are skipped.
	/// </summary>
	public override void reset()
	{
		UITweener tweener = null;
		for (int i = 0; i < bulletInstance.Length; i++)
		{
			if (effects[i] == null)
			{
				continue;
			}
			IEnumerator tweeners = ((IEnumerable)effects[i].GetComponentsInChildren( typeof(UITweener), true)).GetEnumerator();
			while (tweeners.MoveNext())
			{
				object current = tweeners.Current;
				if (!(current is UITweener))
				{
					current = RuntimeServices.Coerce(current, typeof(UITweener));
				}
				tweener = (UITweener)current;
				tweener.enabled = true;
				tweener.Reset();
			}
		}
	}

	/// <summary>
	/// Unity reports a destroyed component as null, so a callback that arrives after the unit is
	/// gone returns here.
	/// </summary>
	public override void OnHit(int index, Vector3 point)
	{
		if (this == null)
		{
			return;
		}
		if (this.gameObject == null)
		{
			return;
		}
		if (effects[index] != null)
		{
			(effects[index].GetComponent( typeof(SFXEvent)) as SFXEvent).OnManual();
			{
				int n = 0;
				Component[] tweeners = effects[index].GetComponentsInChildren(typeof(UITweener), true);
				int count;
				for (count = tweeners.Length; n < count; n++)
				{
					((UITweener)tweeners[n]).enabled = true;
					((UITweener)tweeners[n]).Play(true);
				}
			}
			{
				int n = 0;
				Component[] particles = effects[index].GetComponentsInChildren(typeof(UnityEngine.ParticleSystem), true);
				for (int count = particles.Length; n < count; n++)
				{
					((UnityEngine.ParticleSystem)particles[n]).Play();
				}
			}
		}
		// Aim markers go back to the pool at once. Effects are released after 5 seconds so their
		// tweens and particles can play.
		if (aims[index] != null)
		{
			UnitsPull.Destroy(RuntimeServices.op_Addition("bullet", bulletAim), aims[index]);
		}
		if (effects[index] != null)
		{
			UnitsPull.Destroy(RuntimeServices.op_Addition("bullet", bulletEffect), effects[index], 5f);
		}
		currentCount++;
		if (currentCount == bulletCount)
		{
			ready = true;
		}
	}

}
