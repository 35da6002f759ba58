using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

[System.Serializable]
public class UnitMain : UnitCommon
{
	public bool worker = false;
	public VillageMain workerVillage;
	public Transform workerWeapon;
	public Transform workerLog;
	
	public Hashtable auras = new Hashtable();
	public float auraSpeed = 0;
	public float auraDamage = 0;
	
	public bool setupMaterialsAuto = true;
	public bool neutral = false;
	public UnitMetaball metaball;
	
	public UnitBar bar;
	public Transform fire;
	public enum Type {Unit, Tower}
	public new Type type;
	
	public bool canAttack = true;
	public bool bulletWithoutPhisics = false;
	public Trebuchet unitTrebuchet;
	
	public bool unitParticleFire = false;
	public TurretFireGate unitParticleObject;
	
	public string unitBullet = "";
	public bool isArcher = false;
	public Transform[] unitBulletInstantiate;
	
	public Transform[] mainObject;
	public string animationOnDie = "";
	public string animationOnRespawn = "";
	public Animation[] animationObject;
	string animationGroup;
	float animationGroupLength;
	
	public bool fireAccordingAnimation = true; 
	public float fireSpeed = 3;
	
	public int playerId = 0;
	private bool reversePath = false;
	private bool realReverse = false;
	
	public int hitsCount = 0;
	private int magicEffectIndex = 0;
	List<MagicEffect> magicEffect = new List<MagicEffect>();
	
	[HideInInspector] public PlayerMain playerMain;
	[HideInInspector] public BuildingUnit unit;
	[HideInInspector] public UnitMover unitMover;
	[HideInInspector] public float lifesMax = 0;
	[HideInInspector] public float currentSpeed;
	
	[HideInInspector] public bool markedToDestroy = false;
	[HideInInspector] public bool destroing = false;
	
	[HideInInspector] public MaterialChanger materialChanger;
	
	private Bullet[] bullet;
	
	float shootTime = 0;
	
	private float slowValue = 0;
	private bool slowSpeed = false;
	
	public enum Aura {Speed, Damage, Shield}
	
	public int netUnitTargetLastView = 0;
	public UnitInstance netUnitTargetInstance;
	
	public Vector3 netUnitTarget = Vector3.zero;
	public Vector3 netUnitPosition = Vector3.zero;
	public Quaternion netUnitRotation = Quaternion.identity;
	public UnitMover.UnitMoverState lastNetState = UnitMover.UnitMoverState.WaitForGroup;
	private bool syncPosition = false;
	
	public override void OnEnable () 
	{
		GlobalEventsExt.OnVillageAdd += OnVillageAdd;
	}
	
	public override void OnDisable ()
	{
		GlobalEventsExt.OnVillageAdd -= OnVillageAdd;
	}

	public virtual void hide () 
	{
		if(mainObject != null && mainObject.Length > 0) for(int i = 0, k = mainObject.Length; i < k; ++i) mainObject[i].gameObject.SetActive(false);	
		if(bar != null) bar.hide();
	}
	
	public virtual void show () 
	{
		if(mainObject != null && mainObject.Length > 0) for(int i = 0, k = mainObject.Length; i < k; ++i) mainObject[i].gameObject.SetActive(true);	
		updateLifes();
	}
	
	void OnVillageAdd () 
	{
		if(unitMover != null) unitMover.applyProperties();
	}

	public virtual void setAura (Aura type, float radius, float perc)  
	{
		setAuraRPC(type.ToString(), radius, perc);
	}
	
	public virtual void setAuraRPC (string type, float radius, float perc) 
	{
		GameObject auraClone = null;
		UnitAura unitAura = null;
		
		if(!auras.ContainsKey(type)) 
		{
			auraClone = Instantiate(ObjectCache.getCache("Prefabs/Units/Auras/Aura" + type) as GameObject) as GameObject;
			auraClone.transform.parent = transform;
			unitAura = auraClone.GetComponent(typeof(UnitAura)) as UnitAura;
			unitAura.radius = radius;
			unitAura.value = perc;
			unitAura.type = type;
			unitAura.layerMask = unitMover.unitLayerMask;
			unitAura.unitMain = this;
			unitAura.init();
			auras.Add(type, auraClone);
		} 
		else 
		{
			auraClone = (GameObject)auras[type];
			auraClone.transform.parent = transform;
			unitAura = auraClone.GetComponent(typeof(UnitAura)) as UnitAura;
			unitAura.radius = radius;
			unitAura.value = perc;
			unitAura.type = type;
			unitAura.layerMask = unitMover.unitLayerMask;
			unitAura.unitMain = this;
			unitAura.init();
		}
		unitAura = null; auraClone = null;
	}
	
