/*
 * Drives a turret's construction and teardown. initialize copies attack, damage and skill-adjusted
 * lives onto the tower unit and its BuildingMain. It then either snaps to the final height for an
 * upgrade or runs buildingProgress. buildingProgress notifies the place, spawns an effect, moves
 * the tower's height over buildingTime or destroyTime, and ends in buildingCompleted or
 * buildingDestroyed. onDestroy runs at most once per object.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class TurretBuilding : NS {
	public Animation towerAnimation;
	
	private float startPositionY;
	private float endPositionY;
	private float buildingTimeCurrent;
	public bool working;
	
	private bool destroyProcessing;
	public TurretInfo turretInfo;

	public SFXEvent sfxBuild;
	public SFXEvent sfxDestroy;
	
	public override void initialize(BuildingMain buildingMain, TurretInfo turretInfo, bool towerUpgrade) {
		this.turretInfo = turretInfo;
		this.turretInfo.buildingMain = GetComponent(typeof(BuildingMain)) as BuildingMain;
		
		startPositionY = this.transform.position.y;
		// The tower moves from its current height to half a unit below objectPosition.
		endPositionY = this.turretInfo.objectPosition.y - 0.5f;
		
		UnitMain towerUnitMain = this.turretInfo.buildingMain.materialChanger.getOneUnitMain();
		if(towerUnitMain != null) {
			towerUnitMain.unit.attack = this.turretInfo.attack;
			towerUnitMain.unit.damage = this.turretInfo.damage;
			towerUnitMain.unitMover.applyProperties();
		}
		
		// The base life count goes through Skills.getValue for the owner under the
		// towers.health.lifes key, is truncated to int, and sets both current and maximum lives.
		int lifeCount = (int)Skills.getValue(this.turretInfo.playerId, "towers.health.lifes", this.turretInfo.health.lifes, SkillType.Plus);
				
		this.turretInfo.buildingMain.playerId = this.turretInfo.playerId;
		this.turretInfo.buildingMain.lifes = lifeCount;
		this.turretInfo.buildingMain.lifesMax = lifeCount;
		
		// An upgrade skips the animation: the tower is placed at its final height and completed at
		// once.
		if(towerUpgrade == true) {
			if(sfxBuild != null) sfxBuild.Play();
			Vector3 position = this.transform.position;
			position.y = endPositionY;
			this.transform.position = position;
			buildingCompleted();
		}
		else
			StartCoroutine(buildingProgress(false));
	}
	
	public override IEnumerator buildingProgress(bool destroy) {
		if(turretInfo == null || turretInfo.place == null)
			yield break;

		working = true;
		if(destroy == true) turretInfo.place.onStartDestroy(turretInfo.playerId);
		else turretInfo.place.onStartBuild(turretInfo.playerId);
		
		if(!destroy && sfxBuild != null)
			sfxBuild.Play();

		GameObject buildingEffectGO = Instantiate(ObjectCache.getCache("Prefabs/Buildings/Main/BuildingEffect") as GameObject, turretInfo.objectPosition, turretInfo.objectRotation) as GameObject;
		BuildingEffect buildingEffect = buildingEffectGO.GetComponent(typeof(BuildingEffect)) as BuildingEffect;
		if(buildingEffect)
			buildingEffect.start(destroy == true ? turretInfo.destroyTime : turretInfo.buildingTime, destroy);
		
		buildingEffect = null;
		buildingEffectGO = null;
		
		buildingTimeCurrent = 0;
		// Progress runs from 0 to 1 over buildingTime or destroyTime seconds. With 4 seconds at 60
		// frames per second, each frame adds about 0.0042, so it takes roughly 240 frames. The
		// last step may pass 1, but Mathf.Lerp clamps, so the tower ends exactly at endPositionY.
		while(buildingTimeCurrent < 1) {
			buildingTimeCurrent += Time.deltaTime / (destroy == true ? turretInfo.destroyTime : turretInfo.buildingTime);
			float newPositionY = Mathf.Lerp(startPositionY, endPositionY, buildingTimeCurrent);
			Vector3 position = this.transform.position;
			position.y = newPositionY;
			this.transform.position = position;
			yield return null;
		}
		
		if(destroy == true) buildingDestroyed(false);
		else buildingCompleted();
		
		working = false;
	}
	
	public override void buildingDestroyed(bool forUpgrade) {
		// Only a non-upgrade removal tells the place it was destroyed and refreshes the village's
		// building zones; both cases hide the selector and destroy this object.
		if(forUpgrade == false) {
			turretInfo.place.onDestroy();
			if(turretInfo.villageMain)
				turretInfo.villageMain.showHideBuildingZones();
		}

		turretInfo.buildingMain.hideSelector();
			
		Destroy(this.gameObject);
	}
	
	public override void buildingCompleted() {
		turretInfo.place.turretBuilding = this;
		turretInfo.place.onBuild(turretInfo.playerId);
		
		turretInfo.buildingMain.startTurret(turretInfo);
		
		TurretGate turretGate = turretInfo.buildingMain.materialChanger.getTurretGate();
		if(turretGate != null) turretGate.start();
	}
	
	public override void onDestroy(bool forUpgrade) {
		// The latch is never reset, so every destroy request after the first is ignored.
		if(destroyProcessing == true) return;
		
		destroyProcessing = true;
		
		if(sfxDestroy != null) sfxDestroy.Play();

		if(forUpgrade == true)
			buildingDestroyed(true);
		else {
			// Teardown sinks the tower from wherever it currently stands down to y -15 over
			// destroyTime.
			endPositionY = -15;
			startPositionY = this.transform.position.y;
			StartCoroutine(buildingProgress(true));
		}
	}
}
