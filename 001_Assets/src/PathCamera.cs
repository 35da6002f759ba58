/*
 * Keeps a camera transform inside a four-corner region, built from either the main or the zoom set
 * of path transforms, and tilts it to match. correctPosition locks each drag offset to one axis
 * and passes the result to setPosition. setPosition projects the point into the region and blends
 * the corner rotations. The result is applied at once or handed to Update for a half-second blend.
 * init caches the corner positions lazily and publishes the static instance, so isZoom needs some
 * path call to have run first.
 */
using UnityEngine;

[System.Serializable]
public class PathCamera : IgnoreTime {

	private Transform[] path;
	private Vector3[] pathVector;

	public Transform[] pathZoom;
	private Vector3[] pathVectorZoom;

	public Transform[] pathMain;
	private Vector3[] pathVectorMain;

	bool setMain = false;
	bool setZoom = false;

	Vector3 line1Pos;
	Vector3 line2Pos;
	Vector3 curLinePos;

	/// <summary>
	/// State of the blend that Update runs. notImmZoom marks a blend caused by switching between
	/// main and zoom paths, and onDragBegin does not cancel such a blend.
	/// </summary>
	private float notImmTimer = 0;
	private Transform notImmTr = null;
	private Vector3 notImmStartPosition = Vector3.zero;
	private Vector3 notImmEndPosition = Vector3.zero;
	private Quaternion notImmStartRotation;
	private Quaternion notImmEndRotation;
	private bool notImmStarted = false;
	private bool notImmZoom = false;

	private Vector3 offsetSide = Vector3.zero;
	private bool initedOffsetSide = false;

	Vector3 curPath1;
	Vector3 curPath2;

	private bool inited = false;
	[System.NonSerialized]
	public static PathCamera instance;

	/// <summary>
	/// Corner positions are cached only once, so moving the corners later does not change
	/// getStartPoint or getEndPoint. calcRotationSetPositionY still reads the live positions.
	/// </summary>
	void init() {
		if (inited) return;
		inited = true;
		instance = this;

		pathVectorMain = new Vector3[pathMain.Length];
		pathVectorZoom = new Vector3[pathZoom.Length];
		for (int i=0;i<pathMain.Length;++i)
			pathVectorMain[i] = pathMain[i].position;
		for (int i=0;i<pathZoom.Length;++i)
			pathVectorZoom[i] = pathZoom[i].position;
	}

	public static bool isZoom() {
		return (instance.setZoom && !instance.setMain);
	}

	public virtual bool isZooming()
	{
		return notImmZoom;
	}

	public override void Update() {
		if (App.isGameEnds()) return;

		if (notImmStarted) {
			// notImmTimer reaches 1 when realTimeDelta, which is reset as the blend starts,
			// reaches 0.5. The transform is then snapped to the exact end pose and both flags are
			// cleared.
			notImmTimer = realTimeDelta / 0.5f;
			notImmTr.position = Vector3.Lerp(notImmStartPosition, notImmEndPosition, notImmTimer);
			notImmTr.rotation = Quaternion.Lerp(notImmStartRotation, notImmEndRotation, notImmTimer);
			GlobalEventsExt.OnCameraRotationEvent();
			if (notImmTimer >=1) {
				notImmStarted = false;
				notImmZoom = false;
				notImmTr.position = notImmEndPosition;
				notImmTr.rotation = notImmEndRotation;
			}
		}
	}

	public virtual void onDragBegin()
	{
		// A blend from a path switch survives a new drag. Otherwise the blend is cancelled and the
		// next offset chooses its axis afresh.
		if (!notImmZoom) {
			notImmStarted = false;
			initedOffsetSide = false;
		}
	}

	public virtual Vector3 getStartPoint()
	{
		init();
		return pathVectorMain[0];
	}

	public virtual Vector3 getEndPoint()
	{
		init();
		return pathVectorMain[1];
	}

	public virtual bool setMainPath() {
		init();
		path = pathMain;
		pathVector = pathVectorMain;
		bool retVal = false;
		// Returns true only when switching away from the zoom path, which also marks the change so
		// a drag cannot cancel it. Clearing offsetSide.z makes the next projection recompute
		// line1Pos.
		if(setZoom)
		{
			retVal = true;
			notImmZoom = true;
		}
		offsetSide.z = 0;
		setZoom = false;
		setMain = true;
		return retVal;
	}

	public virtual bool setZoomPath() {
		init();
		path = pathZoom;
		pathVector = pathVectorZoom;
		bool retVal = false;
		if(setMain)
		{
			retVal = true;
			notImmZoom = true;
		}
		offsetSide.z = 0;
		setZoom = true;
		setMain = false;
		return retVal;
	}

	void checkPathType() {
		if (!setZoom && !setMain)
			setMainPath();
	}

	Vector3 correctOffset(Vector3 offset) {
		// The first offset after a reset picks the dominant axis and keeps it. For (3,0,1) z is
		// dropped, for (1,0,3) x is dropped, and a tie keeps x.
		if (!initedOffsetSide) {
			initedOffsetSide = true;
			offsetSide = Vector3.one;
			if (Mathf.Abs (offset.x) >= Mathf.Abs (offset.z))
				offsetSide.z = 0;
			if (Mathf.Abs (offset.z) > Mathf.Abs (offset.x))
				offsetSide.x = 0;
		}
		offset = Misc.vectorsMultiply(offset, offsetSide);
		
		return offset;
	}

