/*
 * Static helpers for units. They cover squared distances for cheap range tests, toggling every
 * behaviour under an object, random points and array shuffling, and time strings. Others search up
 * the hierarchy, measure collider sizes, set layers recursively and classify a screen position by
 * side or by its direction from the centre. They keep no state and read the screen size at call
 * time where they use it.
 */
using UnityEngine;
using System;
 
[System.Serializable]
public class Misc{
 
	public static Vector3 Vector3Max = new Vector3(3000,3000,3000);
  
	/// <summary>
	/// Squared length avoids a square root, so compare it against a squared radius. (0,5,0) to
	/// (3,-2,4) gives 9+16 = 25, with height ignored.
	/// </summary>
	public static float SqrDistanceXZ (Vector3 v1, Vector3 v2){  
		return (new Vector2(v2.x-v1.x, v2.z-v1.z)).sqrMagnitude;
	}
  
	public static float SqrDistance (Vector3 v1, Vector3 v2){  
		return (new Vector3(v2.x-v1.x, v2.y-v1.y, v2.z-v1.z)).sqrMagnitude;
	}
  
	public static void StartWidgets (GameObject obj){
		// Passing true includes inactive children, and the object's own behaviours are included as
		// well.
		foreach (MonoBehaviour behaviour in obj.GetComponentsInChildren(typeof(MonoBehaviour), true))
			behaviour.enabled = true;
	}
  
	public static void StopWidgets (GameObject obj){
		foreach (MonoBehaviour behaviour in obj.GetComponentsInChildren(typeof(MonoBehaviour), true))
			behaviour.enabled = false;
	}
  
	public static Vector3 randomVector3(Vector3 target, float radius){
		// The offset lies in a square of side 2*radius on the XZ plane, and y stays at the
		// target's height.
		return new Vector3(target.x+UnityEngine.Random.Range(-radius,radius), target.y, target.z+UnityEngine.Random.Range(-radius,radius));
	}
 
	public static string formatTime( float time ){
		// 3725.9 seconds gives 1 h, 62 % 60 = 2 min and 5 s, so "01:02:05". Hours above 99 print
		// with more digits.
		int hour 		= (int)(time/3600);
		int minute 		= (int)((time/60)%60);
		int second  	= (int)((time)%60);
		return hour.ToString("00")+":"+minute.ToString("00")+":"+second.ToString("00");
	}
  
	public static string formatDateTime( float time ){
		// "00d" pads the day to two digits and adds a literal d, so 90061 seconds gives "01d
		// 01:01:01".
		int day 		= (int)(time/86400);
		int hour 		= (int)((time/3600)%24);
		int minute 		= (int)((time/60)%60);
		int second  	= (int)((time)%60);
		return day.ToString("00d")+" "+hour.ToString("00")+":"+minute.ToString("00")+":"+second.ToString("00");
	}
 
	/// <summary>
	/// Returns the component on go itself if present, otherwise the one on the nearest ancestor
	/// that has it, or null.
	/// </summary>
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
 
	/// <summary>
	/// Fisher–Yates shuffle in place. The integer Range excludes its maximum, so j falls in 0..i.
	/// Arrays of 0 or 1 items are unchanged.
	/// </summary>
	public static void randomizeArray(object[] arr) {
		for (var i = arr.Length - 1; i > 0; i--) {
			var j = UnityEngine.Random.Range(0,i+1);
			var swapped = arr[i];
			arr[i] = arr[j];
			arr[j] = swapped;
		}
	}
 
	public static Vector3 getColliderSize(Transform target, MiscColliderSize sizeType){
		var size = Vector3.zero;
		// Bounds are world-space and axis-aligned, so rotation can enlarge them. Without a
		// collider, the result is Vector3.zero.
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
		// Recurses through every descendant, depth first.
		foreach (Transform tr in obj.transform)
			setLayers(tr.gameObject, layer);
	}
	
	public static Vector3 vectorsMultiply(Vector3 v1, Vector3 v2){
		return new Vector3(v1.x * v2.x, v1.y * v2.y, v1.z * v2.z);
	}
	
	public static bool positionIn(Vector2 point, Vector4 rect){
		// rect is (x, y, width, height), and the tests are strict, so a point on an edge counts as
		// outside. With rect (10,10,100,50), (10,20) is false and (60,30) is true.
		if(point.x <= rect.x || point.y <= rect.y || point.x >= rect.x+rect.z || point.y >= rect.y+rect.w) return false;
		return true;
	}
	
