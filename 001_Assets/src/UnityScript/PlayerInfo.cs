/*
 * Holds the shared PlayerResources instance, created in Awake, and works out the player level from
 * the gems total. Level, leftover skill points and next-level cost are stored in PlayerPrefsExt.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using UnityEngine;
[Serializable]
public class PlayerInfo : MonoBehaviourExt{
	[NonSerialized]
	public static PlayerResources resources;
	public override void Awake(){
		resources=new PlayerResources();
		resources.start();
	}
	public override void Main(){}
	/// <summary>
	/// Returns the gems needed for one level: 45*level plus 5*(1+...+level-1). Level 3 gives
	/// 135+15=150, and level 0 gives 0.
	/// </summary>
	public static int getLevelGems(int level){
		int extraGems=0;
		for(int i=1;i<level;i++){
			extraGems+=i*5;
		}
		return extraGems+45*level;
	}
	/// <summary>
	/// Subtracts the cost of levels 0 through the current level and compares the rest with the next
	/// level's cost. If it is enough, the level goes up and the method recurses, so several levels
	/// can be gained at once. Example: level 1 with 200 gems leaves 200-45=155, which is at least
	/// 95, so the level becomes 2. The next pass leaves 60, below 150, so 60 skill points are
	/// stored.
	/// </summary>
	static void checkLevelNext(ICallable onLevelUp){
		int level=getLevel();
		int myGems=resources.gems;
		int nextLevel=level+1;
		int nextLevelGems=getLevelGems(nextLevel);
		int reachedLevelsGems=0;
		for(int i=0;i<nextLevel;i++)reachedLevelsGems+=getLevelGems(i);
		myGems-=reachedLevelsGems;
		if(myGems>=nextLevelGems){
			PlayerPrefsExt.SetIntSecure("PlayerLevel",nextLevel);
			if(!RuntimeServices.EqualityOperator(onLevelUp, null))onLevelUp.Call(new object[0]);
			GlobalEvents.OnLevelUp(nextLevel);
			checkLevelNext(onLevelUp);
			PlayerPrefsExt.SetInt("PlayerLevelUp",1);
		}else{
			if(myGems<0)myGems=0;
			PlayerPrefsExt.SetIntSecure("PlayerSkillPoints",myGems);
			PlayerPrefsExt.SetIntSecure("PlayerLevelNextGems",nextLevelGems);
		}
		resources.level=getLevel();
	}
	public static int getLevel(){
		return PlayerPrefsExt.GetIntSecure("PlayerLevel",0);
	}
	public static void checkLevel(PlayerResources miningOnLevel,ICallable onLevelUp){
		addMiningResources(miningOnLevel);
		GlobalEvents.OnLevelUpGain(miningOnLevel.gems);
		checkLevel(onLevelUp);
	}	
	public static void checkLevel(){
		checkLevel((ICallable)null);
	}
	public static void checkLevel(ICallable onLevelUp){
		// Cleared first, so the flag ends at 1 only if at least one level was gained.
		PlayerPrefsExt.SetInt("PlayerLevelUp",0);
		checkLevelNext(onLevelUp);
	}
	public static void addMiningResources(PlayerResources miningOnLevel){
		// The argument is changed in place, so only its other resources are added.
		miningOnLevel.wood=0;
		miningOnLevel.mana=0;
		addResources(miningOnLevel);
	}
	public static void addResources(PlayerResources resources){
		addResources(resources,PlayerResourcesAddType.AddAll);
	}
	public static void addResources(PlayerResources resources,PlayerResourcesAddType addType){
		PlayerInfo.resources.mining(resources,addType);
		PlayerInfo.resources.update();
	}
	public static void spentResources(PlayerResources resources){
		PlayerInfo.resources.spent(resources);
		PlayerInfo.resources.update();
	}
	public static void setupResources(PlayerResources resources){
		PlayerInfo.resources.start(resources);
		PlayerInfo.resources.setMain();
		PlayerInfo.resources.update();
	}
}
