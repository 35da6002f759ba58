/*
 * Presents a scene object through the UnitMainBridge interface by forwarding each query to
 * whichever reference is set, building before unit, with zero, null or Terrain when neither is. It
 * also tracks timed auras. updateAura stores a value and a timestamp per aura type. On the owning
 * player's client only, Update periodically reapplies current auras through showAura and removes
 * stale ones through hideAura.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class UnitInstance : UnitMainBridge {

	public BuildingMain getPlayerIdBuildingMain;
	public UnitMain getPlayerIdUnitMain;
	public bool isTree=false;
	Transform _tr;
	public override Transform tr{
		get
		{
			// The Transform is looked up once and then served from the cache.
			if(_tr==null) _tr = transform;
			return _tr;
		}
	}
	public override BuildingUnit getBuildingUnit(){
		if( getPlayerIdUnitMain )
			return getPlayerIdUnitMain.unit;
		return null;
	}

	public override float getWorkerCurrentWood(){
		if( getPlayerIdUnitMain != null && getPlayerIdUnitMain.workerVillage != null ){
			return getPlayerIdUnitMain.workerVillage.getWorkerCurrentWood(getPlayerIdUnitMain);
		}
		return 0;
	}

	public override bool isPrior(){
		// A unit counts as prior only when it is neither a worker nor frozen; with no unit
		// reference both checks are false, so this returns true.
		return !(isWorker()||isFreeze());
	}
	public override bool isDestroing(){
		return getPlayerIdUnitMain && getPlayerIdUnitMain.destroing;
	}
	public override bool isFreeze(){
		return getPlayerIdUnitMain && getPlayerIdUnitMain.unitMover.freeze;
	}
	public override bool isUnit(){
		return getPlayerIdUnitMain;
	}
	public override bool isBuilding(){
		return getPlayerIdBuildingMain;
	}
	public override bool isWorker(){
		return getPlayerIdUnitMain && getPlayerIdUnitMain.worker;
	}
	/// <summary>
	/// auras and aurasTime always share the same keys; every add, update and removal touches both.
	/// </summary>
	Hashtable auras=new Hashtable();
	Hashtable aurasTime=new Hashtable();
	public override void updateAura(string type, float value){
		if(!auras.ContainsKey(type)){
			auras.Add(type,value);
			aurasTime.Add(type,Time.time);
		}
		else { auras[type]=value; aurasTime[type]=Time.time; }
	}
	float checkAuraTime;
	public override void Update () {
		// Units owned by another player stop here. Buildings pass this check, but the next one
		// needs a unit, so aura handling never runs for them.
		if(isUnit()==true){
			if(!NetworkSolutionMain.isMe(getPlayerIdUnitMain.playerId))
				return;
		}
		if( isUnit() ){
			if(!isWorker()==true){
				// Auras are checked at most once every 2 seconds.
				if(Time.time>=checkAuraTime){
					checkAuraTime=Time.time+2;
					float whenAura;
					foreach (DictionaryEntry item in aurasTime){
						float.TryParse(item.Value.ToString(),out whenAura);
						if(whenAura+3<Time.time){ // UnitAura refreshes it every 2 s: it lasts until its next refresh
							hideAura((string)item.Key);
							auras.Remove(item.Key);
							aurasTime.Remove(item.Key);
							// Removing from a Hashtable while enumerating it would break the
							// foreach, so the loop ends here. Only one expired aura is cleared per
							// check, and the rest wait for the next check.
							return;
						}
						showAura((string)item.Key);
					}
				}
			}
		}
	}

	public override void hideAura(string type){

		if(type=="Speed"){
			getPlayerIdUnitMain.auraSpeed=0;
			// applyProperties is called after each speed change so the mover uses the new aura
			// speed.
			getPlayerIdUnitMain.unitMover.applyProperties();
		}else if(type=="Damage"){
			getPlayerIdUnitMain.auraDamage=0;
		}else if(type=="Shield"){
			getPlayerIdUnitMain.unit.health.shield=0;
		}
	}
	public override void showAura(string type){
		float val;
		// The boxed value is parsed back through its string form; an unparseable value gives 0.
		float.TryParse(auras[type].ToString(),out val);
		if(type=="Speed"){
			getPlayerIdUnitMain.auraSpeed=Math.pc(getPlayerIdUnitMain.unit.movement.speedFrom,val);
			getPlayerIdUnitMain.unitMover.applyProperties();
		}else if(type=="Damage"){
			getPlayerIdUnitMain.auraDamage=Math.pc(getPlayerIdUnitMain.unit.damage.from,val);
		}else if(type=="Shield"){
			getPlayerIdUnitMain.unit.health.shield=val;
		}
	}
	/// <summary>
	/// When both references are set, the building's values take precedence.
	/// </summary>
	public override float lifes{
		get{
			if(getPlayerIdBuildingMain)
				return getPlayerIdBuildingMain.lifes;
			else if(getPlayerIdUnitMain)
				return getPlayerIdUnitMain.unit.health.lifes;//unit
			return 0;
		}
	}
	public override float lifesMax{
		get{
			if(getPlayerIdBuildingMain)
				return getPlayerIdBuildingMain.lifesMax;
			else if(getPlayerIdUnitMain)
				return getPlayerIdUnitMain.lifesMax;
			return 0;
		}
	}
	public override int getOwner(){
		// Trees report owner 5 before either reference is checked.
		if(isTree==true) return 5;
		if(getPlayerIdBuildingMain)
			return getPlayerIdBuildingMain.playerId;
		else if(getPlayerIdUnitMain){
			// A unit whose mover is disabled reports owner 0, the same as an object with no
			// reference.
			if(!getPlayerIdUnitMain.unitMover.enabled){
				return 0;
			}
			return getPlayerIdUnitMain.playerId;
		}
		return 0;
	}
	public override int getBranch(){
		if(getPlayerIdBuildingMain)
			return getPlayerIdBuildingMain.towerBranch;
		else if(getPlayerIdUnitMain)
			return getPlayerIdUnitMain.unit.branch;//unit
		return 0;
	}
	public override int getLevel(){
		if(getPlayerIdBuildingMain)
			return getPlayerIdBuildingMain.towerLevel;
		else if(getPlayerIdUnitMain)
			return getPlayerIdUnitMain.unit.level;//unit
		return 0;
	}
	
	public override UnitDataBranchType getType(){
		if(getPlayerIdBuildingMain)
			return UnitDataBranchType.Tower;
		else if(getPlayerIdUnitMain)
			return UnitDataBranchType.Unit;//unit
		return UnitDataBranchType.Terrain;
	}
	public override NetworkSolutionView getNSView(){
		if(getPlayerIdBuildingMain)
			return getPlayerIdBuildingMain.NSView;
		else if(getPlayerIdUnitMain)
			return getPlayerIdUnitMain.NSView;
		return null;
	}
	public override void onCreate(int playerId){
	}
}