	public virtual void applyMagic (string effectUID, bool isEnemyTerritory) 
	{
		NSView.RPC(this, new Action<string, bool>(applyMagicRPC).Method, NSTargets.All, new object[]{effectUID, isEnemyTerritory});
	}
	
	public virtual void applyMagicRPC (string effectUID, bool isEnemyTerritory) 
	{
		bool showFX = true;
		magicEffect.Add(new MagicEffect(GlobalUnitList.getMagic(effectUID), isEnemyTerritory));
		GameObject magicFX = (GameObject)Instantiate(Resources.Load(GlobalUnitList.getMagic(effectUID).prefabPath) as GameObject, transform.position, transform.rotation);
		magicFX.transform.parent = transform;
		magicFX = null;
		if(playerId == App.playerId || Players.isBot(playerId) == showFX) magicEffect[magicEffectIndex].start(this);
		magicEffectIndex++;
	}
	
	public override void Update ()
	{
		if(magicEffect != null && magicEffect.Count > 0) 
		{
			MagicEffect effect;
			foreach(object effectObj in magicEffect) 
			{
				effect = (MagicEffect)effectObj;
				effect.update();
			}
		}
	
		networkSyncPositionUpdate();
	}
	
	void animationSpeed (string animationName, float speedDefault) 
	{
		animationSpeed(animationName, speedDefault, animationName);
	}
	
	void animationSpeed (string animationName, float speedDefault, string animationGroup)  
	{
		if(animationObject == null || animationObject.Length == 0) return;
			
		float currentSpeed = this.currentSpeed;
		
		if(animationGroup == "attack") currentSpeed = unit.attack.speed;
		if(currentSpeed == 0) currentSpeed = 1;
	
		for(int i = 0; i < animationObject.Length; ++i)
			if(animationObject[i]) animationObject[i][animationName].speed = currentSpeed / speedDefault;
	}
	
	public virtual void resetAnimationGroup () 
	{	
		animationGroup = string.Empty;
	}
	
	bool animationGroupPlaying (string animationGroup) 
	{
		return (this.animationGroup == animationGroup) ? true : false;
	}
	
	void animationGroupSet (string animationGroup) 
	{
		this.animationGroup = animationGroup;
		if(animationObject[0]) animationGroupLength = Time.time + animationObject[0].clip.length;
	}
	
	public virtual bool playAnimation (string[] animationName, string animationGroup, float speedDefault) 
	{
		bool IsLoop = true;
		if(destroing == IsLoop) return false;
		if(animationName == null) return false;
		if(animationName.Length == 0) return false;
		if(animationObject == null || animationObject.Length == 0) return false;
		
		if(animationGroupPlaying(animationGroup) == false) 
		{
			var animation = animationName[UnityEngine.Random.Range(0, animationName.Length)];
			for(int i = 0; i < animationObject.Length; i++) 
			{
				if(animationObject[i] != null) 
				{
					var clipCheck = animationObject[i].GetClip(animation);
					if(clipCheck == null) return false;
					animationObject[i].wrapMode = WrapMode.Loop;
					animationObject[i].CrossFade(animation, 0.3f, PlayMode.StopAll);
					animationObject[i][animation].wrapMode = WrapMode.Loop;
					if(!worker) if(animationGroup == "attack") {
						animationObject[i].animateOnlyIfVisible = false;
						animationObject[i].cullingType = AnimationCullingType.AlwaysAnimate;
					} else {
						animationObject[i].animateOnlyIfVisible = IsLoop;
						animationObject[i].cullingType = AnimationCullingType.BasedOnRenderers;
					}
				}
			}
			animationSpeed(animation, speedDefault, animationGroup);
			animationGroupSet(animationGroup);
			return true;
		}
		return false;
	}
	
	public virtual float playAnimation (string animationName, float speedDefault) 
	{	
		if(animationObject == null || animationObject.Length == 0) return 0;
				
		for(int i = 0; i < animationObject.Length; ++i)
		{
			animationObject[i].wrapMode = WrapMode.Once;
			animationObject[i].CrossFade(animationName, 0.3f, PlayMode.StopAll);
			animationObject[i][animationName].wrapMode = WrapMode.Once;
		}
		animationSpeed(animationName, speedDefault);
		return animationObject[0][animationName].length;
	}
	
	public virtual float playAnimationLoop (string animationName, float speedDefault) 
	{	
		if(animationObject == null || animationObject.Length == 0) return 0;
				
		for(int i = 0; i < animationObject.Length; ++i)
		{
			animationObject[i].wrapMode = WrapMode.Loop;
			animationObject[i].CrossFade(animationName, 0.3f, PlayMode.StopAll);
			animationObject[i][animationName].wrapMode = WrapMode.Loop;
		}
		animationSpeed(animationName, speedDefault);
		return animationObject[0][animationName].length;
	}
	
