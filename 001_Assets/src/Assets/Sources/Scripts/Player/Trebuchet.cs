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

	private GameObject[] eff;

	private GameObject[] aim;

	private bool inited;

	private Bullet[] bulletInstance;

	private int bulletCount = 1;

	private int currentCount = 0;

	private Transform barsPanel;

	[NonSerialized]
	private static string bullet = "TrebuchetBullet";

	[NonSerialized]
	private static string bulletAim = "TrebuchetAim";

	[NonSerialized]
	private static string bulletEffect = "TrebuchetEffect";

	private bool ready = true;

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
					((int)((int)MEService.Service.user.properties.getValue(RuntimeServices.op_Addition("Trebuchet.bullets.", i))))
					);
			}
			{
				int i = 0;
				i = 2;
				PlayerPrefsExt.SetIntSecure(
					RuntimeServices.op_Addition("Trebuchet.bullets.", i),
					((int)((int)MEService.Service.user.properties.getValue(RuntimeServices.op_Addition("Trebuchet.bullets.", i))))
					);
			}
		}
	}

	public static void addBullets(int bulletIndex, int value)
	{
		if (value == 0)
		{
			return;
		}
		if (bulletIndex > 1)
		{
			((MEService.User)MEService.Service.user).properties.addValue(
				RuntimeServices.op_Addition("Trebuchet.bullets.", bulletIndex),
				((object)(value))
				);
			PlayerPrefsExt.SetIntSecure(
				RuntimeServices.op_Addition("Trebuchet.bullets.", bulletIndex),
				((int)(((int)(PlayerPrefsExt.GetIntSecure(RuntimeServices.op_Addition("Trebuchet.bullets.", bulletIndex), 0)) + value)))
				);
			MEService.Service.RegisterUser( new Action<MEService.WWW.ResponseState, MEService.User>(onRegisterUser));
		}
	}

	public static bool subBullet(int bulletIndex)
	{
		if (bulletIndex == 1)
		{
			return true;
		}
		else if (bulletIndex > 1 && ((int)(PlayerPrefsExt.GetIntSecure(RuntimeServices.op_Addition("Trebuchet.bullets.", bulletIndex), 0))) > 0)
		{
			((MEService.User)MEService.Service.user).properties.subValue(
				RuntimeServices.op_Addition("Trebuchet.bullets.", bulletIndex),
				((object)(((int)(1))))
				);
			PlayerPrefsExt.SetIntSecure(
				RuntimeServices.op_Addition("Trebuchet.bullets.", bulletIndex),
				((int)(((int)(PlayerPrefsExt.GetIntSecure(RuntimeServices.op_Addition("Trebuchet.bullets.", bulletIndex), 0)) - 1)))
				);
			return true;
		}
		else
		{
			return false;
		}
	}

	public static bool isBullet(int bulletIndex)
	{
		return bulletIndex == 1 || (bulletIndex > 1 && ((int)(PlayerPrefsExt.GetIntSecure(RuntimeServices.op_Addition("Trebuchet.bullets.", bulletIndex), 0))) > 0);
	}

	public override void OnEnable()
	{
		GlobalEventsExt.OnLateLoad += new GlobalEventsExt.OnLateLoadEventHandler(OnLateLoad);
	}

	public override void OnDisable()
	{
		GlobalEventsExt.OnLateLoad -= new GlobalEventsExt.OnLateLoadEventHandler(OnLateLoad);
	}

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

	public override void init()
	{
		bool acc = true;
		if (inited == acc)
		{
			return;
		}
		if (!(((UnityEngine.Object)(bulletPoint)) != null))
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

	private string getBulletString(int index)
	{
		return (animated ? (index == 2 ? RuntimeServices.op_Addition(bullet, "2") : index == 3 ? RuntimeServices.op_Addition(bullet, "3") : RuntimeServices.op_Addition(bullet, "1")) : RuntimeServices.op_Addition(bullet, "1"));
	}

	private float getBulletSpeed(int index)
	{
		return 50f;
	}

	public override void reload()
	{
		bool acc = true;
		Trebuchet ui = this;
		bulletInstance = new Bullet[bulletCount];
		aim = new GameObject[bulletCount];
		eff = new GameObject[bulletCount];
		reset();
		GameObject a = null;
		string i = null;
		for (int k = 0; k < bulletCount; k++)
		{
			i = ui.getBulletString(trebuchetSlotIndex);
			a = UnitsPull.Instantiate(RuntimeServices.op_Addition("bullet", i), RuntimeServices.op_Addition("Prefabs/Bullets/", i));
			a.transform.position = bulletPoint.position;
			a.transform.rotation = bulletPoint.rotation;
			a.transform.parent = bulletPoint;
			a.transform.localPosition = Vector3.zero;
			bulletInstance[k] = ((UnityEngine.Object)(((UnityEngine.GameObject)(a)).GetComponent( typeof(Bullet)))) as Bullet;
			((Bullet)bulletInstance[k]).Reset(i);
			((Bullet)bulletInstance[k]).speed = _speed;
			((Bullet)bulletInstance[k]).destroyTime = destroyTime;
			((Bullet)bulletInstance[k]).initUnit = initSkeletons;
			((Bullet)bulletInstance[k]).buildingMain = buildingMain;
			if (!NetworkSolutionMain.isMe(playerId))
			{
				((Bullet)bulletInstance[k]).isFake = true;
			}
		}
		a = null;
		if (animated == acc)
		{
			objectAnimation.transform.LookAt(targetVector);
			float p = 0;
			Vector3 t = (objectAnimation.transform).localEulerAngles;
			float z;
			Vector3 @as;
			t.x = z = p;
			(objectAnimation.transform).localEulerAngles = @as = t;
			float v = (((float)objectAnimation.transform.localEulerAngles.y)) + 90f;
			Vector3 w = (objectAnimation.transform).localEulerAngles;
			float by;
			w.y = by = v;
			Vector3 @do;
			(objectAnimation.transform).localEulerAngles = @do = w;
			float x = 0;
			Vector3 y = (objectAnimation.transform).localEulerAngles;
			float gc;
			y.z = gc = x;
			Vector3 go;
			(objectAnimation.transform).localEulerAngles = go = y;
		}
	}

	public override void hit()
	{
		bool v = true;
		((NS)this).StopAllCoroutines();
		int a;
		Vector3 i;
		for (a = 0; a < ((Array)(bulletInstance)).Length; a++)
		{
			bulletInstance[a].init();
			i = bulletInstance[a].fire(barsPanel, a, playerId, targetVector, _damage, _destroyRadius,  new System.Action<int, Vector3>(OnHit), bulletCount);
			if (Players.isBot(playerId) == v || !NetworkSolutionMain.isMe(playerId) || !animated)
			{
				aim[a] = null;
			}
			else
			{
				aim[a] = UnitsPull.Instantiate(RuntimeServices.op_Addition("bullet", bulletAim), RuntimeServices.op_Addition("Prefabs/Bullets/", bulletAim));
				aim[a].transform.position = i;
				aim[a].transform.rotation = Quaternion.identity;
				aim[a].transform.parent = barsPanel;
				aim[a].transform.localEulerAngles = new Vector3(90f, ((float)0), ((float)0));
				aim[a].transform.localScale = new Vector3(_destroyRadius, _destroyRadius, 1f);
			}
			eff[a] = UnitsPull.Instantiate(RuntimeServices.op_Addition("bullet", bulletEffect), RuntimeServices.op_Addition("Prefabs/Bullets/", bulletEffect));
			{
				int k = 0;
				Component[] p = ((Component[])eff[a].GetComponentsInChildren(typeof(UITweener)));
				for (int t = ((Array)p).Length; k < t; k++)
				{
					((UITweener)p[k]).Reset();
				}
			}
			eff[a].transform.position = i;
			eff[a].transform.rotation = Quaternion.identity;
			eff[a].transform.parent = barsPanel;
			eff[a].transform.localEulerAngles = new Vector3(90f, ((float)0), ((float)0));
			eff[a].transform.localScale = new Vector3(_destroyRadius, _destroyRadius, 1f);
			if (aim[a] != null)
			{
				UnityEngine.Object.Destroy(((UnityEngine.Object)(((UnityEngine.GameObject)(aim[a])).GetComponent( typeof(UIPanel)))) as UnityEngine.Object);
			}
			UnityEngine.Object.Destroy(((UnityEngine.Object)(((UnityEngine.GameObject)(eff[a])).GetComponent( typeof(UIPanel)))) as UnityEngine.Object);
			if (!animated)
			{
				UnitsPull.Destroy(RuntimeServices.op_Addition("bullet", bulletEffect), eff[a], 20f);
			}
		}
	}

	public override void unitFire(Vector3 target, int count, float damage)
	{
		Trebuchet ui = this;
		trebuchetSlotIndex = 2;
		initSkeletons = false;
		currentCount = 0;
		bulletCount = count;
		targetVector = target;
		_destroyRadius = Skills.getValue( playerId, "trebuchet.fire.destroyRadius",  destroyRadius, SkillType.Plus) / 2;
		_damage = damage;
		_speed =  Skills.getValue(playerId, "trebuchet.fire.speed", ui.getBulletSpeed(trebuchetSlotIndex), SkillType.Plus);
	}

	public override void fire(int trebuchetSlotIndex)
	{
		bool p = true;
		Trebuchet k = this;
		this.trebuchetSlotIndex = trebuchetSlotIndex;
		if (!inited)
		{
			return;
		}
		ready = false;
		bool a = false;
		if (Players.isBot(playerId) == p)
		{
			a = true;
		}
		else if (subBullet(this.trebuchetSlotIndex) == p)
		{
			a = true;
		}
		if ((a ? 1 : 0) == 1)
		{
			currentCount = 0;
			bulletCount = 1;
			int i = 1;
			initSkeletons = false;
			if (this.trebuchetSlotIndex == 2)
			{
				bulletCount = 10;
				i = 2;
			}
			if (this.trebuchetSlotIndex == 3)
			{
				bulletCount = 5;
				i = 2;
				initSkeletons = true;
			}
			_destroyRadius =  Skills.getValue( playerId, "trebuchet.fire.destroyRadius",  destroyRadius, SkillType.Plus) / i;
			_damage =  Skills.getValue( playerId, "trebuchet.fire.damage",  damage, SkillType.Plus);
			_speed =  Skills.getValue( playerId, "trebuchet.fire.speed", k.getBulletSpeed(this.trebuchetSlotIndex), SkillType.Plus);
			NSView.RPC(((MonoBehaviour)(this)), new Action<Vector3, bool, int, int, int, float, float, float>(TrebuchetFire).Method, NSTargets.All, new object[] { targetVector, initSkeletons, this.trebuchetSlotIndex, bulletCount, currentCount, _destroyRadius, _damage, _speed });
		}
	}

	[RPC]
	public override void TrebuchetFire(Vector3 targetVector, bool initSkeletons, int trebuchetSlotIndex, int bulletCount, int currentCount, float _destroyRadius, float _damage, float _speed)
	{
		bool a = true;
		this.targetVector = targetVector;
		this.initSkeletons = initSkeletons;
		this.bulletCount = bulletCount;
		this.currentCount = currentCount;
		this._destroyRadius = _destroyRadius;
		this._damage = _damage;
		this._speed = _speed;
		this.trebuchetSlotIndex = trebuchetSlotIndex;
		if (animated == a)
		{
			objectAnimation.Play();
		}
		else
		{
			reload();
			hit();
		}
	}

	public override void reset()
	{
		UITweener a = null;
		for (int i = 0; i < ((Array)(bulletInstance)).Length; i++)
		{
			if (((UnityEngine.Object)(eff[i])) == null)
			{
				continue;
			}
			IEnumerator k = ((IEnumerable)eff[i].GetComponentsInChildren( typeof(UITweener), true)).GetEnumerator();
			while (k.MoveNext())
			{
				object p = k.Current;
				if (!(p is UITweener))
				{
					p = RuntimeServices.Coerce(p, typeof(UITweener));
				}
				a = (UITweener)p;
				((UITweener)a).enabled = true;
				((UITweener)a).Reset();
			}
		}
	}

	public override void OnHit(int index, Vector3 point)
	{
		if (((UnityEngine.Object)(this)) == null)
		{
			return;
		}
		if (((UnityEngine.Object)(this.gameObject)) == null)
		{
			return;
		}
		if (eff[index] != null)
		{
			((eff[index].GetComponent( typeof(SFXEvent))) as SFXEvent).OnManual();
			{
				int a = 0;
				Component[] i = (eff[index].GetComponentsInChildren(typeof(UITweener), true));
				int k;
				for (k = ((Array)(i)).Length; a < k; a++)
				{
					((Behaviour)((UITweener)i[a])).enabled = true;
					((UITweener)i[a]).Play(true);
				}
			}
			{
				int p = 0;
				Component[] t = (eff[index].GetComponentsInChildren(typeof(UnityEngine.ParticleSystem), true));
				for (int v = ((Array)(t)).Length; p < v; p++)
				{
					((UnityEngine.ParticleSystem)t[p]).Play();
				}
			}
		}
		if (aim[index] != null)
		{
			UnitsPull.Destroy(RuntimeServices.op_Addition("bullet", bulletAim), aim[index]);
		}
		if (eff[index] != null)
		{
			UnitsPull.Destroy(RuntimeServices.op_Addition("bullet", bulletEffect), eff[index], 5f);
		}
		currentCount++;
		if (currentCount == bulletCount)
		{
			ready = true;
		}
	}

}