	public static Vector3[] addVectorItem (Vector3[] source, Vector3 item) {
        // Builds a new array one longer with item last; source is not changed.
        Vector3[] result = new Vector3[source.Length+1];
     
        result[result.Length-1] = item;
        for (int i = 0; i < source.Length; i++)
            result[i] = source[i];
     
        return result;
    }
	
	/// <summary>
	/// Integer division: on a 1000-wide screen, left is x &lt; 333 and right is x &gt; 666, so the
	/// middle third belongs to neither.
	/// </summary>
	public static bool touchIsLeftSide (Vector2 vec) {
		return (vec.x < Screen.width/3);
	}
 
	public static bool touchIsRightSide (Vector2 vec) {
		return (vec.x > Screen.width/3*2);
	}
 
	/// <summary>
	/// Each reference point sits 5 pixels from the centre, and the position counts as top when that
	/// point is nearest. Ties count for every tied direction, so the exact centre passes all four
	/// tests.
	/// </summary>
	public static bool touchIsTop (Vector2 vec) {
		
		var center = new Vector2(Screen.width/2, Screen.height/2);
		
		var top = center+new Vector2(0, -5);
		var bottom = center+new Vector2(0, 5);
		var right = center+new Vector2(5, 0);
		var left = center+new Vector2(-5, 0);
		
		var toTop = Vector2.Distance(vec, top);
		var toBottom = Vector2.Distance(vec, bottom);
		var toRight = Vector2.Distance(vec, right);
		var toLeft = Vector2.Distance(vec, left);
		
		return Mathf.Min(toTop,toBottom) == toTop && Mathf.Min(toTop,toRight) == toTop && Mathf.Min(toTop,toLeft) == toTop;
	}
 
	/// <summary>
	/// Same test as touchIsTop, with the bottom point as the one that must be nearest.
	/// </summary>
	public static bool touchIsBottom (Vector2 vec) {
		
		var center = new Vector2(Screen.width/2, Screen.height/2);
		
		var top = center+new Vector2(0, -5);
		var bottom = center+new Vector2(0, 5);
		var right = center+new Vector2(5, 0);
		var left = center+new Vector2(-5, 0);
		
		var toTop = Vector2.Distance(vec, top);
		var toBottom = Vector2.Distance(vec, bottom);
		var toRight = Vector2.Distance(vec, right);
		var toLeft = Vector2.Distance(vec, left);
		
		return Mathf.Min(toBottom,toTop) == toBottom && Mathf.Min(toBottom,toRight) == toBottom && Mathf.Min(toBottom,toLeft) == toBottom;
	}
 
	/// <summary>
	/// A position equally near the right point and another point passes both tests.
	/// </summary>
	public static bool touchIsRight (Vector2 vec) {
		
		var center = new Vector2(Screen.width/2, Screen.height/2);
		
		var top = center+new Vector2(0, -5);
		var bottom = center+new Vector2(0, 5);
		var right = center+new Vector2(5, 0);
		var left = center+new Vector2(-5, 0);
		
		var toTop = Vector2.Distance(vec, top);
		var toBottom = Vector2.Distance(vec, bottom);
		var toRight = Vector2.Distance(vec, right);
		var toLeft = Vector2.Distance(vec, left);
		
		return Mathf.Min(toRight,toBottom) == toRight && Mathf.Min(toRight,toTop) == toRight && Mathf.Min(toRight,toLeft) == toRight;
	}
	
	
	/// <summary>
	/// Mirror of touchIsRight, using the left point 5 pixels from the centre.
	/// </summary>
	public static bool touchIsLeft (Vector2 vec) {
		
		var center = new Vector2(Screen.width/2, Screen.height/2);
		
		var top = center+new Vector2(0, -5);
		var bottom = center+new Vector2(0, 5);
		var right = center+new Vector2(5, 0);
		var left = center+new Vector2(-5, 0);
		
		var toTop = Vector2.Distance(vec, top);
		var toBottom = Vector2.Distance(vec, bottom);
		var toRight = Vector2.Distance(vec, right);
		var toLeft = Vector2.Distance(vec, left);
		
		return Mathf.Min(toLeft,toBottom) == toLeft && Mathf.Min(toLeft,toRight) == toLeft && Mathf.Min(toLeft,toTop) == toLeft;
	}
	
 }