	public virtual bool stopAnimation () 
	{	
		if(animationObject == null || animationObject.Length == 0) return false;
		
		for(int i = 0; i < animationObject.Length; ++i)
			animationObject[i].Stop();
		
		return true;
	}
	
	public virtual void resetReverse () 
	{
		reversePath = realReverse;
	}
	
	public virtual void reverseReverse () 
	{
		realReverse = reversePath;
		reversePath = !reversePath;
	}
	
	public virtual bool getReverse ()
	{
		return reversePath;
	}
	
	public virtual float getSightRange ()
	{
		bool IsLoop = true;
		if(worker == IsLoop) return unit.attack.sightRange; else {
			float range = Skills.getValue(playerId, "units.attack.range", unit.attack.sightRange, SkillType.Plus);
			if(isArcher) {
				float maxAttackRange = getAttackRange();
				if(range > maxAttackRange) range = maxAttackRange;
			}
			return range;
		}
	}
	
	public virtual float getAttackRange ()
	{
		bool IsLoop = true;
		return (worker == IsLoop) ? unit.attack.maxRange : 
		((isArcher == false) ? unit.attack.maxRange : Skills.getValue(playerId, "units.attack.range", unit.attack.maxRange, SkillType.Plus));
	}
	
	public virtual float getMinAttackRange ()
	{
		return unit.attack.minRange;
	}
	
	public virtual float getDamage ()
	{
		bool IsLoop = true;
		
		var returnFloat = UnityEngine.Random.Range(unit.damage.from, unit.damage.to);
		
		float specQuick = playerMain.getVillage(VillageMain.SpecialKey.Damage);
		returnFloat += Math.pc(returnFloat, specQuick); 

		if(worker == IsLoop) 
		{
			var playerIdReal = playerId;
			if(Players.isBot(playerId) == IsLoop) playerIdReal = 1;
			returnFloat = Skills.getValue(playerIdReal, "workers.attack.damage", returnFloat, SkillType.Plus);
		} 
		else
		{
		 	returnFloat = Skills.getValue(playerId, "units.damage.range", returnFloat, SkillType.Plus);
		}
		return returnFloat;
	}
	
	public virtual float getAngularSpeed ()
	{
		return (unit.movement != null) ? unit.movement.angularSpeed : 0;
	}
	
	public virtual float getAcceleration ()
	{
		return (unit.movement != null) ? unit.movement.acceleration : 0;
	}
	
	public virtual float getSpeed ()
	{
		bool IsLoop = true;
		if(unit.movement == null) return 0;
		
		currentSpeed = UnityEngine.Random.Range(unit.movement.speedFrom, unit.movement.speedTo);
		
		float currentSpeedLocal = currentSpeed;
		float currentSpeedLocalProc = (currentSpeedLocal * getLifesProc() / 100);
		float currentSpeedLocalProcBase = currentSpeedLocal - currentSpeedLocalProc;
		
		if(currentSpeedLocalProcBase > 0) 
		{
			float slowDown = 0;
			if(!worker) {
				slowDown = Skills.getValue(playerId, "units.movement.slowSpeed", currentSpeedLocalProcBase, SkillType.Minus);
			}
			 
			currentSpeed = currentSpeedLocalProc + (currentSpeedLocalProcBase - slowDown);
		}
		else currentSpeed = currentSpeedLocalProc;
		
		if(currentSpeed < 3) currentSpeed = 3;
		if(auraSpeed > 0) currentSpeed += auraSpeed;
		if(slowSpeed == IsLoop) currentSpeed = slowValue;
		if(playerMain != null) 
		{	
			var specQuick = playerMain.getVillage(VillageMain.SpecialKey.Speed);
			currentSpeed += Math.pc(currentSpeed, specQuick);
		}
		return currentSpeed;
	}
	
	public virtual int getOwner ()
	{
		return playerId;
	}
	
	private void initBullet () 
	{
		bool IsLoop = true;
		if(isArcher == IsLoop && !string.IsNullOrEmpty(unitBullet)) 
		{
			var a = 0;
			var check = false;
			if(unitMover.reloadSlot > 0) check = IsLoop;
			
			var k = 0;
			for(a = 0; a < unitBulletInstantiate.Length; ++a) {
				if(check == IsLoop && a != unitMover.reloadSlot - 1) continue;
				k++;
			}
			
			bullet = new Bullet[k];
			if(unitTrebuchet != null) return;
			
			GameObject bulletObj = null;
			k = 0;
			for(a = 0; a < unitBulletInstantiate.Length; ++a) {
				if(check == IsLoop && a != unitMover.reloadSlot - 1) continue;
				
				bulletObj = UnitsPull.Instantiate("bullet" + unitBullet, "Prefabs/Bullets/" + unitBullet);
				bulletObj.transform.position = unitBulletInstantiate[a].position;
				bulletObj.transform.rotation = unitBulletInstantiate[a].rotation;
				bulletObj.transform.parent = unitBulletInstantiate[a];
				bulletObj.transform.localPosition = Vector3.zero;
				bullet[k] = bulletObj.GetComponent(typeof(Bullet)) as Bullet;
				bullet[k].Reset(unitBullet);
				if(!NetworkSolutionMain.isMe(playerId)) bullet[k].isFake = true;
				k++;
			}
		}
	}

