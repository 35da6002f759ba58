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
	public int switcherValue = -1;
	public int id;
	public int playerId;
	public bool reverse;
	Transform switcherHandler;
	public bool disabled;
	float calcSwitcherWayOutput;
	float calcSwitcherWayCheckTime = 3.0f;
	float calcSwitcherWayTime = 3.0f;
	public override void OnEnable(){
		GlobalEventsExt.OnLateLoad+=OnLateLoad;
		foreach(Transform ui in switcherPaths)ui.gameObject.layer=0;
	}
	public override void OnDisable(){
		GlobalEventsExt.OnLateLoad-=OnLateLoad;
	}
	public override void OnLateLoad(){
		bool pc=true;
		switcherPathsUI=new UIFilledSprite[switcherPaths.Length];
		switcherPathsCheckedUI=new UIFilledSprite[switcherPaths.Length];
		if(!App.isMe(playerId)){
			Component[] renderers=GetComponentsInChildren(typeof(Renderer));
			for(int i=0;i<renderers.Length;i++)((Renderer)renderers[i]).enabled=false;
			Component[] colliders=GetComponentsInChildren(typeof(BoxCollider));
			for(int j=0;j<colliders.Length;j++)((BoxCollider)colliders[j]).enabled=false;
			if(uiSprite)((UISprite)((uiSprite.GetComponent(typeof(UISprite)))as UISprite)).spriteName="empty";
			foreach(Transform ui in switcherPaths){
				BoxCollider a=((BoxCollider)ui.GetComponent(typeof(BoxCollider)))as BoxCollider;
				a.enabled=false;
			}
		}else{
			int i=0;
			float x=-90;
			foreach(Transform t in switcherPaths){
				GameObject go=Instantiate((GameObject)Resources.Load("Prefabs/Path/SwitcherSpriteValue"),t.position,Quaternion.Euler(t.rotation.eulerAngles+new Vector3(x,0,0)))as GameObject;
				go.transform.parent=App.barsPanel;
				GameObject checkedGo=Instantiate((GameObject)Resources.Load("Prefabs/Path/SwitcherSpriteValueChecked"),t.position,Quaternion.Euler(t.rotation.eulerAngles+new Vector3(x,0,0)))as GameObject;
				checkedGo.transform.parent=App.barsPanel;
				switcherPathsUI[i]=((UIFilledSprite)((UIFilledSprite)go.GetComponent(typeof(UIFilledSprite)))as UIFilledSprite);
				switcherPathsCheckedUI[i]=((UIFilledSprite)((UIFilledSprite)checkedGo.GetComponent(typeof(UIFilledSprite)))as UIFilledSprite);
				switcherPathsUI[i].depth=Minimap.switchersDepth;
				switcherPathsCheckedUI[i].depth=Minimap.switchersCheckedDepth;
				go.transform.localScale=new Vector3(8,20,1);
				checkedGo.transform.localScale=new Vector3(8,20,1);
				go=null;
				checkedGo=null;
				i++;
			}
			
		}
		changeSwitch();
		if(disabled==pc){
			switchElement(0);
			disableSwitcherFor(playerId);
		}
	}
	public override void convertToPrior(float[] prior){
		bool a=true;PathSwitcher z=this;
		int[] arr=new int[switcherPaths.Length];
		if(prior.Length!=0){
			int i=0,k=0,j=0;float offset=float.MinValue;int p=2;bool pr=false;
			float[] sprior=(float[])prior.Clone();
			System.Array.Sort(prior);
			for(j=0;j<prior.Length;j++){
				if(!(prior[j]>=100f)){p=3;pr=true;}
				if(!(prior[j]>=0)){p=4;pr=true;}
				if(pr==a){break;}
			}
			for(j=0;j<prior.Length;j++){
				if(prior[j]>offset){
					if(i==0)i=1;
					else i+=p*10;
				}
				arr=z.setPriorValue(prior[j],sprior,arr,i);
				offset=prior[j];
			}
		}
		switcherPathsPrior=arr;
	}
	int[] setPriorValue(float value,float[] sourceArr,int[] arr,int k){
		for(int i=0;i<sourceArr.Length;i++)if(sourceArr[i]==value)arr[i]=k;
		return arr;
	}
	public override void recalcSwitcherK(VillageMain myCastle,List<UnitCommon> enemyUnits,List<UnitCommon> myUnits){
		PathSwitcher pc=this;
		float[] arr=new float[switcherPaths.Length];int i=0;
		foreach(Transform ui in switcherPaths){
			arr[i]=pc.calcSwitcherWay(myCastle,enemyUnits,myUnits,i);
			i++;
		}
		switcherPathsBotK=arr;
	}
	public override float getKBotValues(){
		float botK=0;
		foreach(float ui in switcherPathsBotK)botK+=ui;
		return botK;
	}
	public override void Main(){}
	float calcSwitcherWay(VillageMain myCastle,List<UnitCommon> enemyUnits,List<UnitCommon> myUnits,int wayIndex){
		PathSwitcher iw=this;
		float calcDamage=0;
		if(wayIndex==0)calcSwitcherWayTime+=Time.deltaTime;
		if(calcSwitcherWayTime>calcSwitcherWayCheckTime){
			if(wayIndex==switcherPaths.Length-1)calcSwitcherWayTime=0;
			PathSwitcher switcher=null;
			VillageMain village=null;
			float myDamage=0,enemyDamage=0,enemyCastleK=0,myCastleK=0,morphK=0,extendK=0;
			UnitMain unitPc=null;UnitCommon unit=null;
			foreach(PathPoint ui in switcherPoints[wayIndex].points){
				foreach(UnitMain unitIterator in myUnits){
					unitPc=unitIterator;
					if(unitPc.unitMover.search.currentPathPoint==ui){
						myDamage+=unitPc.unit.health.lifes;
						myDamage+=unitPc.unit.damage.from;
					}
				}foreach(UnitMain unitIterator in enemyUnits){
					unitPc=unitIterator;
					if(unitPc.unitMover.search.currentPathPoint==ui){
						enemyDamage+=unitPc.unit.health.lifes;
						enemyDamage+=unitPc.unit.damage.from;
					}
				}
				if(ui.switcher!=null){
					switcher=((PathSwitcher)((Component)ui.switcher).GetComponent(typeof(PathSwitcher)))as PathSwitcher;
					if(switcher!=null&&switcher!=this&&switcher.playerId==playerId)extendK+=switcher.getKBotValues();
				}
				if(ui.village!=null){
					village=((VillageMain)((Component)ui.village).GetComponent(typeof(VillageMain)))as VillageMain;
					if(village.playerId==playerId||village.miningTime==0){
						myCastleK+=village.level*1500;
					}else enemyCastleK+=village.level*iw.calcDistanceK(village.transform,myCastle.transform);
					village=null;
				}
				morphK+=ui.botPointK;
			}
			calcDamage=enemyDamage-myDamage+enemyCastleK+myCastleK+extendK+morphK;
			calcSwitcherWayOutput=calcDamage;
			return calcDamage;
		}else{
			return switcherPathsBotK[wayIndex];
		}
	}
	float calcDistanceK (Transform target,Transform myCastle){
		return(Vector3.Distance(Players.castle1.transform.position,Players.castle2.transform.position)-Vector3.Distance(target.position,myCastle.position));
	}
	public override void startSwitch(){
		showVisualValues();
	}
	public override void showVisualValues(){
		bool t=true;
		if(disabled==t)return;
		UIFilledSprite v=null;
		int i=0;
		foreach(UIFilledSprite ui in switcherPathsCheckedUI){
			v=ui;
			if(v!=null)if(i==switcherValue){
				v.fillAmount=1.0f;
			}else v.fillAmount=0;
			i++;
		}
	}
	public override void disableSwitcherFor(int playerId){
		disabled=true;
		if(!Players.isBot(this.playerId)&&this.playerId==playerId){
			UIFilledSprite a=null;
			foreach(UIFilledSprite ui in switcherPathsUI){
				a=ui;
				if(a!=null)a.gameObject.SetActive(false);
			}foreach(UIFilledSprite ui in switcherPathsCheckedUI){
				a=ui;
				if(a!=null)a.gameObject.SetActive(false);
			}
		}
	}
	public override void enableSwitcherFor(int playerId){
		if(this.playerId==playerId)disabled=false;
		if(!Players.isBot(this.playerId)&&this.playerId==playerId){
			UIFilledSprite a=null;
			foreach(UIFilledSprite ui in switcherPathsUI){
				a=ui;
				if(a!=null)a.gameObject.SetActive(true);
			}foreach(UIFilledSprite ui in switcherPathsCheckedUI){
				a=ui;
				if(a!=null)a.gameObject.SetActive(true);
			}
		}
		showVisualValues();
	}
	public override void switchElement(GameObject @object)
	{
		StorageInt idPc=((StorageInt)@object.GetComponent(typeof(StorageInt)))as StorageInt;
		if(idPc!=null)switchElement(idPc.value);
	}
	public override void switchElement(int wayIndex){
		bool a=true;
		if(disabled==a)return;
		if(switcherValue==wayIndex)return;
		
		NSView.RPC(this, new Action<int>(switchElementRPC).Method, NSTargets.EveryButMe, new object[]{wayIndex});
		switchElementRPC(wayIndex);
	}
	[RPC]
	public override void switchElementRPC(int value)
	{
		switcherValue=value;
		showVisualValues();
	}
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
