using UnityEngine;
using System;
 
[System.Serializable]
public class Misc{
 
	public static Vector3 Vector3Max = new Vector3(3000,3000,3000);
  
	public static float Vector3DistanceXZ (Vector3 v1, Vector3 v2){  
		return (new Vector2(v2.x-v1.x, v2.z-v1.z)).sqrMagnitude;
	}
  
	public static float Vector3Distance (Vector3 v1, Vector3 v2){  
		return (new Vector3(v2.x-v1.x, v2.y-v1.y, v2.z-v1.z)).sqrMagnitude;
	}
  
	public static void StartWidgets (GameObject obj){
		foreach (MonoBehaviour o in obj.GetComponentsInChildren(typeof(MonoBehaviour), true))
			o.enabled = true;
	}
  
	public static void StopWidgets (GameObject obj){
		foreach (MonoBehaviour o in obj.GetComponentsInChildren(typeof(MonoBehaviour), true))
			o.enabled = false;
	}
  
	public static Vector3 randomVector3(Vector3 target, float radius){
		return new Vector3(target.x+UnityEngine.Random.Range(-radius,radius), target.y, target.z+UnityEngine.Random.Range(-radius,radius));
	}
 
	public static string formatTime( float time ){
		var time2 = time;
		int hour 		= (int)(time2/3600);
		int minute 		= (int)((time2/60)%60);
		int second  	= (int)((time2)%60);
		return hour.ToString("00")+":"+minute.ToString("00")+":"+second.ToString("00");
	}
  
	public static string formatDateTime( float time ){
		var time2 = time;
		int day 		= (int)(time2/86400);
		int hour 		= (int)((time2/3600)%24);
		int minute 		= (int)((time2/60)%60);
		int second  	= (int)((time2)%60);
		return day.ToString("00d")+" "+hour.ToString("00")+":"+minute.ToString("00")+":"+second.ToString("00");
	}
 
	public static Component FindInParents(System.Type type, GameObject go){
		if (go == null) return null;
		Component comp = go.GetComponent(type);
		// Don't find it in the current game object? Check all parents
		if (comp == null){
			Transform t = go.transform.parent;
			// Traverse all parents
			while (t != null && comp == null){
				comp = t.gameObject.GetComponent(type);
				t = t.parent;
			}
		}
		return comp;
	}
 
	public static void randomizeArray(object[] arr) {
		for (var i = arr.Length - 1; i > 0; i--) {
			var r = UnityEngine.Random.Range(0,i+1);
			var tmp = arr[i];
			arr[i] = arr[r];
			arr[r] = tmp;
		}
	}
 
	public static Vector3 getColliderSize(Transform target, MiscColliderSize sizeType){
		var size = Vector3.zero;
		Collider collider = target.collider;
		if(!collider) collider = target.GetComponent(typeof(BoxCollider)) as BoxCollider;
		
		if(collider) {
			size = collider.bounds.size;
			if (sizeType == MiscColliderSize.XOnly){
				size.y = 0;
				size.z = 0;
			}
			if (sizeType == MiscColliderSize.YOnly){
				size.x = 0;
				size.z = 0;
			}
			if (sizeType == MiscColliderSize.ZOnly){
				size.x = 0;
				size.y = 0;
			}
		}
		return size;
	}
	
	public static void setLayers(GameObject obj, LayerMask layer){ // set layer in all childrens
		obj.layer = layer;
		foreach (Transform tr in obj.transform)
			setLayers(tr.gameObject, layer);
	}
	
	public static Vector3 vectorsMultiply(Vector3 v1, Vector3 v2){
		return new Vector3(v1.x * v2.x, v1.y * v2.y, v1.z * v2.z);
	}
	
	public static bool positionIn(Vector2 coor, Vector4 coors){
		if(coor.x <= coors.x || coor.y <= coors.y || coor.x >= coors.x+coors.z || coor.y >= coors.y+coors.w) return false;
		return true;
	}
	
	public static Vector3[] addVectorItem (Vector3[] source, Vector3 item) {
        Vector3[] result = new Vector3[source.Length+1];
     
        result[result.Length-1] = item;
        for (int i = 0; i < source.Length; i++)
            result[i] = source[i];
     
        return result;
    }
	
	public static bool touchIsLeftSide (Vector2 vec) {
		return (vec.x < Screen.width/3);
	}
 
	public static bool touchIsRightSide (Vector2 vec) {
		return (vec.x > Screen.width/3*2);
	}
 
	public static bool touchIsTop (Vector2 vec) {
		
		var center = new Vector2(Screen.width/2, Screen.height/2);
		
		var top = center+new Vector2(0, -5);
		var bottom = center+new Vector2(0, 5);
		var right = center+new Vector2(5, 0);
		var left = center+new Vector2(-5, 0);
		
		var d1 = Vector2.Distance(vec, top);
		var d2 = Vector2.Distance(vec, bottom);
		var d3 = Vector2.Distance(vec, right);
		var d4 = Vector2.Distance(vec, left);
		
		return Mathf.Min(d1,d2) == d1 && Mathf.Min(d1,d3) == d1 && Mathf.Min(d1,d4) == d1;
	}
 
	public static bool touchIsBottom (Vector2 vec) {
		
		var center = new Vector2(Screen.width/2, Screen.height/2);
		
		var top = center+new Vector2(0, -5);
		var bottom = center+new Vector2(0, 5);
		var right = center+new Vector2(5, 0);
		var left = center+new Vector2(-5, 0);
		
		var d1 = Vector2.Distance(vec, top);
		var d2 = Vector2.Distance(vec, bottom);
		var d3 = Vector2.Distance(vec, right);
		var d4 = Vector2.Distance(vec, left);
		
		return Mathf.Min(d2,d1) == d2 && Mathf.Min(d2,d3) == d2 && Mathf.Min(d2,d4) == d2;
	}
 
	public static bool touchIsRight (Vector2 vec) {
		
		var center = new Vector2(Screen.width/2, Screen.height/2);
		
		var top = center+new Vector2(0, -5);
		var bottom = center+new Vector2(0, 5);
		var right = center+new Vector2(5, 0);
		var left = center+new Vector2(-5, 0);
		
		var d1 = Vector2.Distance(vec, top);
		var d2 = Vector2.Distance(vec, bottom);
		var d3 = Vector2.Distance(vec, right);
		var d4 = Vector2.Distance(vec, left);
		
		return Mathf.Min(d3,d2) == d3 && Mathf.Min(d3,d1) == d3 && Mathf.Min(d3,d4) == d3;
	}
	
	
	public static bool touchIsLeft (Vector2 vec) {
		
		var center = new Vector2(Screen.width/2, Screen.height/2);
		
		var top = center+new Vector2(0, -5);
		var bottom = center+new Vector2(0, 5);
		var right = center+new Vector2(5, 0);
		var left = center+new Vector2(-5, 0);
		
		var d1 = Vector2.Distance(vec, top);
		var d2 = Vector2.Distance(vec, bottom);
		var d3 = Vector2.Distance(vec, right);
		var d4 = Vector2.Distance(vec, left);
		
		return Mathf.Min(d4,d2) == d4 && Mathf.Min(d4,d3) == d4 && Mathf.Min(d4,d1) == d4;
	}
	
 }