	public override void reload ()
	{
		if(App.godMode == App.GodMode.All || App.godMode == App.GodMode.AllWithoutTrebuchet) return;
		initBullet();
	}
	
	public virtual void stopHit () 
	{
		bool IsLoop = true;
		if(unitParticleFire == IsLoop) {
			for(int i = 0, k = unitBulletInstantiate.Length; i < k; i++) unitBulletInstantiate[i].particleSystem.Stop();
			if(unitParticleObject != null) StartCoroutine_Auto(unitParticleObject.close());
		}
	}
	
	public override void hit ()
	{
		bool IsLoop = true;
		if(App.godMode == App.GodMode.All || App.godMode == App.GodMode.AllWithoutTrebuchet) return;
		
		bool isFake = false;
		if(!NetworkSolutionMain.isMe(playerId)) isFake = true;
		
		if(!fireAccordingAnimation) {
			if(type == Type.Tower) GlobalEvents.OnGateFire(playerId, ((TurretBuilding)transform.parent.GetComponent(typeof(TurretBuilding))).turretInfo);
			
			if(Time.time < shootTime) return;
			shootTime = Time.time + fireSpeed;

			if(unitParticleFire == IsLoop) 
			{
				if(unitParticleObject != null) StartCoroutine_Auto(unitParticleObject.open());
				for(int i = 0, k = unitBulletInstantiate.Length; i < k; i++) {
					unitBulletInstantiate[i].LookAt(unitMover.targets.attackTarget);
					unitBulletInstantiate[i].particleSystem.startSpeed = getAttackRange();
					unitBulletInstantiate[i].particleSystem.Play();
				}
			}
			initBullet();
			if(sfx != null) sfx.OnClick();
		} else GlobalEvents.OnUnitFire(playerId, unit);
		
		float hitDamage = getDamage();
		string specString = string.Empty;
		float specValue = 0;
		
		if(!isFake) 
		{
			var unitInstance = unitMover.targets.unitInstance;
			if(unitInstance == null) return;
			
			var branchLevel = new StorageUnit(unitInstance.getBranch(), unitInstance.getLevel(), unitInstance.getType());
			var itemConfig = null as SpecialItemConfig;
			
			
			itemConfig = UnitSpecial.getHitDamage(unit, branchLevel);
			if(itemConfig != null && itemConfig.getSpecialResultChance() == IsLoop) { specString = UnitSpecial.critPrefab; hitDamage += itemConfig.getValue(hitDamage); }
		
			itemConfig = UnitSpecial.getHealing(unit, hitDamage, unitInstance.lifes);
			if(itemConfig != null && itemConfig.getSpecialResultChance() == IsLoop) healing(itemConfig.getValue(unit.health.lifes), UnitSpecial.healingPrefab);
			
			itemConfig = UnitSpecial.getHealingFriends(unit);
			if(itemConfig != null) healingRadius(itemConfig.getValue(), itemConfig.getRadius(), UnitSpecial.healingRadiusPrefab);
			
			itemConfig = UnitSpecial.getCastUnit(unit);
			if(itemConfig != null) if(Players._players.test == IsLoop) TestUnitRun.instance.unitCast(transform, itemConfig.getUnit(), playerId); else playerMain.getBuildingMain().unitCast(transform, itemConfig.getUnit());
			
			if(!unitInstance.isBuilding()) {
				itemConfig = UnitSpecial.getCaptureUnit(unit);
				if(itemConfig != null) {
					specString = UnitSpecial.captureUnitPrefab;
				
					itemConfig = UnitSpecial.getUncaptureUnit(unitInstance.getBuildingUnit());
					if(itemConfig != null) specString = UnitSpecial.uncaptureUnitPrefab;
				}
			}
			
			itemConfig = UnitSpecial.getRageDamage(unit, lifesMax);
			if(itemConfig != null && itemConfig.getSpecialResultChance() == IsLoop) { specString = UnitSpecial.rageDamagePrefab; hitDamage += itemConfig.getValue(hitDamage); }
			
			itemConfig = UnitSpecial.getResourcesOnKill(unit, hitDamage, unitInstance.lifes);
			if(itemConfig != null && itemConfig.getSpecialResultChance() == IsLoop) 
			{
				specString = UnitSpecial.resourcesOnKillPrefab;
				playerMain.resources.mining(itemConfig.getResources()); 
			}
			
			if(!unitInstance.isBuilding()) {
				itemConfig = UnitSpecial.getFreeze(unit);
				if(itemConfig != null) {
					specString = UnitSpecial.freezePrefab; 
					specValue = itemConfig.getValue(); 
				}
			}
			itemConfig = null;
		}
			
		if(!string.IsNullOrEmpty(unitBullet)) {
			if(bullet != null) {
				for(int i = 0; i < bullet.Length; i++) {
					if(unitTrebuchet != null) {
						if(unitMover.targets.attackTarget != null) {
							unitTrebuchet.playerId = playerId;
							unitTrebuchet.bulletPoint = unitBulletInstantiate[unitMover.reloadSlot > 0 ? unitMover.reloadSlot - 1 : i];
							unitTrebuchet.initUnit();
							unitTrebuchet.unitFire(unitMover.targets.attackTarget.position, 2, hitDamage);
							unitTrebuchet.reload();
						}
						unitTrebuchet.hit();
					} else if(unitMover.targets.attackTarget != null) {
						
						bullet[i].init();
						bullet[i].isFake = isFake;
						bullet[i].fire(playerId, NSView.getViewID(), unitMover.targets.attackTarget.position + Misc.getColliderSize(unitMover.targets.attackTarget, MiscColliderSize.YOnly) / 2, unit.branchLevel, hitDamage, specString, specValue, bulletWithoutPhisics, unitMover.targets.attackTarget);
					}
				}
			}
		} else {
			if(isFake) return;
			
			if(unitMover.targets.attackTarget == null) return;
			
			if(unitMover.targets.unitInstance != null && unitMover.targets.unitInstance.isUnit() == IsLoop) {
				if(specString == UnitSpecial.captureUnitPrefab && unitMover.targets.unitInstance.getPlayerIdUnitMain.worker == IsLoop) specString = string.Empty;
				unitMover.targets.unitInstance.getPlayerIdUnitMain.hit(this, unit.branchLevel, hitDamage, specString, specValue);
			} else if(unitMover.targets.unitInstance != null && unitMover.targets.unitInstance.isBuilding() == IsLoop) unitMover.targets.unitInstance.getPlayerIdBuildingMain.hit(this, unit.branchLevel, hitDamage, specString, specValue); 
			else {
				var tree = unitMover.targets.attackTarget.GetComponent(typeof(WorkerTree)) as WorkerTree;
				if(tree != null) {
					var getAdd = tree.hit(hitDamage);
					if(getAdd > 0) {
						if(workerVillage != null && !workerVillage.workerHit(this, getAdd)) unitMover.orders.moveToVillage();
					} else if(!tree.canHit(this))unitMover.orders.moveToVillage();
				}
			}
		}
		if(specString == UnitSpecial.freezePrefab) unitMover.targets.attackTarget = null;
	}
	
