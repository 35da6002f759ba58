/*
 * Drives one pooled unit or tower in a networked game. onCreate turns the base BuildingUnit stats
 * into per-player values using skills and village bonuses. hit fires bullets, hands off to a
 * trebuchet or deals melee or tree damage, and OnHit takes damage or healing. destroyRPC tears the
 * unit down and returns it to the pool. Actions that other peers must see go through NSView.RPC to
 * all targets; the peer where NetworkSolutionMain.isMe is true rolls specials and decides death,
 * and other peers only mirror visuals. Most methods read unit, lifesMax, playerId and unitMover,
 * so onCreate must run before combat or movement queries, and reset re-enters through a coroutine
 * callback.
 */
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
	
	/// <summary>
	/// Keyed by the aura type name; each value is the aura GameObject created by setAuraRPC, so
	/// each type has at most one aura object per unit.
	/// </summary>
	public Hashtable auras = new Hashtable();
	/// <summary>
	/// getSpeed adds this to the speed only when it is positive.
	/// </summary>
	public float auraSpeed = 0;
	public float auraDamage = 0;
	
	public bool setupMaterialsAuto = true;
	public bool neutral = false;
	public UnitMetaball metaball;
	
	public UnitBar bar;
	public Transform fire;
	public enum Type {Unit, Tower}
	/// <summary>
	/// Hides the base type field. Tower sends onCreate down the tower skill keys and makes hit
	/// raise the gate fire event.
	/// </summary>
	public new Type type;
	
	public bool canAttack = true;
	/// <summary>
	/// Passed to each bullet's fire call in hit.
	/// </summary>
	public bool bulletWithoutPhisics = false;
	public Trebuchet unitTrebuchet;
	
	public bool unitParticleFire = false;
	public TurretFireGate unitParticleObject;
	
	/// <summary>
	/// An empty name makes hit take the melee path. A non-empty name, together with isArcher, lets
	/// initBullet spawn pooled bullets from "Prefabs/Bullets/".
	/// </summary>
	public string unitBullet = "";
	public bool isArcher = false;
	/// <summary>
	/// Spawn points for bullets and particle emitters. When unitMover.reloadSlot is above 0, only
	/// the point at index reloadSlot - 1 is used.
	/// </summary>
	public Transform[] unitBulletInstantiate;
	
	public Transform[] mainObject;
	public string animationOnDie = "";
	public string animationOnRespawn = "";
	public Animation[] animationObject;
	/// <summary>
	/// Name of the group last started by playAnimation(string[], ...); asking for the same group
	/// again does nothing until resetAnimationGroup clears it.
	/// </summary>
	string animationGroup;
	float animationGroupLength;
	
	/// <summary>
	/// When false, hit throttles itself to one shot every fireSpeed seconds through shootTime,
	/// instead of relying on animation timing.
	/// </summary>
	public bool fireAccordingAnimation = true; 
	public float fireSpeed = 3;
	
	public int playerId = 0;
	/// <summary>
	/// Current path direction. realReverse keeps the value it had before the last reverseReverse,
	/// so resetReverse can undo one flip.
	/// </summary>
	private bool reversePath = false;
	private bool realReverse = false;
	
	public int hitsCount = 0;
	/// <summary>
	/// Index of the effect most recently added. Each applyMagicRPC adds one entry and increments
	/// this, so the two stay in step.
	/// </summary>
	private int magicEffectIndex = 0;
	List<MagicEffect> magicEffect = new List<MagicEffect>();
	
	[HideInInspector] public PlayerMain playerMain;
	[HideInInspector] public BuildingUnit unit;
	[HideInInspector] public UnitMover unitMover;
	/// <summary>
	/// Upper bound for health. A value of 0 makes getLifesProc return 0 rather than divide.
	/// </summary>
	[HideInInspector] public float lifesMax = 0;
	[HideInInspector] public float currentSpeed;
	
	/// <summary>
	/// markedToDestroy makes destroyRPC run once. destroing is set at its end and then blocks
	/// playAnimation and OnHit.
	/// </summary>
	[HideInInspector] public bool markedToDestroy = false;
	[HideInInspector] public bool destroing = false;
	
	[HideInInspector] public MaterialChanger materialChanger;
	
	/// <summary>
	/// Filled by initBullet; its length sets how many shots one hit fires.
	/// </summary>
	private Bullet[] bullet;
	
	float shootTime = 0;
	
	/// <summary>
	/// While slowSpeed is true, getSpeed replaces the computed speed with slowValue, before the
	/// village bonus is applied.
	/// </summary>
	private float slowValue = 0;
	private bool slowSpeed = false;
	
	public enum Aura {Speed, Damage, Shield}
	
	/// <summary>
	/// Id of the last network view resolved as this unit's target, so syncUnitPositionRPC can skip
	/// the lookup when the id repeats.
	/// </summary>
	public int netUnitTargetLastView = 0;
	public UnitInstance netUnitTargetInstance;
	
	public Vector3 netUnitTarget = Vector3.zero;
	public Vector3 netUnitPosition = Vector3.zero;
	public Quaternion netUnitRotation = Quaternion.identity;
	public UnitMover.UnitMoverState lastNetState = UnitMover.UnitMoverState.WaitForGroup;
	/// <summary>
	/// Enabled only while the synced state is Attack; it makes Update lerp the position toward
	/// netUnitPosition.
	/// </summary>
	private bool syncPosition = false;
	
	/// <summary>
	/// Paired with OnDisable so a pooled, disabled unit stops reapplying mover properties when a
	/// village is added.
	/// </summary>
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
		// Refreshes the health bar after showing, since hide also hid the bar.
		updateLifes();
	}
	
	void OnVillageAdd () 
	{
		if(unitMover != null) unitMover.applyProperties();
	}

	/// <summary>
	/// Calls setAuraRPC directly, not through NSView. The enum name is both the dictionary key and
	/// the prefab suffix, e.g. Aura.Speed loads "Prefabs/Units/Auras/AuraSpeed".
	/// </summary>
	public virtual void setAura (Aura type, float radius, float perc)  
	{
		setAuraRPC(type.ToString(), radius, perc);
	}
	
	/// <summary>
	/// Creates the aura the first time a type is set and only reconfigures it on later calls. Both
	/// branches re-run init with the new radius and value, and both read unitMover.unitLayerMask,
	/// so Awake must already have found the mover.
	/// </summary>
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
	
	/// <summary>
	/// Broadcasts to all peers so every copy records the effect and spawns its visual.
	/// </summary>
	public virtual void applyMagic (string effectUID, bool isEnemyTerritory) 
	{
		NSView.RPC(this, new Action<string, bool>(applyMagicRPC).Method, NSTargets.All, new object[]{effectUID, isEnemyTerritory});
	}
	
	/// <summary>
	/// Every peer adds the effect and parents the FX prefab to the unit. Only the local player's or
	/// a bot's copy calls start; the others still run update on it each frame.
	/// </summary>
	public virtual void applyMagicRPC (string effectUID, bool isEnemyTerritory) 
	{
		magicEffect.Add(new MagicEffect(GlobalUnitList.getMagic(effectUID), isEnemyTerritory));
		GameObject magicFX = (GameObject)Instantiate(Resources.Load(GlobalUnitList.getMagic(effectUID).prefabPath) as GameObject, transform.position, transform.rotation);
		magicFX.transform.parent = transform;
		magicFX = null;
		if(playerId == App.playerId || Players.isBot(playerId)) magicEffect[magicEffectIndex].start(this);
		magicEffectIndex++;
	}
	
	/// <summary>
	/// Ticks every magic effect, then applies any network position smoothing.
	/// </summary>
	public override void Update ()
	{
		if(magicEffect != null && magicEffect.Count > 0) 
		{
			foreach(MagicEffect effect in magicEffect) 
			{
				effect.update();
			}
		}
	
		networkSyncPositionUpdate();
	}
	
	void animationSpeed (string animationName, float speedDefault) 
	{
		animationSpeed(animationName, speedDefault, animationName);
	}
	
	/// <summary>
	/// Playback speed is the unit's speed divided by the clip's reference speed. The attack group
	/// uses unit.attack.speed instead, and 0 counts as 1. Example: currentSpeed 6 with speedDefault
	/// 3 plays at 2x.
	/// </summary>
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
		return this.animationGroup == animationGroup;
	}
	
	/// <summary>
	/// Also stores Time.time plus the clip length of the first animation component.
	/// </summary>
	void animationGroupSet (string animationGroup) 
	{
		this.animationGroup = animationGroup;
		if(animationObject[0]) animationGroupLength = Time.time + animationObject[0].clip.length;
	}
	
	/// <summary>
	/// Starts a random clip from the list on every animation component unless that group is already
	/// current; returns true only when it started one. For non-workers the attack group keeps
	/// animating when off screen, and other groups cull by renderer. The else binds to the inner
	/// if, so workers keep their culling settings.
	/// </summary>
	public virtual bool playAnimation (string[] animationName, string animationGroup, float speedDefault) 
	{
		if(destroing) return false;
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
						animationObject[i].animateOnlyIfVisible = true;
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
	
	/// <summary>
	/// Plays the clip once on all components and returns the clip length of the first component, so
	/// callers can wait for it. Unlike the group version it does not null-check entries or change
	/// animationGroup.
	/// </summary>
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
	
	/// <summary>
	/// Same as the one-shot version but looping; the returned length is for one cycle.
	/// </summary>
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
	
	/// <summary>
	/// Saves the current direction, then flips it; resetReverse restores the saved one.
	/// </summary>
	public virtual void reverseReverse () 
	{
		realReverse = reversePath;
		reversePath = !reversePath;
	}
	
	public virtual bool getReverse ()
	{
		return reversePath;
	}
	
	/// <summary>
	/// Workers use their raw sight range. Other units get the skill bonus, and archers are capped
	/// at their attack range. Example: sight 12 boosted to 14 with attack range 13 gives 13.
	/// </summary>
	public virtual float getSightRange ()
	{
		if(worker) return unit.attack.sightRange; else {
			float range = Skills.getValue(playerId, "units.attack.range", unit.attack.sightRange, SkillType.Plus);
			if(isArcher) {
				float maxAttackRange = getAttackRange();
				if(range > maxAttackRange) range = maxAttackRange;
			}
			return range;
		}
	}
	
	/// <summary>
	/// Only non-worker archers get the "units.attack.range" skill bonus; everyone else uses
	/// maxRange as stored.
	/// </summary>
	public virtual float getAttackRange ()
	{
		return (worker) ? unit.attack.maxRange : 
		((isArcher == false) ? unit.attack.maxRange : Skills.getValue(playerId, "units.attack.range", unit.attack.maxRange, SkillType.Plus));
	}
	
	public virtual float getMinAttackRange ()
	{
		return unit.attack.minRange;
	}
	
	/// <summary>
	/// Rolls a damage value in the unit's range, adds Math.pc of it with the owner's village damage
	/// bonus, then applies the worker or unit damage skill. Bots look up worker skills under player
	/// id 1.
	/// </summary>
	public virtual float getDamage ()
	{
		var damage = UnityEngine.Random.Range(unit.damage.from, unit.damage.to);
		
		float villageBonus = playerMain.getVillage(VillageMain.SpecialKey.Damage);
		damage += Math.pc(damage, villageBonus); 

		if(worker) 
		{
			var playerIdReal = playerId;
			if(Players.isBot(playerId)) playerIdReal = 1;
			damage = Skills.getValue(playerIdReal, "workers.attack.damage", damage, SkillType.Plus);
		} 
		else
		{
		 	damage = Skills.getValue(playerId, "units.damage.range", damage, SkillType.Plus);
		}
		return damage;
	}
	
	public virtual float getAngularSpeed ()
	{
		return (unit.movement != null) ? unit.movement.angularSpeed : 0;
	}
	
	public virtual float getAcceleration ()
	{
		return (unit.movement != null) ? unit.movement.acceleration : 0;
	}
	
	/// <summary>
	/// Rolls a speed and splits it into a share proportional to the health percentage and the
	/// remainder; only the remainder is reduced by the slow-speed skill. Example: speed 10 at 50%
	/// health gives 5 + (5 - slowDown). Workers use slowDown 0, so they stay at 10. The result is
	/// floored at 3, raised by aura, overridden by slow, then given the village bonus. It is stored
	/// in currentSpeed, which animationSpeed reads.
	/// </summary>
	public virtual float getSpeed ()
	{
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
		if(slowSpeed) currentSpeed = slowValue;
		if(playerMain != null) 
		{	
			var villageBonus = playerMain.getVillage(VillageMain.SpecialKey.Speed);
			currentSpeed += Math.pc(currentSpeed, villageBonus);
		}
		return currentSpeed;
	}
	
	public virtual int getOwner ()
	{
		return playerId;
	}
	
	/// <summary>
	/// First counts the usable slots: all spawn points, or only reloadSlot - 1 when reloadSlot is
	/// set. Example: 3 points with reloadSlot 2 gives one bullet at index 1. With a trebuchet the
	/// array is sized but left empty, because hit only uses its length.
	/// </summary>
	private void initBullet () 
	{
		if(isArcher && !string.IsNullOrEmpty(unitBullet)) 
		{
			var a = 0;
			var onlyReloadSlot = false;
			if(unitMover.reloadSlot > 0) onlyReloadSlot = true;
			
			var k = 0;
			for(a = 0; a < unitBulletInstantiate.Length; ++a) {
				if(onlyReloadSlot && a != unitMover.reloadSlot - 1) continue;
				k++;
			}
			
			bullet = new Bullet[k];
			if(unitTrebuchet != null) return;
			
			GameObject bulletObj = null;
			k = 0;
			for(a = 0; a < unitBulletInstantiate.Length; ++a) {
				if(onlyReloadSlot && a != unitMover.reloadSlot - 1) continue;
				
				bulletObj = UnitsPull.Instantiate("bullet" + unitBullet, "Prefabs/Bullets/" + unitBullet);
				bulletObj.transform.position = unitBulletInstantiate[a].position;
				bulletObj.transform.rotation = unitBulletInstantiate[a].rotation;
				bulletObj.transform.parent = unitBulletInstantiate[a];
				bulletObj.transform.localPosition = Vector3.zero;
				bullet[k] = bulletObj.GetComponent(typeof(Bullet)) as Bullet;
				bullet[k].Reset(unitBullet);
				// Bullets on copies owned by another peer are marked fake.
				if(!NetworkSolutionMain.isMe(playerId)) bullet[k].isFake = true;
				k++;
			}
		}
	}

	public override void reload ()
	{
		// The All and AllWithoutTrebuchet god modes skip bullet setup, matching the early return
		// in hit.
		if(App.godMode == App.GodMode.All || App.godMode == App.GodMode.AllWithoutTrebuchet) return;
		initBullet();
	}
	
	/// <summary>
	/// Stops the particle emitters and closes the gate object, but only for particle-firing units.
	/// </summary>
	public virtual void stopHit () 
	{
		if(unitParticleFire) {
			for(int i = 0, k = unitBulletInstantiate.Length; i < k; i++) unitBulletInstantiate[i].particleSystem.Stop();
			if(unitParticleObject != null) StartCoroutine_Auto(unitParticleObject.close());
		}
	}
	
	/// <summary>
	/// Non-owner copies still fire bullets, marked fake, but skip special rolls and melee damage.
	/// When fireAccordingAnimation is false, a tower raises the gate event on every call even when
	/// the shot is throttled, and bullets are recreated for each shot.
	/// </summary>
	public override void hit ()
	{
		if(App.godMode == App.GodMode.All || App.godMode == App.GodMode.AllWithoutTrebuchet) return;
		
		bool isFake = false;
		if(!NetworkSolutionMain.isMe(playerId)) isFake = true;
		
		if(!fireAccordingAnimation) {
			if(type == Type.Tower) GlobalEvents.OnGateFire(playerId, ((TurretBuilding)transform.parent.GetComponent(typeof(TurretBuilding))).turretInfo);
			
			if(Time.time < shootTime) return;
			shootTime = Time.time + fireSpeed;

			if(unitParticleFire) 
			{
				if(unitParticleObject != null) StartCoroutine_Auto(unitParticleObject.open());
				for(int i = 0, k = unitBulletInstantiate.Length; i < k; i++) {
					unitBulletInstantiate[i].LookAt(unitMover.targets.attackTarget);
					// The particle start speed is set to the attack range.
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
		
		// Only the owner rolls specials. Each one that fires can overwrite specString, so the last
		// in this order wins: crit, capture or uncapture, rage, resources on kill, freeze.
		// Healing, friend healing and unit casting never set specString.
		if(!isFake) 
		{
			var unitInstance = unitMover.targets.unitInstance;
			if(unitInstance == null) return;
			
			var branchLevel = new StorageUnit(unitInstance.getBranch(), unitInstance.getLevel(), unitInstance.getType());
			var itemConfig = null as SpecialItemConfig;
			
			
			itemConfig = UnitSpecial.getHitDamage(unit, branchLevel);
			// A crit adds the config value to the rolled damage and marks the hit with the crit
			// prefab.
			if(itemConfig != null && itemConfig.getSpecialResultChance()) { specString = UnitSpecial.critPrefab; hitDamage += itemConfig.getValue(hitDamage); }
		
			itemConfig = UnitSpecial.getHealing(unit, hitDamage, unitInstance.lifes);
			if(itemConfig != null && itemConfig.getSpecialResultChance()) healing(itemConfig.getValue(unit.health.lifes), UnitSpecial.healingPrefab);
			
			itemConfig = UnitSpecial.getHealingFriends(unit);
			if(itemConfig != null) healingRadius(itemConfig.getValue(), itemConfig.getRadius(), UnitSpecial.healingRadiusPrefab);
			
			itemConfig = UnitSpecial.getCastUnit(unit);
			// In test mode the cast goes to TestUnitRun; otherwise it goes through the owner's
			// BuildingMain.
			if(itemConfig != null) if(Players._players.test) TestUnitRun.instance.unitCast(transform, itemConfig.getUnit(), playerId); else playerMain.getBuildingMain().unitCast(transform, itemConfig.getUnit());
			
			if(!unitInstance.isBuilding()) {
				itemConfig = UnitSpecial.getCaptureUnit(unit);
				if(itemConfig != null) {
					specString = UnitSpecial.captureUnitPrefab;
				
					// If the target's own unit has an uncapture special, the capture marker is
					// replaced with the uncapture marker.
					itemConfig = UnitSpecial.getUncaptureUnit(unitInstance.getBuildingUnit());
					if(itemConfig != null) specString = UnitSpecial.uncaptureUnitPrefab;
				}
			}
			
			itemConfig = UnitSpecial.getRageDamage(unit, lifesMax);
			if(itemConfig != null && itemConfig.getSpecialResultChance()) { specString = UnitSpecial.rageDamagePrefab; hitDamage += itemConfig.getValue(hitDamage); }
			
			itemConfig = UnitSpecial.getResourcesOnKill(unit, hitDamage, unitInstance.lifes);
			if(itemConfig != null && itemConfig.getSpecialResultChance()) 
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
					// A trebuchet gets a spawn point (reloadSlot - 1 when set, else the loop
					// index) and a fire call for each bullet slot while a target exists. Its hit
					// runs even without a target.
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
						// Aims at the target position raised by half the collider's Y size, so the
						// shot lands mid-body.
						bullet[i].fire(playerId, NSView.getViewID(), unitMover.targets.attackTarget.position + Misc.getColliderSize(unitMover.targets.attackTarget, MiscColliderSize.YOnly) / 2, unit.branchLevel, hitDamage, specString, specValue, bulletWithoutPhisics, unitMover.targets.attackTarget);
					}
				}
			}
		} else {
			if(isFake) return;
			
			if(unitMover.targets.attackTarget == null) return;
			
			if(unitMover.targets.unitInstance != null && unitMover.targets.unitInstance.isUnit()) {
				// A capture special has no effect on worker targets, so the marker is dropped for
				// them.
				if(specString == UnitSpecial.captureUnitPrefab && unitMover.targets.unitInstance.getPlayerIdUnitMain.worker) specString = string.Empty;
				unitMover.targets.unitInstance.getPlayerIdUnitMain.hit(this, unit.branchLevel, hitDamage, specString, specValue);
			} else if(unitMover.targets.unitInstance != null && unitMover.targets.unitInstance.isBuilding()) unitMover.targets.unitInstance.getPlayerIdBuildingMain.hit(this, unit.branchLevel, hitDamage, specString, specValue); 
			else {
				// A target that is neither unit nor building is treated as a tree. Wood gained
				// goes to the worker's village, and the worker heads back when the village refuses
				// it (workerHit false). It also heads back when no wood came out and the tree can
				// no longer be hit.
				var tree = unitMover.targets.attackTarget.GetComponent(typeof(WorkerTree)) as WorkerTree;
				if(tree != null) {
					var woodGained = tree.hit(hitDamage);
					if(woodGained > 0) {
						if(workerVillage != null && !workerVillage.workerHit(this, woodGained)) unitMover.orders.moveToVillage();
					} else if(!tree.canHit(this))unitMover.orders.moveToVillage();
				}
			}
		}
		// A freezing hit also drops the attacker's current target.
		if(specString == UnitSpecial.freezePrefab) unitMover.targets.attackTarget = null;
	}
	
	/// <summary>
	/// Negative damage heals. Block damage applies only when branchLevel is non-null, so healing,
	/// which passes null, is never blocked. The this == null check catches a destroyed Unity
	/// object.
	/// </summary>
	protected override void OnHit (StorageUnit branchLevel, float hitDamage, string spec, float specValue) 
	{
		if(this == null) return;
		if(destroing) return;
		if(markedToDestroy) return;
		if(!gameObject.activeSelf) return;
		Transform tr = transform;
		
		if(branchLevel != null) 
		{
			SpecialItemConfig special = UnitSpecial.getBlockDamage(unit, branchLevel);
			if(special != null && special.getSpecialResultChance()) 
			{
				UnitSpecial.showSpecial(UnitSpecial.blockDamagePrefab, tr);
				hitDamage -= special.getValue(hitDamage);
				// A block reduces the damage by the config value but never below 0.
				if(hitDamage < 0) hitDamage = 0;
			} else showSpecial(spec, tr, false);
		} else showSpecial(spec, tr, false);
		
		if(spec == UnitSpecial.freezePrefab) 
		{
			StartCoroutine_Auto(freeze(specValue));
			unitMover.targets.attackTarget = null;
		}
		
		unit.health.hit(hitDamage);
		// Caps healing at lifesMax after the damage is applied.
		if(unit.health.lifes > lifesMax) unit.health.lifes = lifesMax;
		updateLifes();
		unitMover.applyProperties();
		// Only the owner triggers death. Other peers keep a unit at 0 lifes until destroyRPC
		// arrives.
		if(NetworkSolutionMain.isMe(playerId) && unit.health.lifes <= 0) 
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
	
	/// <summary>
	/// Sets the mover's freeze flag and clears it after the given number of seconds.
	/// </summary>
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
	
	/// <summary>
	/// Every peer stores the override and reapplies mover properties, so getSpeed picks up
	/// slowValue.
	/// </summary>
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
	
	/// <summary>
	/// Finds colliders on the unit layer within the radius and sends a healing RPC to each one
	/// whose owner matches this unit's non-zero playerId.
	/// </summary>
	public virtual void healingRadius (float perc, float radius, string spec) 
	{
		Collider[] colliders = null;
		UnitInstance unitInstance = null;
		
		colliders = Physics.OverlapSphere(transform.position, radius, unitMover.unitLayerMask);
		if(colliders.Length > 0) {
			foreach(Collider friend in colliders) {
				unitInstance = friend.GetComponent(typeof(UnitInstance)) as UnitInstance;
				if(unitInstance != null && unitInstance.getOwner() != 0 && unitInstance.getOwner() == playerId) unitInstance.getPlayerIdUnitMain.NSView.RPC(unitInstance.getPlayerIdUnitMain, new Action<float, string>(healingPercRPC).Method, NSTargets.All, new object[]{perc, spec});
			}
		}
	}
	
	/// <summary>
	/// Computes the amount as Math.pc of current lifes and value, then passes it negated into OnHit
	/// with no branch, so it heals and cannot be blocked.
	/// </summary>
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
	
	/// <summary>
	/// Health as a percentage of lifesMax, e.g. 30 of 120 gives 25.
	/// </summary>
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
	
	/// <summary>
	/// Only the owning peer starts destruction; the others follow the broadcast destroyRPC.
	/// </summary>
	public override void destroy (bool withBonus) 
	{
		if(NetworkSolutionMain.isMe(playerId)) 
		{	
			destroyGlobalRPC(withBonus);
		}
	}
	
	private void destroyGlobalRPC (bool withBonus) 
	{
		NSView.RPC(this, new Action<bool>(destroyRPC).Method, NSTargets.All, new object[]{withBonus});
	}
	
	/// <summary>
	/// markedToDestroy makes repeated calls return at once. The die event and minimap reset run
	/// only if destruction had not already finished and not in test mode. The kill bonus goes to
	/// the last hitter when it is another player or a bot.
	/// </summary>
	[RPC]
	public override void destroyRPC (bool withBonus) 
	{
		if(markedToDestroy) return;
		
		markedToDestroy = true;
		
		if(metaball != null) metaball.OnDestroy();
		if(destroing == false && Players._players.test == false) {
		
			if(playerMain != null) playerMain.resetMinimapPoint();
			
			GlobalEvents.OnUnitDie(playerId, lastHitOwnerId, this as UnitCommon);
		}
		
		if(Players._players.test == false && withBonus)
			if(playerId != lastHitOwnerId || Players.isBot(lastHitOwnerId))
				Players.addBonus(lastHitOwnerId, unit.dieCost);
	
		bool regenerates = unit.health.regenerateCount > 0;

		if(gameObject != null) {
			if(bar != null) bar.hide();
			// A regenerating unit asks the owner's BuildingMain to cast a fresh copy at this
			// position after regenerateTime.
			if(regenerates == true) 
			{
				BuildingMain buildingMain = playerMain.getBuildingMain();
				if(buildingMain != null) buildingMain.unitCast(transform.position, new StorageUnit(unit.branch, unit.level, UnitDataBranchType.Unit), unit.health.regenerateTime);
			
			}
			GameObject dieObject = UnitsPull.Instantiate("die" + unit.prefabDieBranchIndex + "-" + unit.prefabDieUnitIndex, unit.diePrefabPath);
			if(dieObject != null) 
			{
				UnitsPullDestroyTimed dieObjectTimer = null;
				dieObjectTimer = dieObject.GetComponent(typeof(UnitsPullDestroyTimed)) as UnitsPullDestroyTimed;
				// The death effect outlives the regeneration delay by 2.5 seconds and gets a
				// random yaw.
				if(dieObjectTimer != null) dieObjectTimer.destroy(unit.health.regenerateTime + 2.5f);
				dieObjectTimer = null;
				
				dieObject.transform.position = transform.position;
				dieObject.transform.rotation = Quaternion.Euler(0, UnityEngine.Random.Range(0, 360f), 0);
			}
			dieObject = null;
			
			if(worker && workerVillage != null) workerVillage.onWorkerDie(this);
			
			// Returns the object to the pool under its unit id instead of destroying it.
			UnitsPull.Destroy(unit.uniqueId, gameObject);
		}
		destroing = true;
		
		// The village refreshes its workers only when it belongs to the same player as this
		// worker.
		if(worker && workerVillage != null && workerVillage.playerId == playerId) workerVillage.updateWorkers();
	}
	
	override public void Awake () 
	{
		unitMover = GetComponent(typeof(UnitMover)) as UnitMover;
		// Neutral units have no spawner to call onCreate, so they initialise themselves from the
		// serialized unit.
		if(neutral) onUnitInit();
	}

	virtual public void onUnitInit ()
	{
		BuildingUnit buildingUnit = new BuildingUnit(unit);
		onCreate(playerId, buildingUnit);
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
		if(setupMaterialsAuto && materialChanger != null) materialChanger.changeUnit(playerId);
	}
	
	/// <summary>
	/// Capturing is reported as a death, with the new owner as the killer.
	/// </summary>
	override protected void OnCapture (int newPlayerId) 
	{
		GlobalEvents.OnUnitDie(playerId, newPlayerId, this as UnitCommon);
	}
	
	/// <summary>
	/// Switches ownership: player, materials, path direction and trebuchet owner. Special upgrades
	/// are reapplied only for non-bot owners.
	/// </summary>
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
	
	/// <summary>
	/// Moves the object to its owner's unit layer before the mover initialises.
	/// </summary>
	protected override void captureLast () 
	{
		gameObject.layer = (int)Players.getUnitsLayerMask(playerId);
		unitMover.init();
	}
	
	/// <summary>
	/// Clears ownership and worker state and moves the unit to player 0's layer. It then defers the
	/// rest to _reset, so the caller's callback runs a frame later.
	/// </summary>
	virtual public void reset (Boo.Lang.ICallable callback, UnitMain unitMain, UnitInstance unitInstance, int playerId, BuildingUnit buildingUnit, VillageMain villageMain, Transform startPoint) 
	{
		this.playerId = 0;
		destroing = false;
		markedToDestroy = false;
		worker = false;
		workerVillage = null;
		captureLast();
		stopHit();

		if(bar != null) bar.setValue(100);
		
		StartCoroutine(_reset(callback, unitMain, unitInstance, playerId, buildingUnit, villageMain, startPoint));
		
	}
	
	/// <summary>
	/// Destroy removes the NavMeshAgent only at the end of the frame, so the mover is reset after
	/// yielding one frame. Then the callback receives the spawn arguments.
	/// </summary>
	private IEnumerator _reset (Boo.Lang.ICallable callback, UnitMain unitMain, UnitInstance unitInstance, int playerId, BuildingUnit buildingUnit, VillageMain villageMain, Transform startPoint) 
	{
		Destroy(GetComponent(typeof(UnityEngine.NavMeshAgent)) as UnityEngine.NavMeshAgent);
		yield return null;
		unitMover.reset();
		callback.Call(new object[]{unitMain, unitInstance, playerId, buildingUnit, villageMain, startPoint});
	}
	
	/// <summary>
	/// capture runs before the stat calculations so playerId and playerMain are set for skill and
	/// village lookups. From here on the stored unit holds the boosted values, so later reads use
	/// them.
	/// </summary>
	virtual public void onCreate (int pid, BuildingUnit buildingUnit) 
	{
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
			if(isArcher) {
				var chaseDistance = Skills.getValue(playerId, "units.attack.range", unit.attack.maxRange, SkillType.Plus);
				var sightRange = Skills.getValue(playerId, "units.attack.range", unit.attack.sightRange, SkillType.Plus);
				var damage = Skills.getValue(playerId, "units.damage.range", unit.damage.from, SkillType.Plus);
				
				if(sightRange > chaseDistance) sightRange = chaseDistance;
				
				unit.attack.maxRange = chaseDistance;
				unit.attack.sightRange = sightRange;
				unit.damage.from = damage;
				unit.damage.to = damage;
			}
			
			float speed = 0;
			float lifes = 0;
			// Workers get speed from worker skills, with bots mapped to player 1, and keep base
			// lifes. Other units get skill-boosted speed and lifes. Both then collapse the speed
			// range to one value.
			if(worker) {
				var playerIdReal = playerId;
				if(Players.isBot(playerId)) playerIdReal = 1;
				
				speed = Skills.getValue(playerIdReal, "workers.movement.speed", unit.movement.speedFrom, SkillType.Plus);
				lifes = unit.health.lifes;
			} else {
				speed = Skills.getValue(playerId, "units.movement.speed", unit.movement.speedFrom, SkillType.Plus);
				lifes = Skills.getValue(playerId, "units.health.lifes", unit.health.lifes, SkillType.Plus);
			} 
			if(playerMain != null) {
				var villageBonus = playerMain.getVillage(VillageMain.SpecialKey.Lifes);
				// The village lifes bonus is added before lifes becomes lifesMax, so a new unit
				// starts at full health.
				lifes += Math.pc(lifes, villageBonus);
			}
			
			unit.health.lifes = lifes;
			lifesMax = lifes;
			
			unit.movement.speedFrom = speed;
			unit.movement.speedTo = speed;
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
		
		// Animation components come from the material changer only when the unit has main objects.
		if(!ReferenceEquals(mainObject, null) && mainObject.Length > 0 && materialChanger != null) animationObject = materialChanger.animations;
		
		captureLast();
		FOWUnit fowUnit = GetComponent(typeof(FOWUnit)) as FOWUnit;
		if(fowUnit != null) fowUnit.init();
		updateLifes();
		
		// Only the owner creates auras.
		if(NetworkSolutionMain.isMe(playerId)) 
		{
			SpecialItemConfig special = UnitSpecial.getAuraSpeed(unit);
			if(special != null) setAura(Aura.Speed, special.getRadius(), special.getValue());
			
			special = UnitSpecial.getAuraDamage(unit);
			if(special != null) setAura(Aura.Damage, special.getRadius(), special.getValue());
			
			special = UnitSpecial.getAuraShield(unit);
			if(special != null) setAura(Aura.Shield, special.getRadius(), special.getValue());
		}
	}

	/// <summary>
	/// While syncPosition is set, each frame moves a deltaTime-sized fraction of the way toward the
	/// last synced position.
	/// </summary>
	public virtual void networkSyncPositionUpdate ()
	{
		if(!syncPosition) return;
		unitMover.tr.position = Vector3.Lerp(unitMover.tr.position, netUnitPosition, Time.deltaTime);
	}

	/// <summary>
	/// Resolves the target's view id to a UnitInstance and caches the id. A repeated id reuses the
	/// cached instance's current position, and a null id clears the cache. Only the Attack state
	/// turns on position smoothing and snaps the rotation.
	/// </summary>
	[RPC]
	public virtual void syncUnitPositionRPC (Vector3 unitPosition, Quaternion unitRotation, Vector3 unitTarget, int state, NetworkSolutionViewID unitViewId)
	{
		netUnitPosition = unitPosition;
		netUnitRotation = unitRotation;

		// Workers and neutral environment units do not update the owner's minimap point.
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

	/// <summary>
	/// Stores currentSpeed for animationSpeed, then forwards everything else to the mover.
	/// </summary>
	[RPC]
	public virtual void setUnitPropertiesRPC (int roadId, float speed, float sightRange, float minAttackRange, float maxAttackRange, float acceleration, float angularSpeed, float currentSpeed, float lifes, float lifesMax)
	{
		this.currentSpeed = currentSpeed;
		unitMover.applyPropertiesRPC(roadId, speed, sightRange, minAttackRange, maxAttackRange, acceleration, angularSpeed, lifes, lifesMax);
	}
}