	public virtual void correctPosition(Transform tr, Vector3 offset)
	{
		checkPathType();
		offset = correctOffset(offset);
		Vector3 pos = tr.position;
		pos.x += offset.x;
		pos.z += offset.z;
		setPosition(tr, pos);
	}

	public virtual void setPosition(Transform tr, Vector3 position)
	{
		checkPathType();
		setPosition(tr, position, true);
	}

	public virtual void setPosition(Transform tr, Vector3 position, bool imm)
	{
		if (App.isGameEnds()) return;
		if (imm) {
			notImmStarted = false;
			tr.rotation = calcRotationSetPositionY (tr, position);
			GlobalEventsExt.OnCameraRotationEvent();
		} else {
			notImmTr = tr;
			notImmStartPosition = tr.position;
			notImmStartRotation = tr.rotation;
			notImmEndRotation = calcRotationSetPositionY (null, position);
			resetRealTimeDelta();
			notImmTimer = 0;
			notImmStarted = true;
		}
	}

	float calculatedNormalize = -1;
	float lastNormalize = 0;
	
	Quaternion calcRotationSetPositionY(Transform tr, Vector3 pos) {
		Quaternion retVal = new Quaternion();

		// line1Pos is the point on edge 0–1 nearest to pos. It is kept between calls while the z
		// axis is active.
		if (offsetSide.z == 0 || line1Pos == Vector3.zero)
			line1Pos = closestPointOnLine(path[0].position, path[1].position, pos);
		
		// Cross-section of the region at the last computed depth. While calculatedNormalize is
		// still -1, Lerp clamps it to 0, so the cross-section is edge 0–1 itself.
		curPath1 = Vector3.Lerp(path[1].position,path[2].position, calculatedNormalize);
		curPath2 = Vector3.Lerp(path[0].position,path[3].position, calculatedNormalize);
		curLinePos = closestPointOnLine(curPath2, curPath1, pos);
		
		// How far across the cross-section pos lies. It picks the matching point on edge 3–2 and
		// the rotation taken from each edge.
		float curNormalize = calcNormalize(curPath2, curPath1, curLinePos);

		line2Pos = Vector3.Lerp(path[3].position, path[2].position, curNormalize);

		Quaternion r1 = findRotation(path[0], path[1], line1Pos, curNormalize);
		Quaternion r2 = findRotation(path[3], path[2], line2Pos, curNormalize);

		// Depth is recomputed only on the first call or while x is locked out. It is forced to 0
		// at or before line1Pos in z, and to 1 at or beyond line2Pos.
		if (offsetSide.x == 0 || calculatedNormalize == -1) {
			calculatedNormalize = calcNormalize(line1Pos,line2Pos,pos);
			if (pos.z <= line1Pos.z) calculatedNormalize = 0;
			if (pos.z >= line2Pos.z) calculatedNormalize = 1;
		}
		
		retVal = Quaternion.Lerp(r1,r2,calculatedNormalize);
		
		Vector3 endPos = Vector3.Lerp(line1Pos, line2Pos, calculatedNormalize);
		// A null transform means a blend is being prepared, so the target is stored for Update
		// instead of applied.
		if (tr == null)
			notImmEndPosition = endPos;
		else
			tr.position = endPos;

		return retVal;
	}
	
	Quaternion findRotation(Transform p1, Transform p2, Vector3 point, float norm) {
		float n = norm;
		if (norm == -1)
			n = calcNormalize(p1, p2, point);
		lastNormalize = n;
		return Quaternion.Lerp(p1.localRotation, p2.transform.localRotation, lastNormalize);
	}

	float calcNormalize(Transform p1, Transform p2, Vector3 point) {
		return calcNormalize(p1.position, p2.position, point);
	}

	float calcNormalize(Vector3 p1, Vector3 p2, Vector3 point) {
		// Ratio of straight-line distances rather than a projection, so it is never negative and
		// can exceed 1. With p1=(0,0,0), p2=(10,0,0) and point=(4,3,0) it gives 5/10 = 0.5.
		float summa = (Vector3.Distance(point, p1)) * 100 / Vector3.Distance(p1, p2);
		return (summa / 100);
	}
	
	Vector3 closestPointOnLine(Vector3 vA, Vector3 vB, Vector3 vPoint) {
		// Clamped projection onto the segment. With A=(0,0,0) and B=(10,0,0), P=(4,5,0) gives
		// (4,0,0), P=(-2,1,0) gives A, and P=(12,1,0) gives B.
		var vPoint2P = vPoint - vA;
		var vA2B = (vB - vA).normalized;
		var distanceA2B = Vector3.Distance(vA, vB);
		var dotProduct = Vector3.Dot(vA2B, vPoint2P);
		if (dotProduct <= 0) {
			return vA;
		}
		else if (dotProduct >= distanceA2B) {
			return vB;
		}
		else {
			var vPoint2Line = vA2B * dotProduct;
			var vClosestPoint = vA + vPoint2Line;
			return vClosestPoint;
		}
	}
}