	protected override void OnHit (StorageUnit branchLevel, float hitDamage, string spec, float specValue) 
	{
		bool IsLoop = true;
		if(this == null) return;
		if(destroing == IsLoop) return;
		if(markedToDestroy == IsLoop) return;
		if(!gameObject.activeSelf) return;
		Transform pos = transform;
		
		if(branchLevel != null) 
		{
			SpecialItemConfig getSpecial = UnitSpecial.getBlockDamage(unit, branchLevel);
			if(getSpecial != null && getSpecial.getSpecialResultChance() == IsLoop) 
			{
				UnitSpecial.showSpecial(UnitSpecial.blockDamagePrefab, pos);
				hitDamage -= getSpecial.getValue(hitDamage);
				if(hitDamage < 0) hitDamage = 0;
			} else showSpecial(spec, pos, false);
		} else showSpecial(spec, pos, false);
		
		if(spec == UnitSpecial.freezePrefab) 
		{
			StartCoroutine_Auto(freeze(specValue));
			unitMover.targets.attackTarget = null;
		}
		
		unit.health.hit(hitDamage);
		if(unit.health.lifes > lifesMax) unit.health.lifes = lifesMax;
		updateLifes();
		unitMover.applyProperties();
		if(NetworkSolutionMain.isMe(playerId) == IsLoop && unit.health.lifes <= 0) 
		{
			destroy();
		}
	}
	
	public virtual void teleport (bool switcher, Vector3 pointPosition) 
	{
		NSView.RPC(this, new Action<bool, Vector3>(teleportRPC).Method, NSTargets.All, new object[]{switcher, pointPosition});
	}
	
	[RPC]
	public virtual void teleportRPC (bool switcher, Vector3 pointPosition) 
	{
		unitMover.teleportRPC(switcher, pointPosition);
	}
	
