/*
 * Keeps a scene-wide registry of path points and picks the neighbouring point a unit moves to
 * next. Awake publishes this instance and its arrays through static fields, so the static helpers
 * (Find, getNearestPoint, getPointsInRadius, getNextPoint, startSwitchFromPoint) only work after
 * some instance has run Awake. setConnection builds the graph by adding a link in each direction
 * between two points. getNextPoint walks that graph forward or in reverse, and at a dead end may
 * end the game through a castle. The instance getters collect towers, worker trees, switchers and
 * villages from the ins* containers.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
[ExecuteInEditMode]
public class PathPoints : MonoBehaviourExt
{
	public static int pointsCount = 0;
	/// <summary>
	/// Filled by Awake with every PathPoint component under this object. pointsCount mirrors its
	/// length.
	/// </summary>
	public static Component[] points;
	
	/// <summary>
	/// The last instance to run Awake. Static methods read allPoints through it, so calling them
	/// before any Awake throws a NullReferenceException.
	/// </summary>
	public static PathPoints _pathPoints;
	public static Transform pathPoints;
	
	/// <summary>
	/// Copied into allPoints only by Awake. Later edits to this list do not reach allPoints until
	/// Awake or onInspector runs again.
	/// </summary>
	public List<PathPoint> prevPoints = new List<PathPoint>();
	public PathPoint[] allPoints;
	
	public bool each2each;
	
	public bool insEdit;
	public GameObject insContainer;
	public GameObject insPointsContainer;
	public GameObject insSwitchersContainer;
	public GameObject insVillagesContainer;
	public GameObject insBotsContainer;
	public GameObject insTowersContainer;
	public int insPointsCount;
	public int insSwitchersCount;
	public int insVillagesCount;
	public int insBotsCount;
	public int insTowersCount;
	public int insWorkerPlacesCount;
	
	public PathPoint prevWaypoint;
	
	/// <summary>
	/// Found by tag on first request and then cached. Unity's == null is true for destroyed
	/// objects, so the tag search repeats after the cached point is destroyed.
	/// </summary>
	static private Transform lastPPoint;
	static private Transform firstPPoint;
	
	public virtual GameObject placePoint(Vector3 pos)
	{
		return this.placePoint(pos, string.Empty);
	}
	
	public virtual GameObject placePoint(Vector3 pos, string group)
	{
		return null;
	}

	/// <summary>
	/// Uses two passes with the same test: the first counts matches so the array has exact size,
	/// the second fills it. Changing the test in only one pass breaks the sizes. A tree passes when
	/// its village matches and its network mode is Off, OfflineOnly while offline, or OnlineOnly
	/// while online. For example, online with modes Off, OfflineOnly and OnlineOnly keeps the first
	/// and third. Each WorkerTree needs a NetworkSolutionMultiplayerObject on the same object, or
	/// reading nsmo.mode throws.
	/// </summary>
	public virtual WorkerTree[] getWorkerTrees( VillageMain villageMain )
	{
		var count = 0;
		var tree = null as WorkerTree;
		WorkerTree[] trees;
		NetworkSolutionMultiplayerObject nsmo = null;
		Component[] components = insTowersContainer.GetComponentsInChildren(typeof(WorkerTree));
		foreach( Component treeCom in components )
		{
			tree = treeCom as WorkerTree;
			nsmo = treeCom.GetComponent(typeof(NetworkSolutionMultiplayerObject)) as NetworkSolutionMultiplayerObject;
			if( villageMain == tree.villageMain && ( nsmo.mode == NetworkSolutionMultiplayerObject.Mode.Off 
			                                       || ( !NetworkSolutionView.onlineMode && nsmo.mode == NetworkSolutionMultiplayerObject.Mode.OfflineOnly )
			                                       || NetworkSolutionView.onlineMode == true && nsmo.mode == NetworkSolutionMultiplayerObject.Mode.OnlineOnly 
			                                       ) )
				count++;
		}
		trees = new WorkerTree[count];
		count = 0;
		foreach( Component treeCom in components )
		{
			tree = treeCom as WorkerTree;
			nsmo = treeCom.GetComponent(typeof(NetworkSolutionMultiplayerObject)) as NetworkSolutionMultiplayerObject;
			if( villageMain == tree.villageMain && ( nsmo.mode == NetworkSolutionMultiplayerObject.Mode.Off 
			                                       || ( !NetworkSolutionView.onlineMode && nsmo.mode == NetworkSolutionMultiplayerObject.Mode.OfflineOnly )
			                                       || NetworkSolutionView.onlineMode == true && nsmo.mode == NetworkSolutionMultiplayerObject.Mode.OnlineOnly 
			                                       ) )
			{
				trees[count] = tree;
				count++;
			}
		}
		return trees;
	}

	/// <summary>
	/// Same count-then-fill pattern as getWorkerTrees, but with no network-mode test. Passing null
	/// returns towers whose villageMain is null.
	/// </summary>
	public virtual BuildingPlace[] getTowers(VillageMain villageMain)
	{
		var count = 0;
		var tower = null as BuildingPlace;
		BuildingPlace[] towers;
		Component[] components = insTowersContainer.GetComponentsInChildren(typeof(BuildingPlace));
		foreach( Component towerCom in components )
		{
			tower = towerCom as BuildingPlace;
			if( villageMain == tower.villageMain )
			{
				count++;
			}
		}
		towers = new BuildingPlace[count];
		count = 0;
		foreach( Component towerCom in components )
		{
			tower = towerCom as BuildingPlace;
			if( villageMain == tower.villageMain )
			{
				towers[count] = tower;
				count++;
			}
		}
		return towers;
	}
	
	/// <summary>
	/// The casts cannot fail because the search is already filtered by type. Order follows the
	/// child search order of insSwitchersContainer.
	/// </summary>
	public virtual PathSwitcher[] getSwitchers()
	{
		Component[] objects = insSwitchersContainer.GetComponentsInChildren(typeof(PathSwitcher));
		PathSwitcher[] switchers = new PathSwitcher[objects.Length];
		int count = 0;
		foreach( Component obj in objects )
		{
			switchers[count] = obj as PathSwitcher;
			count++;
		}
		return switchers;
	}

	public virtual VillageMain[] getVillages()
	{
		Component[] objects = insVillagesContainer.GetComponentsInChildren(typeof(VillageMain));
		VillageMain[] villages = new VillageMain[objects.Length];
		int count = 0;
		foreach( Component obj in objects )
		{
			villages[count] = obj as VillageMain;
			count++;
		}
		return villages;
	}
	
	/// <summary>
	/// Appends currentPoint to prevPoint.nextPoint and prevPoint to currentPoint.prevPoint by
	/// copying each array into one a slot longer, then syncs the size fields. Example: nextPoint
	/// [A] becomes [A, current]. Calling it twice for the same pair adds the link twice. prevPoint
	/// loses its tag, unless each2each is false and it has no predecessors, in which case it is
	/// tagged FirstPathPoint.
	/// </summary>
	public static void  setConnection (PathPoint prevPoint, PathPoint currentPoint, bool each2each)
	{
		prevPoint.tag = "Untagged";
		if (!each2each)
		{
			if (prevPoint.prevPoint.Length == 0)
			{
				prevPoint.tag = "FirstPathPoint";
			}
		}
		// The old arrays must be held before the fields are replaced, or their contents would be
		// lost.
		Transform[] prevPrev = currentPoint.prevPoint;
		Transform[] prevNext = prevPoint.nextPoint;
		currentPoint.prevPoint = new Transform[currentPoint.prevPoint.Length + 1];
		prevPoint.nextPoint = new Transform[prevPoint.nextPoint.Length + 1];
		for (int i = 0; i < prevPrev.Length; i++)
		{
			currentPoint.prevPoint[i] = prevPrev[i];
		}
		for (int i = 0; i < prevNext.Length; i++)
		{
			prevPoint.nextPoint[i] = prevNext[i];
		}
		currentPoint.prevPoint[currentPoint.prevPoint.Length - 1] = prevPoint.transform;
		prevPoint.nextPoint[prevPoint.nextPoint.Length - 1] = currentPoint.transform;
		currentPoint.prevPointSize = currentPoint.prevPoint.Length;
		prevPoint.nextPointSize = prevPoint.nextPoint.Length;
	}
	
	public static void startSwitchFromPoint( PathPoint p )
	{
		_pathPoints.prevWaypoint = p;
	}

	/// <summary>
	/// Re-running Awake refreshes the static registry and allPoints after inspector edits.
	/// </summary>
	public virtual void onInspector()
	{
		this.Awake();
	}

	/// <summary>
	/// allPoints comes from prevPoints, not from the child search that fills points, so the two can
	/// differ.
	/// </summary>
	public override void  Awake ()
	{
		_pathPoints = null;
		points = null;
		_pathPoints = this;
		pathPoints = transform;
		points = GetComponentsInChildren(typeof(PathPoint));
		pointsCount = points.Length;
		allPoints = prevPoints.ToArray();
	}
	
	/// <summary>
	/// Linear scan over allPoints by GameObject name. Returns the first match, or null when none
	/// matches.
	/// </summary>
	public static Transform Find (string ppName)
	{
		int i = 0;
		int size = _pathPoints.allPoints.Length;
		Transform ppTr = null;
		while (i < size)
		{
			if (_pathPoints.allPoints[i].gameObject.name == ppName)
			{
				ppTr = _pathPoints.allPoints[i].transform;
				break;
			}
			i++;
		}
		return ppTr;
	}
	
	public static Transform getLastPoint ()
	{
		if (lastPPoint == null)
		{
			GameObject tmpLastPPoint = GameObject.FindWithTag("LastPathPoint");
			if (tmpLastPPoint != null)
			{
				lastPPoint = tmpLastPPoint.transform;
			}
			tmpLastPPoint = null;
		}
		return lastPPoint;
	}
	
	public static Transform getFirstPoint ()
	{
		if (firstPPoint == null)
		{
			GameObject tmpFirstPPoint = GameObject.FindWithTag("FirstPathPoint");
			if (tmpFirstPPoint != null)
			{
				firstPPoint = tmpFirstPPoint.transform;
			}
			tmpFirstPPoint = null;
		}
		return firstPPoint;
	}


	/// <summary>
	/// A transform without a PathPoint waits 0. Otherwise the wait is a random value between
	/// waitFrom and waitTo.
	/// </summary>
	public static float getPointWaitTime (Transform point)
	{
		PathPoint targetPoint = (point.GetComponent(typeof(PathPoint)) as PathPoint);
		return targetPoint ? Random.Range(targetPoint.waitFrom, targetPoint.waitTo) : 0;
	}

	/// <summary>
	/// Skips null and neutral points. The strict &lt; keeps the earlier point on equal distances.
	/// Returns null if no point qualifies.
	/// </summary>
	public static Transform getNearestPoint (Vector3 position, bool reverse)
	{
		Transform target = null;
		float nearestTargetDistance = float.MaxValue;
		float distanceBetween = 0;
		PathPoint[] allPoints = _pathPoints.allPoints;
		int length = allPoints.Length;
		for (int i = 0; i < length; i++)
		{
			if (allPoints[i] != null && allPoints[i].neutral == false)
			{
				distanceBetween = Vector3.Distance(position, allPoints[i].transform.position);
				if (distanceBetween < nearestTargetDistance)
				{
					nearestTargetDistance = distanceBetween;
					target = allPoints[i].transform;
				}
			}
		}
		return target;
	}

	/// <summary>
	/// The radius is inclusive. Unlike getNearestPoint, neutral points are included.
	/// </summary>
	public static Transform[] getPointsInRadius( Vector3 position, float radius )
	{
		List<Transform> points = new List<Transform>();
		PathPoint[] allPoints = _pathPoints.allPoints;
		int length = allPoints.Length;
		for (int i = 0; i < length; i++)
		{
			if( allPoints[i] != null && Vector3.Distance( position, allPoints[i].transform.position ) <= radius )
			{
				points.Add( allPoints[i].transform );
			}
		}
		return points.ToArray();
	}

	public static Transform getPrevPoint (Transform currentPoint, bool reverse, int roadId)
	{
		return null;
	}


	/// <summary>
	/// Same as the full overload with calcWin true, so reaching a dead end can end the game.
	/// </summary>
	public static Transform getNextPoint (Transform currentPointTr, bool reverse, int roadId, int playerId, Transform prevPointTr, int unitCost, int castleCount)
	{
		return getNextPoint( true, currentPointTr, reverse, roadId, playerId, prevPointTr, unitCost, castleCount );
	}

	/// <summary>
	/// Picks the index of the link to follow in the chosen direction. A non-bot at a switcher, or
	/// given roadId &gt; 0, uses roadId as a 1-based index (roadId 2 gives index 1) or else the
	/// switcher value. Bots use getSwitcherBotValue and may restart in the point's own direction.
	/// An index past the end falls back to 0: with 2 links and roadId 5, value 4 becomes 0. Returns
	/// the neighbour, or null at a dead end. currentPointTr itself is returned only when it has no
	/// PathPoint.
	/// </summary>
	public static Transform getNextPoint ( bool calcWin, Transform currentPointTr, bool reverse, int roadId, int playerId, Transform prevPointTr, int unitCost, int castleCount)
	{
		Transform target = currentPointTr;
		PathPoint currentPoint = (currentPointTr.GetComponent(typeof(PathPoint)) as PathPoint);
		if (!currentPoint) { return currentPointTr; }
		// Runs before the direction is chosen. The bot restart calls this method again, so
		// catchPoint runs a second time for the same point.
		currentPoint.catchPoint( playerId, reverse, currentPointTr, prevPointTr );
		int value = 0;
		bool moveToPoint = false;
		if (reverse == true)
		{
			if (currentPoint.prevPoint.Length > 0)
			{
				if ( !Players.isBot( playerId ) && ( currentPoint.switcher != null || roadId > 0 ) )
				{
					if (roadId > 0)
					{
						value = roadId - 1;
					}
					else
					{
						value = currentPoint.getSwitcherValue( currentPoint.prevPoint.Length );
					}
				}
				else
				{
					value = currentPoint.getSwitcherBotValue( currentPoint.prevPoint.Length );
					if( currentPoint.refreshReverse == true && currentPoint.reverse != reverse )
					{
						return getNextPoint( calcWin, currentPointTr, currentPoint.reverse, roadId, playerId, prevPointTr, unitCost, castleCount );
					}
				}
				if (currentPoint.prevPoint.Length - 1 < value)
				{
					value = 0;
				}
				moveToPoint = true;
				target = currentPoint.prevPoint[value];
			}
		}
		else if (currentPoint.nextPoint.Length > 0)
		{
			if ( !Players.isBot( playerId ) && ( currentPoint.switcher != null || roadId > 0 ) )
			{
				if (roadId > 0)
				{
					value = roadId - 1;
				}
				else
				{
					value = currentPoint.getSwitcherValue( currentPoint.nextPoint.Length );
				}
			}
			else
			{
				value = currentPoint.getSwitcherBotValue( currentPoint.nextPoint.Length );
				if( currentPoint.refreshReverse == true && currentPoint.reverse != reverse )
				{
					return getNextPoint( calcWin, currentPointTr, currentPoint.reverse, roadId, playerId, prevPointTr, unitCost, castleCount );
				}
			}
			if (currentPoint.nextPoint.Length - 1 < value)
			{
				value = 0;
			}
			moveToPoint = true;
			target = currentPoint.nextPoint[value];
		}
		// At a dead end with calcWin, a reverse walk checks castle1 and a forward walk checks
		// castle2. Only the local player's unit can trigger endGame, and only when unitInside
		// returns true. Null is returned either way.
		if( moveToPoint == false && calcWin == true )
		{
			if( reverse == true )
			{
				if( Players.castle1 != null && NetworkSolutionMain.isMe( playerId ) == true && Players.castle1.unitInside( playerId, unitCost, castleCount ) == true ) Players.endGame(playerId);
			}
			else
			{
				if( Players.castle2 != null && NetworkSolutionMain.isMe( playerId ) == true && Players.castle2.unitInside( playerId, unitCost, castleCount ) == true ) Players.endGame(playerId);
			}
			return null;
		}
		else
		{
			if( moveToPoint == false && calcWin == false ) target = null;
			return target;
		}
	}

	/// <summary>
	/// Looks two links ahead, using the same index rules at each hop. Bot-style random picks apply
	/// in reverse only when playerId is not 2; the forward branch ignores playerId. Returns null
	/// when either hop has no link or the middle point lacks a PathPoint.
	/// </summary>
	public static Transform getNextPoint2 (Transform currentPointTr, bool reverse, int roadId, int playerId)
	{
		PathPoint prevPathPoint;
		Transform target = null;
		PathPoint currentPoint = (currentPointTr.GetComponent(typeof(PathPoint)) as PathPoint);
		if (!currentPoint) { return null; }
		int value = 0;
		if (reverse == true)
		{
			if (currentPoint.prevPoint.Length > 0)
			{
				if (playerId != 2 && (currentPoint.switcher != null || roadId > 0))
				{
					if (roadId > 0)
					{
						value = roadId - 1;
					}
					else
					{
						value = currentPoint.getSwitcherValue( currentPoint.prevPoint.Length );
					}
				}
				else
				{
					// The integer Random.Range excludes its maximum, so random picks are always in
					// range; the <= check below matters for roadId and switcher values.
					value = UnityEngine.Random.Range(0, currentPoint.prevPoint.Length);
				}
				if (currentPoint.prevPoint.Length <= value)
				{
					value = 0;
				}
				prevPathPoint = (currentPoint.prevPoint[value].GetComponent(typeof(PathPoint)) as PathPoint);
				if (!prevPathPoint)
				{
					return null;
				}
				if (prevPathPoint.prevPoint.Length > 0)
				{
					if (playerId != 2 && (prevPathPoint.switcher != null || roadId > 0))
					{
						if (roadId > 0)
						{
							value = roadId - 1;
						}
						else
						{
							value = prevPathPoint.getSwitcherValue( prevPathPoint.prevPoint.Length );
						}
					}
					else
					{
						value = Random.Range(0, prevPathPoint.prevPoint.Length);
					}
					if (prevPathPoint.prevPoint.Length <= value)
					{
						value = 0;
					}
					target = prevPathPoint.prevPoint[value];
				}
			}
		}
		else if (currentPoint.nextPoint.Length > 0)
		{
			if ((currentPoint.switcher != null || roadId > 0))
			{
				if (roadId > 0)
				{
					value = roadId - 1;
				}
				else
				{
					value = currentPoint.getSwitcherValue( currentPoint.nextPoint.Length );
				}
			}
			else
			{
				value = Random.Range(0, currentPoint.nextPoint.Length);
			}
			if (currentPoint.nextPoint.Length <= value)
			{
				value = 0;
			}
			var nextPathPoint = (currentPoint.nextPoint[value].GetComponent(typeof(PathPoint)) as PathPoint);
			if (!nextPathPoint)
			{
				return null;
			}
			if (nextPathPoint.nextPoint.Length > 0)
			{
				if ((nextPathPoint.switcher != null || roadId > 0))
				{
					if (roadId > 0)
					{
						value = roadId - 1;
					}
					else
					{
						value = nextPathPoint.getSwitcherValue( nextPathPoint.nextPoint.Length );
					}
				}
				else
				{
					value = Random.Range(0, nextPathPoint.nextPoint.Length);
				}
				if (nextPathPoint.nextPoint.Length <= value)
				{
					value = 0;
				}
				target = nextPathPoint.nextPoint[value];
			}
		}
		return target;
	}
	
	public override void  Main (){}
}

/// <summary>
/// Serializable so that a points array can be stored as a nested field of other serialized
/// components.
/// </summary>
[System.Serializable]
public class PathSwitcherPoints
{
	public PathPoint[] points;
}
