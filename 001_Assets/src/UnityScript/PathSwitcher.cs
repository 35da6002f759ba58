/*
 * Keeps track of which of several paths is currently selected (switcherValue indexes
 * switcherPaths), shows that choice with filled sprites and scores each path for a bot. OnLateLoad
 * runs after the late-load event. For a player other than the local one, it hides this object's
 * renderers and colliders. For the local player, it creates one plain sprite and one "checked"
 * sprite per path. A selection made locally is sent to the other clients by RPC and then applied
 * here through switchElementRPC. recalcSwitcherK fills switcherPathsBotK, and getKBotValues sums
 * it so that other switchers can add that total to their own scores.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using UnityEngine;

[Serializable]
[ExecuteInEditMode]
public class PathSwitcher : NS{
	public Transform switcherHead;
	public Transform uiSprite;
	public Transform[] switcherPaths;
	public UIFilledSprite[] switcherPathsUI;
	public UIFilledSprite[] switcherPathsCheckedUI;
	public int[] switcherPathsPrior;
	public float[] switcherPathsBotK;
	public PathSwitcherPoints[] switcherPoints;
	/// <summary>
	/// -1 means no path is chosen yet; the first changeSwitch call turns it into 0.
	/// </summary>
	public int switcherValue = -1;
	public int id;
	public int playerId;
	public bool reverse;
	Transform switcherHandler;
	public bool disabled;
	float calcSwitcherWayOutput;
	/// <summary>
	/// calcSwitcherWayTime starts equal to this interval, so the first frame's deltaTime pushes it
	/// past the limit and the first scoring pass computes at once.
	/// </summary>
	float calcSwitcherWayCheckTime = 3.0f;
	float calcSwitcherWayTime = 3.0f;
	public override void OnEnable(){
		GlobalEventsExt.OnLateLoad+=OnLateLoad;
		foreach(Transform path in switcherPaths)path.gameObject.layer=0;
	}
	public override void OnDisable(){
		GlobalEventsExt.OnLateLoad-=OnLateLoad;
	}
	public override void OnLateLoad(){
		switcherPathsUI=new UIFilledSprite[switcherPaths.Length];
		switcherPathsCheckedUI=new UIFilledSprite[switcherPaths.Length];
		// A switcher owned by someone else stays in the scene but cannot be seen or clicked.
		if(!App.isMe(playerId)){
			Component[] renderers=GetComponentsInChildren(typeof(Renderer));
			for(int i=0;i<renderers.Length;i++)((Renderer)renderers[i]).enabled=false;
			Component[] colliders=GetComponentsInChildren(typeof(BoxCollider));
			for(int j=0;j<colliders.Length;j++)((BoxCollider)colliders[j]).enabled=false;
			if(uiSprite)(uiSprite.GetComponent(typeof(UISprite))as UISprite).spriteName="empty";
			foreach(Transform path in switcherPaths){
				BoxCollider pathCollider=path.GetComponent(typeof(BoxCollider))as BoxCollider;
				pathCollider.enabled=false;
			}
		}else{
			int i=0;
			float tilt=-90;
			foreach(Transform t in switcherPaths){
				// Each sprite sits at the path's position, tilted -90 degrees on X from the path's
				// rotation.
				GameObject go=Instantiate((GameObject)Resources.Load("Prefabs/Path/SwitcherSpriteValue"),t.position,Quaternion.Euler(t.rotation.eulerAngles+new Vector3(tilt,0,0)))as GameObject;
				go.transform.parent=App.barsPanel;
				GameObject checkedGo=Instantiate((GameObject)Resources.Load("Prefabs/Path/SwitcherSpriteValueChecked"),t.position,Quaternion.Euler(t.rotation.eulerAngles+new Vector3(tilt,0,0)))as GameObject;
				checkedGo.transform.parent=App.barsPanel;
				switcherPathsUI[i]=go.GetComponent(typeof(UIFilledSprite))as UIFilledSprite;
				switcherPathsCheckedUI[i]=checkedGo.GetComponent(typeof(UIFilledSprite))as UIFilledSprite;
				switcherPathsUI[i].depth=Minimap.switchersDepth;
				switcherPathsCheckedUI[i].depth=Minimap.switchersCheckedDepth;
				go.transform.localScale=new Vector3(8,20,1);
				checkedGo.transform.localScale=new Vector3(8,20,1);
				go=null;
				checkedGo=null;
				i++;
			}
			
		}
		// Selects the first path from the initial -1.
		changeSwitch();
		if(disabled){
			switchElement(0);
			disableSwitcherFor(playerId);
		}
	}
	/// <summary>
	/// prior is sorted in place, so the caller's array comes back in ascending order. The Clone
	/// keeps the original order so ranks can be mapped back to path indices. An empty prior leaves
	/// every rank at 0.
	/// </summary>
	public override void convertToPrior(float[] prior){
		int[] arr=new int[switcherPaths.Length];
		if(prior.Length!=0){
			int rank=0,j=0;float lastValue=float.MinValue;int rankStep=2;bool stepFound=false;
			float[] unsortedPrior=(float[])prior.Clone();
			System.Array.Sort(prior);
			for(j=0;j<prior.Length;j++){
				// The array is sorted in ascending order, so the first element is the minimum and
				// decides the step: a minimum of 100 or more gives 2, 0 up to 100 gives 3, and
				// below 0 gives 4.
				if(!(prior[j]>=100f)){rankStep=3;stepFound=true;}
				if(!(prior[j]>=0)){rankStep=4;stepFound=true;}
				if(stepFound){break;}
			}
			for(j=0;j<prior.Length;j++){
				// Equal values share one rank, and each new distinct value adds rankStep*10.
				// Example: {50,10,50} has a minimum of 10, so the step is 3. The value 10 gets 1
				// and 50 gets 31, giving {31,1,31} by original index.
				if(prior[j]>lastValue){
					if(rank==0)rank=1;
					else rank+=rankStep*10;
				}
				arr=setPriorValue(prior[j],unsortedPrior,arr,rank);
				lastValue=prior[j];
			}
		}
		switcherPathsPrior=arr;
	}
	/// <summary>
	/// Writes the rank into every index whose source value equals value, which is how ties get the
	/// same rank.
	/// </summary>
	int[] setPriorValue(float value,float[] sourceArr,int[] arr,int rank){
		for(int i=0;i<sourceArr.Length;i++)if(sourceArr[i]==value)arr[i]=rank;
		return arr;
	}
	public override void recalcSwitcherK(VillageMain myCastle,List<UnitCommon> enemyUnits,List<UnitCommon> myUnits){
		float[] arr=new float[switcherPaths.Length];int i=0;
		foreach(Transform path in switcherPaths){
			arr[i]=calcSwitcherWay(myCastle,enemyUnits,myUnits,i);
			i++;
		}
		switcherPathsBotK=arr;
	}
	public override float getKBotValues(){
		float botK=0;
		foreach(float wayK in switcherPathsBotK)botK+=wayK;
		return botK;
	}
	public override void Main(){}
	float calcSwitcherWay(VillageMain myCastle,List<UnitCommon> enemyUnits,List<UnitCommon> myUnits,int wayIndex){
		float calcDamage=0;
		// Only index 0 advances the timer, so one full recalcSwitcherK pass moves it forward once
		// per frame.
		if(wayIndex==0)calcSwitcherWayTime+=Time.deltaTime;
		if(calcSwitcherWayTime>calcSwitcherWayCheckTime){
			// The last index resets the timer, so every path is recomputed in the same pass.
			if(wayIndex==switcherPaths.Length-1)calcSwitcherWayTime=0;
			PathSwitcher switcher=null;
			VillageMain village=null;
			float myDamage=0,enemyDamage=0,enemyCastleK=0,myCastleK=0,morphK=0,extendK=0;
			foreach(PathPoint point in switcherPoints[wayIndex].points){
				foreach(UnitMain myUnit in myUnits){
					if(myUnit.unitMover.search.currentPathPoint==point){
						myDamage+=myUnit.unit.health.lifes;
						myDamage+=myUnit.unit.damage.from;
					}
				}foreach(UnitMain enemyUnit in enemyUnits){
					if(enemyUnit.unitMover.search.currentPathPoint==point){
						enemyDamage+=enemyUnit.unit.health.lifes;
						enemyDamage+=enemyUnit.unit.damage.from;
					}
				}
				if(point.switcher!=null){
					switcher=point.switcher.GetComponent(typeof(PathSwitcher))as PathSwitcher;
					if(switcher!=null&&switcher!=this&&switcher.playerId==playerId)extendK+=switcher.getKBotValues();
				}
				if(point.village!=null){
					village=point.village.GetComponent(typeof(VillageMain))as VillageMain;
					// Villages owned by this player, or with miningTime 0, count a fixed 1500 per
					// level. Other villages count level times calcDistanceK.
					if(village.playerId==playerId||village.miningTime==0){
						myCastleK+=village.level*1500;
					}else enemyCastleK+=village.level*calcDistanceK(village.transform,myCastle.transform);
					village=null;
				}
				morphK+=point.botPointK;
			}
			// A higher score means more enemy strength and value on this path. Own units subtract
			// from it.
			calcDamage=enemyDamage-myDamage+enemyCastleK+myCastleK+extendK+morphK;
			calcSwitcherWayOutput=calcDamage;
			return calcDamage;
		}else{
			// Between recomputes the cached value from the previous pass is returned.
			return switcherPathsBotK[wayIndex];
		}
	}
	float calcDistanceK (Transform target,Transform myCastle){
		// Gives the castle-to-castle distance minus the target's distance to my castle. Example:
		// castles 100 apart and a village 30 from my castle give 70, so villages nearer my castle
		// weigh more.
		return(Vector3.Distance(Players.castle1.transform.position,Players.castle2.transform.position)-Vector3.Distance(target.position,myCastle.position));
	}
	public override void startSwitch(){
		showVisualValues();
	}
	public override void showVisualValues(){
		if(disabled)return;
		int i=0;
		foreach(UIFilledSprite sprite in switcherPathsCheckedUI){
			// i advances even for null entries, so sprite indices stay aligned with path indices.
			if(sprite!=null)if(i==switcherValue){
				sprite.fillAmount=1.0f;
			}else sprite.fillAmount=0;
			i++;
		}
	}
	public override void disableSwitcherFor(int playerId){
		disabled=true;
		// disabled is set whatever id is passed, but the sprites are hidden only for a non-bot
		// owner whose id matches.
		if(!Players.isBot(this.playerId)&&this.playerId==playerId){
			foreach(UIFilledSprite sprite in switcherPathsUI){
				if(sprite!=null)sprite.gameObject.SetActive(false);
			}foreach(UIFilledSprite sprite in switcherPathsCheckedUI){
				if(sprite!=null)sprite.gameObject.SetActive(false);
			}
		}
	}
	public override void enableSwitcherFor(int playerId){
		if(this.playerId==playerId)disabled=false;
		if(!Players.isBot(this.playerId)&&this.playerId==playerId){
			foreach(UIFilledSprite sprite in switcherPathsUI){
				if(sprite!=null)sprite.gameObject.SetActive(true);
			}foreach(UIFilledSprite sprite in switcherPathsCheckedUI){
				if(sprite!=null)sprite.gameObject.SetActive(true);
			}
		}
		showVisualValues();
	}
	public override void switchElement(GameObject @object)
	{
		StorageInt wayId=@object.GetComponent(typeof(StorageInt))as StorageInt;
		if(wayId!=null)switchElement(wayId.value);
	}
	public override void switchElement(int wayIndex){
		if(disabled)return;
		if(switcherValue==wayIndex)return;
		
		// Other clients get the RPC, and the local copy applies the change directly.
		NSView.RPC(this, new Action<int>(switchElementRPC).Method, NSTargets.EveryButMe, new object[]{wayIndex});
		switchElementRPC(wayIndex);
	}
	[RPC]
	public override void switchElementRPC(int value)
	{
		switcherValue=value;
		showVisualValues();
	}
	/// <summary>
	/// Cycles through the paths: with 3 paths, 2 wraps to 0.
	/// </summary>
	public override void changeSwitch(){
		if(switcherValue==-1){
			switcherValue=0;
		}else{
			switcherValue++;
			if(switcherValue>=switcherPaths.Length)switcherValue=0;
		}
		showVisualValues();
	}
}