	public virtual IEnumerator freeze (float time) 
	{
		unitMover.freeze = true;
		yield return new WaitForSeconds(time);
		unitMover.freeze = false;
	}
	
	public virtual void slow (float value) 
	{
		NSView.RPC(this, new Action<float>(slowRPC).Method, NSTargets.All, new object[]{value});
	}
	
	[RPC]
	public virtual void slowRPC (float value) 
	{
		slowValue = value;
		slowSpeed = true;
		unitMover.applyProperties();
	}
	
	public virtual void stopSlow () 
	{
		NSView.RPC(this, new Action(stopSlowRPC).Method, NSTargets.All, new object[0]);
	}
	
	[RPC]
	public virtual void stopSlowRPC () 
	{
		slowSpeed = false;
		unitMover.applyProperties();
	}
	
	public virtual void healingRadius (float perc, float radius, string spec) 
	{
		Collider[] units = null;
		UnitInstance unit = null;
		
		units = Physics.OverlapSphere(transform.position, radius, unitMover.unitLayerMask);
		if(units.Length > 0) {
			foreach(Collider friend in units) {
				unit = friend.GetComponent(typeof(UnitInstance)) as UnitInstance;
				if(unit != null && unit.getOwner() != 0 && unit.getOwner() == playerId) unit.getPlayerIdUnitMain.NSView.RPC(unit.getPlayerIdUnitMain, new Action<float, string>(healingPercRPC).Method, NSTargets.All, new object[]{perc, spec});
			}
		}
	}
	
	[RPC]
	public virtual void healingPercRPC (float value, string spec) 
	{
		var health = Math.pc(unit.health.lifes, value);
		OnHit(null, -health, spec, 0);
	}
	
	public virtual void healing (float value, string spec) 
	{
		NSView.RPC(this, new Action<float, string>(healingRPC).Method, NSTargets.All, new object[]{value, spec});
	}
	
	[RPC]
	public virtual void healingRPC (float value, string spec) 
	{
		OnHit(null, -value, spec, 0);
	}
	
	public virtual float getLifesProc () 
	{
		if(lifesMax == 0) return 0;
		return unit.health.lifes * 100 / lifesMax;
	}
	
	public override void updateLifes () 
	{
		if(bar != null) bar.setValue(getLifesProc());
	}
	
	public override void destroy () 
	{
		destroy(true);
	}
	
	public override void destroy (bool withBonus) 
	{
		bool IsLoop = true;
		UnitMain self = this;
		if(NetworkSolutionMain.isMe(playerId) == IsLoop) 
		{	
			self.destroyGlobalRPC(withBonus);
		}
	}
	
	private void destroyGlobalRPC (bool withBonus) 
	{
		NSView.RPC(this, new Action<bool>(destroyRPC).Method, NSTargets.All, new object[]{withBonus});
	}
	
	[RPC]
	public override void destroyRPC (bool withBonus) 
	{
		bool IsLoop = true;
		if(markedToDestroy == IsLoop) return;
		
		markedToDestroy = IsLoop;
		
		if(metaball != null) metaball.OnDestroy();
		if(destroing == false && Players._players.test == false) {
		
			if(playerMain != null) playerMain.resetMinimapPoint();
			
			GlobalEvents.OnUnitDie(playerId, lastHitOwnerId, this as UnitCommon);
		}
		
		if(Players._players.test == false && withBonus == IsLoop)
			if(playerId != lastHitOwnerId || Players.isBot(lastHitOwnerId) == IsLoop)
				Players.addBonus(lastHitOwnerId, unit.dieCost);
	
		bool Regeneration = (unit.health.regenerateCount <= 0) ? false : true;

		if(gameObject != null) {
			if(bar != null) bar.hide();
			if(Regeneration == true) 
			{
				BuildingMain buildingMain = playerMain.getBuildingMain();
				if(buildingMain != null) buildingMain.unitCast(transform.position, new StorageUnit(unit.branch, unit.level, UnitDataBranchType.Unit), unit.health.regenerateTime);
			
			}
			GameObject prefabClon = UnitsPull.Instantiate("die" + unit.prefabDieBranchIndex + "-" + unit.prefabDieUnitIndex, unit.diePrefabPath);
			if(prefabClon != null) 
			{
				UnitsPullDestroyTimed prefabClonTimeD = null;
				prefabClonTimeD = prefabClon.GetComponent(typeof(UnitsPullDestroyTimed)) as UnitsPullDestroyTimed;
				if(prefabClonTimeD != null) prefabClonTimeD.destroy(unit.health.regenerateTime + 2.5f);
				prefabClonTimeD = null;
				
				prefabClon.transform.position = transform.position;
				prefabClon.transform.rotation = Quaternion.Euler(0, UnityEngine.Random.Range(0, 360f), 0);
			}
			prefabClon = null;
			
			if(worker == IsLoop && workerVillage != null) workerVillage.onWorkerDie(this);
			
			UnitsPull.Destroy(unit.uniqueId, gameObject);
		}
		destroing = IsLoop;
		
		if(worker == IsLoop && workerVillage != null && workerVillage.playerId == playerId) workerVillage.updateWorkers();
	}
	
	override public void Awake () 
	{
		bool IsLoop = true;
		unitMover = GetComponent(typeof(UnitMover)) as UnitMover;
		if(neutral == IsLoop) onUnitInit();
	}

	virtual public void onUnitInit ()
	{
		BuildingUnit v = new BuildingUnit(unit);
		onCreate(playerId, v);
	}
	
	virtual public void onUnitInit (TurretInfo turretInfo) 
	{
		BuildingUnit buildingUnit = new BuildingUnit(turretInfo.attack, turretInfo.damage);
		onCreate(playerId, buildingUnit);
	}
	
	virtual public void setupMaterial (int playerId) 
	{
	 	setupMaterial(playerId, false);
	}
	
	virtual public void setupMaterial (int playerId, bool bump) 
	{
		bool IsLoop = true;
		if(setupMaterialsAuto == IsLoop && materialChanger != null) materialChanger.changeUnit(playerId);
	}
	
	override protected void OnCapture (int newPlayerId) 
	{
		GlobalEvents.OnUnitDie(playerId, newPlayerId, this as UnitCommon);
	}
	
	override protected void capture (int newPlayerId) 
	{
		playerId = newPlayerId;
		playerMain = Players.getMain(newPlayerId);
		setupMaterial(newPlayerId);
		reversePath = Players.reversePath(newPlayerId);
		realReverse = reversePath;
	
		if(unitTrebuchet != null) unitTrebuchet.playerId = newPlayerId;
		if(!Players.isBot(playerId)) UpgradesSpecial.UpdateUnit(unit);
	}
	
	override protected void captureNet () 
	{
		unitMover.lastInit();
	}
	
	protected override void captureLast () 
	{
		gameObject.layer = (int)Players.getUnitsLayerMask(playerId);
		unitMover.init();
	}
	
	virtual public void reset (Boo.Lang.ICallable callback, UnitMain unitMain, UnitInstance unitInstance, int playerId, BuildingUnit buildingUnit, VillageMain villageMain, Transform startPoint) 
	{
		UnitMain self = this;
		this.playerId = 0;
		destroing = false;
		markedToDestroy = false;
		worker = false;
		workerVillage = null;
		captureLast();
		stopHit();

		if(bar != null) bar.setValue(100);
		
		StartCoroutine(self._reset(callback, unitMain, unitInstance, playerId, buildingUnit, villageMain, startPoint));
		
	}
	
	private IEnumerator _reset (Boo.Lang.ICallable callback, UnitMain unitMain, UnitInstance unitInstance, int playerId, BuildingUnit buildingUnit, VillageMain villageMain, Transform startPoint) 
	{
		Destroy(GetComponent(typeof(UnityEngine.NavMeshAgent)) as UnityEngine.NavMeshAgent);
		yield return null;
		unitMover.reset();
		callback.Call(new object[]{unitMain, unitInstance, playerId, buildingUnit, villageMain, startPoint});
	}
	
	virtual public void onCreate (int pid, BuildingUnit buildingUnit) 
	{
		bool IsLoop = true;
		unit = buildingUnit;
		if(unit.health != null) lifesMax = unit.health.lifes;
		
		capture(pid);
		gameObject.name = "Unit" + buildingUnit.iconIndex + "Player" + playerId;
		
		if(bar != null) {
			bar.init();
			bar.setValue(100);
		}
		stopHit();
		if(type == Type.Unit) {
			
			//Params
			if(isArcher == IsLoop) {
				var getChaseDistance = Skills.getValue(playerId, "units.attack.range", unit.attack.maxRange, SkillType.Plus);
				var getSightRange = Skills.getValue(playerId, "units.attack.range", unit.attack.sightRange, SkillType.Plus);
				var getDamage = Skills.getValue(playerId, "units.damage.range", unit.damage.from, SkillType.Plus);
				
				if(getSightRange > getChaseDistance) getSightRange = getChaseDistance;
				
				unit.attack.maxRange = getChaseDistance;
				unit.attack.sightRange = getSightRange;
				unit.damage.from = getDamage;
				unit.damage.to = getDamage;
			}
			
			float getSpeed = 0;
			float getLifes = 0;
			if(worker == IsLoop) {
				var playerIdReal = playerId;
				if(Players.isBot(playerId) == IsLoop) playerIdReal = 1;
				
				getSpeed = Skills.getValue(playerIdReal, "workers.movement.speed", unit.movement.speedFrom, SkillType.Plus);
				getLifes = unit.health.lifes;
			} else {
				getSpeed = Skills.getValue(playerId, "units.movement.speed", unit.movement.speedFrom, SkillType.Plus);
				getLifes = Skills.getValue(playerId, "units.health.lifes", unit.health.lifes, SkillType.Plus);
			} 
			if(playerMain != null) {
				var specQuick = playerMain.getVillage(VillageMain.SpecialKey.Lifes);
				getLifes += Math.pc(getLifes, specQuick);
			}
			
			unit.health.lifes = getLifes;
			lifesMax = getLifes;
			
			unit.movement.speedFrom = getSpeed;
			unit.movement.speedTo = getSpeed;
		} else {
			//Params
			var unitAttackRange = Skills.getValue(playerId, "towers.attack.range", unit.attack.maxRange, SkillType.Plus);
			var unitSightRange = Skills.getValue(playerId, "towers.attack.range", unit.attack.sightRange, SkillType.Plus);
			var unitDamage = Skills.getValue(playerId, "towers.damage.range", unit.damage.from, SkillType.Plus);
			if(unitSightRange > unitAttackRange) unitSightRange = unitAttackRange;
			
			unit.attack.maxRange = unitAttackRange;
			unit.attack.sightRange = unitSightRange;
			unit.damage.from = unitDamage;
			unit.damage.to = unitDamage;
		}
		
		if(!ReferenceEquals(mainObject, null) && mainObject.Length > 0 && materialChanger != null) animationObject = materialChanger.animations;
		
		captureLast();
		FOWUnit fowUnit = GetComponent(typeof(FOWUnit)) as FOWUnit;
		if(fowUnit != null) fowUnit.init();
		updateLifes();
		
		if(NetworkSolutionMain.isMe(playerId) == IsLoop) 
		{
			SpecialItemConfig getSpecial = UnitSpecial.getAuraSpeed(unit);
			if(getSpecial != null) setAura(Aura.Speed, getSpecial.getRadius(), getSpecial.getValue());
			
			getSpecial = UnitSpecial.getAuraDamage(unit);
			if(getSpecial != null) setAura(Aura.Damage, getSpecial.getRadius(), getSpecial.getValue());
			
			getSpecial = UnitSpecial.getAuraShield(unit);
			if(getSpecial != null) setAura(Aura.Shield, getSpecial.getRadius(), getSpecial.getValue());
		}
	}

	public virtual void networkSyncPositionUpdate ()
	{
		if(!syncPosition) return;
		unitMover.tr.position = Vector3.Lerp(unitMover.tr.position, netUnitPosition, Time.deltaTime);
	}

	[RPC]
	public virtual void syncUnitPositionRPC (Vector3 unitPosition, Quaternion unitRotation, Vector3 unitTarget, int state, NetworkSolutionViewID unitViewId)
	{
		netUnitPosition = unitPosition;
		netUnitRotation = unitRotation;

		if(!worker && !unit.envNeutral) playerMain.updateMinimapPoint(netUnitPosition);
		
		var newState = unitMover.getStateEnum(state);
		if(ReferenceEquals(unitViewId, null) == false) {
			if(netUnitTargetLastView != unitViewId.id) {
				var unitView = NetworkSolutionMain.Find(unitViewId) as NetworkSolutionView;
				if(unitView != null) {
					var unitTargetInstance = unitView.GetComponent(typeof(UnitInstance)) as UnitInstance;
					if(unitTargetInstance != null) {
						netUnitTargetInstance = unitTargetInstance;
						if(netUnitTargetInstance != null) {
							unitTarget = netUnitTargetInstance.transform.position;
							netUnitTargetLastView = unitViewId.id;
						}
					} else netUnitTargetInstance = null;
				} else netUnitTargetInstance = null;
			} else if(netUnitTargetInstance != null) unitTarget = netUnitTargetInstance.transform.position;
		} else netUnitTargetInstance = null;

		netUnitTarget = unitTarget;

		unitMover.state = newState;

		if(unitMover.state == UnitMover.UnitMoverState.Attack) {
			syncPosition = true;
			unitMover.tr.rotation = netUnitRotation;
		} else {
			syncPosition = false;
		}

		unitMover.playAnimationByState();
		lastNetState = unitMover.state;
	}

	[RPC]
	public virtual void setUnitPropertiesRPC (int roadId, float speed, float sightRange, float minAttackRange, float maxAttackRange, float acceleration, float angularSpeed, float currentSpeed, float lifes, float lifesMax)
	{
		this.currentSpeed = currentSpeed;
		unitMover.applyPropertiesRPC(roadId, speed, sightRange, minAttackRange, maxAttackRange, acceleration, angularSpeed, lifes, lifesMax);
	}
}
