/*
 * Runs a unit's or tower's per-frame behaviour through nested helper objects (targets, search,
 * movement, orders), each holding a back-reference to this UnitMover and calling the others
 * through it. init or lastInit starts the helpers, copies stats into props through
 * applyPropertiesRPC, and sets the loaded and started flags. Update does nothing until both flags
 * are set. On the owning player's machine Update runs worker orders, a throttled target search and
 * movement, then picks an animation from state. On other machines it only steers the NavMeshAgent
 * toward the networked target. New destinations and state changes reach other players through
 * sendPosition.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Boo.Lang;


[Serializable]
public class UnitMover : MonoBehaviourExt
{
    /// <summary>
    /// Chooses how the unit moves. None turns off the chase and path moves in movement.update.
    /// NavMeshAgent makes movement.start add and configure an agent.
    /// </summary>
    [SerializeField]
    public UnitMoverMovementType movementType;
    /// <summary>
    /// Native makes getPathPoint follow PathPoints waypoints directly; any other value walks the
    /// path arrays and lets moveTarget ask for the next point.
    /// </summary>
    [SerializeField]
    public PathfindingType pathfindingType;
    [SerializeField]
    public UnitMoverTargets targets = new UnitMoverTargets();
    [SerializeField]
    public UnitMoverProperties props = new UnitMoverProperties();
    [SerializeField]
    public UnitMoverSearch search = new UnitMoverSearch();
    [SerializeField]
    public UnitMoverMovement movement = new UnitMoverMovement();
    [SerializeField]
    public UnitMoverOrders orders = new UnitMoverOrders();
    /// <summary>
    /// Backing field for state; the property setter returns early when the value is unchanged.
    /// </summary>
    [SerializeField]
    private UnitMoverState _state;
    /// <summary>
    /// Filled in lastInit from the owner's player id.
    /// </summary>
    [SerializeField]
    public LayerMask unitLayerMask;
    /// <summary>
    /// Mask passed to Physics.OverlapSphere in the target search; for workers lastInit points it at
    /// the worker tree layer instead of enemies.
    /// </summary>
    [SerializeField]
    public LayerMask enemyLayerMask;
    /// <summary>
    /// Cached in Awake so later reads avoid the transform property lookup.
    /// </summary>
    [SerializeField]
    public Transform tr;
    [SerializeField]
    public NavMeshAgent navMesh;
    [SerializeField]
    public UnitMain main;
    /// <summary>
    /// Set by apply, play and teleportRPC, cleared by stop, reset and during teleportRPC; Update
    /// does nothing while it is false.
    /// </summary>
    private bool started = false;
    private bool freezed = false;
    /// <summary>
    /// Stays false until applyPropertiesRPC finishes, so Update waits for stats such as ranges and
    /// speed to be copied first.
    /// </summary>
    private bool loaded = false;
    /// <summary>
    /// Set while a _hide coroutine keeps the unit hidden; show clears it.
    /// </summary>
    private bool hided = false;
    /// <summary>
    /// Ice block instance parented to the unit while frozen; the freeze setter creates it once and
    /// destroys it on unfreeze, and OnEnable removes a leftover one.
    /// </summary>
    private GameObject specialIceBlock;
    /// <summary>
    /// The counter goes 1, 2, 3 without searching and reaches 4, which is greater than
    /// updateCounterMax, so the target search runs on every fourth eligible frame and the counter
    /// drops back to 0.
    /// </summary>
    private int updateCounter = 0;
    private int updateCounterMax = 3;
    public float manualTime = 0;
    
    public int reloadSlot = 0;

    /// <summary>
    /// The old* values hold what sendPosition last sent, so a repeat of the same target, instance
    /// and state sends nothing.
    /// </summary>
    private UnitMoverState oldState = UnitMoverState.WaitForGroup;
    private Vector3 oldTarget = Vector3.zero;
    private UnitInstance oldInstance;
    private float nextSyncTime;

    
    /// <summary>
    /// Unit stats copied in by applyPropertiesRPC. Each range setter also stores the squared range,
    /// so distance checks can compare squared distances and skip square roots.
    /// </summary>
    [Serializable]
    public class UnitMoverProperties
    {
        /// <summary>
        /// Height and radius are copied onto the NavMeshAgent in applyPropertiesRPC.
        /// </summary>
        public float colliderHeight = 6f;
        public float colliderRadius = 2f;
        /// <summary>
        /// Road id passed to every PathPoints lookup so the unit stays on its own road.
        /// </summary>
        public int roadId;
        public float speed = 0;
        public float acceleration = 0;
        public float angularSpeed = 0;
        public string[] idleAnimations;
        public string[] movingAnimations;
        public string[] attackAnimations;
        /// <summary>
        /// Playback speeds passed to main.playAnimation by playAnimationByState for each animation
        /// set.
        /// </summary>
        public float idleAnimationsSpeed = 5f;
        public float movingAnimationsSpeed = 6f;
        public float attackAnimationsSpeed = 4f;
        
        /// <summary>
        /// The *Sqr fields are only written by the matching range setters, so they stay equal to
        /// the square of their range as long as the setters are used.
        /// </summary>
        private float _sightRange = 0;
        private float _sightRangeSqr = 0;
        private float _attackMinRange = 0;
        private float _attackMinRangeSqr = 0;
        private float _attackRange = 0;
        private float _attackRangeSqr = 0;
        
        /// <summary>
        /// Search radius when no target is held, and the outer limit past which a held target is
        /// dropped (via sightRangeSqr). Setting 10 stores 100 in _sightRangeSqr.
        /// </summary>
        public virtual float sightRange
        {
        
            get
            {
                return _sightRange;
            }
            set
            {
                _sightRange = value;
                _sightRangeSqr = value * value;
            }
        }
        
        
        /// <summary>
        /// Read-only; it changes only when sightRange is assigned.
        /// </summary>
        public virtual float sightRangeSqr
        {
        
            get
            {
                return _sightRangeSqr;
            }
        }
        
        
        /// <summary>
        /// Targets closer than this are skipped in the search and dropped when held. Setting 3
        /// stores 9; a value of 0 or less turns off the drop check in attackTarget.
        /// </summary>
        public virtual float attackMinRange
        {
        
            get
            {
                return _attackMinRange;
            }
            set
            {
                _attackMinRange = value;
                _attackMinRangeSqr = value * value;
            }
        }
        
        
        public virtual float attackMinRangeSqr
        {
        
            get
            {
                return _attackMinRangeSqr;
            }
        }
        
        
        /// <summary>
        /// Search radius while a target is already held. A target within attackRangeSqr puts the
        /// unit into the Attack state. Setting 8 stores 64.
        /// </summary>
        public virtual float attackRange
        {
        
            get
            {
                return _attackRange;
            }
            set
            {
                _attackRange = value;
                _attackRangeSqr = value * value;
            }
        }
        
        
        public virtual float attackRangeSqr
        {
            get
            {
                return _attackRangeSqr;
            }
        }
    }
    
    /// <summary>
    /// Holds the current attack target, the UnitInstance found on it, and a squared distance that
    /// is recomputed on each read.
    /// </summary>
    [Serializable]
    public class UnitMoverTargets
    {
        private Transform _target;
        /// <summary>
        /// Looked up with GetComponent only when a different transform is assigned, and cleared
        /// when the target is set to null.
        /// </summary>
        private UnitInstance _unitInstance;
        private UnitMover unitMover;
        private float _distance = 0;
        /// <summary>
        /// Last transform assigned, so assigning the same one again skips the GetComponent lookup.
        /// </summary>
        private Transform oldTarget;

        /// <summary>
        /// Must run before the target is cleared or distance is read, because calcDistance and the
        /// reset of the search flags both use unitMover.
        /// </summary>
        public virtual void start(UnitMover unitMover)
        {
            this.unitMover = unitMover;
        }
        
        /// <summary>
        /// Reads _target.position, so a target must be set; the result is compared elsewhere
        /// against squared ranges.
        /// </summary>
        private void calcDistance()
        {
            _distance =  Misc.SqrDistance(_target.position, unitMover.tr.position);
        }
        
        /// <summary>
        /// Recomputed on every read, so it follows a moving target without any caching delay.
        /// </summary>
        public virtual float distance
        {
            get
            {
                this.calcDistance();
                return _distance;
            }
        }
        
        public virtual UnitInstance unitInstance
        {
        
            get
            {
                return _unitInstance;
            }
        }
        
        public virtual Transform attackTarget
        {
        
            get
            {
                return _target;
            }
            set
            {
                // _target and oldTarget are always written together, so when value matches
                // oldTarget the field already holds that transform.
                bool isIdentical = false;
                if(value == oldTarget) isIdentical = true;
                if(!isIdentical)
                {
                    _target = value;
                    oldTarget = value;
                }
                // The instance is refreshed only on a change, but the distance is recomputed on
                // every non-null assignment.
                if(value != null) {
                    if(!isIdentical) _unitInstance = value.GetComponent(typeof(UnitInstance)) as UnitInstance;
                    this.calcDistance();
                }
                else _unitInstance = null;
                
                //если нет таргета, значит нужно сбросить настройки
                if(value == null)
                {
                    // Clearing the flags lets the next search consider every enemy again. The null
                    // check covers an assignment made before start has stored unitMover.
                    if(unitMover != null) {
                        unitMover.search.targetBuilding = false;
                        unitMover.search.targetNotPrior = false;
                    }
                }
                
            }
        }
    }
    
    /// <summary>
    /// Picks what to walk toward and what to attack. In Native mode it walks PathPoints waypoints,
    /// otherwise the path arrays, and it runs the enemy search that feeds targets and switches
    /// orders between move, attack and stop.
    /// </summary>
    [Serializable]
    public class UnitMoverSearch
    {
        /// <summary>
        /// Used only outside Native mode: path is walked by pathIndex, and pathNext replaces it
        /// when the end is reached.
        /// </summary>
        public Vector3[] path;
        public Vector3[] pathNext;
        /// <summary>
        /// movement.update follows the path only while this is true. Outside Native mode a false
        /// value lets moveTarget fire.
        /// </summary>
        public bool pathFound;
        private bool pathSearching = false;
        private int pathIndex = 0;
        /// <summary>
        /// Direction along the road, taken from main.getReverse in start. Waypoints flagged
        /// needToReverse or refreshReverse can change it.
        /// </summary>
        public bool reverse = false;
        /// <summary>
        /// When true, the unit offset is left out of the next destination. movement.move sets it
        /// after a partial or invalid agent path, and getPathPoint clears it on reaching a
        /// waypoint.
        /// </summary>
        public bool withoutOffset = false;
        public PathPoint currentPathPoint;
        private Transform _currentPoint;
        /// <summary>
        /// Waypoint reached before the current one, passed to PathPoints.getNextPoint together with
        /// the current point.
        /// </summary>
        private Transform lastPoint;
        private UnitMover unitMover;
        /// <summary>
        /// Squared copy of minDistanceToPoint made in start; the default of 5 gives 25. Changing
        /// minDistanceToPoint later has no effect until start runs again.
        /// </summary>
        private float _minDistanceToPoint;
        public float minDistanceToPoint = 5;
        /// <summary>
        /// Records that a target was held, so hit is called once after the target is lost.
        /// </summary>
        private bool wasAttackTarget = false;

        /// <summary>
        /// Set by the search when the chosen target was a worker, a frozen unit (targetNotPrior) or
        /// a building (targetBuilding). While either flag is set, the search runs again even with a
        /// target held, so a better enemy can replace it.
        /// </summary>
        public bool targetNotPrior = false;
        public bool targetBuilding = false;
        public bool targetFreezed = false;
        
        /// <summary>
        /// Per-waypoint jitter added to the destination and to the arrival test, snapped onto the
        /// NavMesh when the next waypoint is chosen.
        /// </summary>
        public Vector3 randomOffset;  
        /// <summary>
        /// Makes the out-of-range stop happen once after leaving attack range, instead of on every
        /// search.
        /// </summary>
        private bool lastWasAttack;
        /// <summary>
        /// Limits setNearestPoint to one call per stretch of searches that find nothing; it is
        /// cleared when a new target is picked.
        /// </summary>
        private bool setNearestPointBool;

        /// <summary>
        /// The setter also caches the PathPoint component, or null, so the waypoint flags can be
        /// read without repeated lookups.
        /// </summary>
        public virtual Transform currentPoint
        {
        
            get
            {
                return _currentPoint;
            }
            set
            {
                _currentPoint = value;
                
                if(value != null) currentPathPoint = _currentPoint.GetComponent(typeof(PathPoint)) as PathPoint;
                else currentPathPoint = null;
            }
        }

        /// <summary>
        /// Resets the search flags and picks the nearest waypoint as the start. It reads
        /// main.getReverse and tr, so init and Awake must already have run.
        /// </summary>
        public virtual void start(UnitMover unitMover)
        {
            this.pathFound = true;
            this.wasAttackTarget = false;
            this.targetNotPrior = false;
            this.targetBuilding = false;
            this.targetFreezed = false;
            this.pathSearching = false;
            this.pathIndex = 0;
            this.withoutOffset = false;
            this.unitMover = unitMover;
            this._minDistanceToPoint = this.minDistanceToPoint * this.minDistanceToPoint;
            this.reverse = unitMover.main.getReverse();
            this.currentPoint = PathPoints.getNearestPoint(this.unitMover.tr.position, this.reverse);
        }

        /// <summary>
        /// In Native mode it returns the current waypoint until the unit is within
        /// minDistanceToPoint of it, acts on that waypoint's flags, then moves to the next one.
        /// Vector3.zero means there is no destination, and movement.move ignores it.
        /// </summary>
        public virtual Vector3 getPathPoint(UnitMover unitMover)
        {
            if(this.unitMover.pathfindingType == UnitMover.PathfindingType.Native)
            {
                pathFound = true;
                if(!currentPoint) return Vector3.zero;
                Vector3 pos = unitMover.tr.position;
                // The arrival test uses the waypoint plus the offsets, because movement.move aims
                // the agent at that shifted spot. The raw position is returned because move adds
                // the offsets itself.
                if(Misc.SqrDistanceXZ(pos, currentPoint.position + (this.withoutOffset == true ? Vector3.zero : this.unitMover.main.unit.offset) + randomOffset) >= _minDistanceToPoint) return currentPoint.position;
                // Local copy of the waypoint just reached. Assigning currentPoint below replaces
                // the field, and the tag, reverse and teleport checks further down must still see
                // the reached waypoint.
                PathPoint currentPathPoint = this.currentPathPoint;
                if(currentPathPoint != null)
                {

                    // Halts the unit in WaitForGroup. While the unit is in that state, the owner's
                    // Update returns early and stops all movement and searching.
                    if(currentPathPoint.waitForGroup == true) 
                    {
                        this.unitMover.orders.stop();
                        this.unitMover.state = UnitMover.UnitMoverState.WaitForGroup;
                    }
                    if(currentPathPoint.needToReverse == true)
                    {
                        reverse = true;
                    }  
                }
                this.withoutOffset = false;
                // lastPointTemp keeps the waypoint reached before this one for the lookup, and
                // lastPoint moves up to the waypoint just reached.
                Transform lastPointTemp = lastPoint;
                lastPoint = currentPoint;
                // Stays 0 when the unit or its cost is missing, so the lookup still gets a value.
                int unitCost = 0;
                if(!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(this.unitMover.main.unit, null)) {
                    if(!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(this.unitMover.main.unit.cost, null)) unitCost = this.unitMover.main.unit.cost.wood;
                }
                currentPoint = PathPoints.getNextPoint(currentPoint, reverse, unitMover.props.roadId, this.unitMover.main.playerId, lastPointTemp, unitCost, this.unitMover.main.unit.castleCount);
                randomOffset = Vector3.zero;
                // The end of the road destroys the unit with lastHitOwnerId reset to 0. The zero
                // vector returned is ignored by movement.move.
                if(currentPoint == null) 
                {
                    (unitMover.main as UnitCommon).lastHitOwnerId = 0;
                    unitMover.main.destroy(false);
                    return Vector3.zero;
                }
                // Jitter of up to 3 units on x and z, for example (2.1, 0, -1.4). SamplePosition
                // looks within 6 units in all areas, and the offset becomes the snapped point
                // minus the waypoint, or zero when no NavMesh point is found.
                randomOffset = new Vector3(0+UnityEngine.Random.Range(-3.0f,3.0f), 0, 0+UnityEngine.Random.Range(-3.0f,3.0f));
                NavMeshHit hit = new NavMeshHit();
                if(NavMesh.SamplePosition(currentPoint.position + randomOffset, out hit, 6.0f, -1))
                {
                    randomOffset = hit.position - currentPoint.position;
                }
                else randomOffset = Vector3.zero;
                if (currentPathPoint != null)
                {
                    // Retags the first mainObject entry with the tag the waypoint asks for, when
                    // both exist.
                    if ((!string.IsNullOrEmpty(currentPathPoint.setUnitTag)) && (!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(this.unitMover.main.mainObject, null))) {
                        if(this.unitMover.main.mainObject.Length > 0) this.unitMover.main.mainObject[0].gameObject.tag = currentPathPoint.setUnitTag;
                    }
                }
                if(currentPathPoint != null)
                {
                    // refreshReverse replaces the direction with the waypoint's own reverse value,
                    // overriding any needToReverse set above.
                    if(currentPathPoint.refreshReverse == true) this.reverse = currentPathPoint.reverse;
                    // Teleports ahead through setTeleportPoint, which may move currentPoint again
                    // before the position below is returned.
                    if(currentPathPoint.switchTeleport == true)
                    {
                        this.unitMover.teleport(true);
                    }
                }
                return currentPoint.position;
            }
            else if (pathIndex+1 > path.Length)
            {
                // Outside Native mode, an exhausted path array clears pathFound so moveTarget can
                // run again.
                pathFound = false;
                return Vector3.zero;
            }
            
            Vector3 pos2 = unitMover.tr.position;
            // On reaching the current array point, the index advances. Past the end, the next road
            // waypoint and its wait time are set, and pathNext, if any, becomes the new path while
            // the unit waits for the group.
            if (Misc.SqrDistanceXZ(pos2, path[pathIndex]) < _minDistanceToPoint)
            {
                pathIndex++;
                if(pathIndex > path.Length-1)
                {
                    currentPoint = PathPoints.getNextPoint(currentPoint, reverse, unitMover.props.roadId, this.unitMover.main.playerId, lastPoint, this.unitMover.main.unit.cost.wood, this.unitMover.main.unit.castleCount);
                    lastPoint = currentPoint;
                    unitMover.movement.setSecondsToWait(PathPoints.getPointWaitTime(currentPoint));
                    if (pathNext.Length > 0)
                    {
                        this.unitMover.orders.stop();
                        this.unitMover.state = UnitMover.UnitMoverState.WaitForGroup;
                        pathIndex = 0;
                        path = pathNext;
                        // Checks whether a waypoint follows; when none does, pathNext is emptied
                        // so that the next time the path ends, pathFound is cleared.
                        Vector3 nextPoint = this.getNextPoint2();
                        if(nextPoint == Vector3.zero) pathNext = new Vector3[0];
                    }
                    else
                    {
                        pathFound = false;
                        return Vector3.zero;
                    }
                }
            }
            return path[pathIndex];
        }

        /// <summary>
        /// Returns the current array point, falling back to getPathPoint once the array is used up.
        /// </summary>
        public virtual Vector3 getCurrentPoint(UnitMover unitMover)
        {
            if (pathIndex+1 > path.Length)
            {
                return getPathPoint(unitMover);
            }
            return path[pathIndex];
        }

        /// <summary>
        /// Outside Native mode, runs once when no path is found and no search is pending; only
        /// start clears pathSearching again. getNextPoint also moves lastPoint up to currentPoint.
        /// </summary>
        public virtual void moveTarget(UnitMover unitMover)
        {
            if(this.unitMover.pathfindingType == UnitMover.PathfindingType.Native) return;

            if (!pathFound && !pathSearching)
            {
                pathFound = false;
                pathSearching = true;
                Vector3 target = this.getNextPoint();
            }
        }
        
        /// <summary>
        /// Looks up the following waypoint without lastPoint or cost and leaves the search state
        /// unchanged; returns zero when there is none.
        /// </summary>
        private Vector3 getNextPoint2()
        {
            Transform nextPoint = PathPoints.getNextPoint2(currentPoint, reverse, unitMover.props.roadId, unitMover.main.playerId);
            if(!nextPoint) return Vector3.zero;
            Vector3 pos = nextPoint.position + unitMover.main.unit.offset;
            return pos;
        }

        /// <summary>
        /// Unlike getNextPoint2, this passes lastPoint and cost and moves lastPoint up to the
        /// current point.
        /// </summary>
        private Vector3 getNextPoint()
        {
            Transform nextPoint = PathPoints.getNextPoint(currentPoint, reverse, unitMover.props.roadId, unitMover.main.playerId, lastPoint, unitMover.main.unit.cost.wood, unitMover.main.unit.castleCount);
            lastPoint = currentPoint;
            if(!nextPoint) return Vector3.zero;
            Vector3 pos = nextPoint.position + unitMover.main.unit.offset;
            return pos;
        }
        

        
        /// <summary>
        /// Steps one waypoint ahead, then checks that four more waypoints follow it. If any lookup
        /// fails, zero is returned and no teleport happens; otherwise currentPoint becomes the
        /// first step and its offset position is returned.
        /// </summary>
        public virtual Vector3 setTeleportPoint()
        {
            Transform newPoint = currentPoint;
            Transform nextPoint = currentPoint;
            Transform skipPoint = currentPoint;
            for(int i = 0; i < 1; i++)
            {
                nextPoint = PathPoints.getNextPoint(false, nextPoint, reverse, unitMover.props.roadId, unitMover.main.playerId, lastPoint, unitMover.main.unit.cost.wood, unitMover.main.unit.castleCount);
                if(nextPoint == null) return Vector3.zero;
            }
            skipPoint = nextPoint;
            for(int k = 0; k < 4; k++)
            {
                skipPoint = PathPoints.getNextPoint(false, skipPoint, reverse, unitMover.props.roadId, unitMover.main.playerId, lastPoint, unitMover.main.unit.cost.wood, unitMover.main.unit.castleCount);
                if(skipPoint == null) return Vector3.zero;
            }
            currentPoint = nextPoint;
            return nextPoint.position + unitMover.main.unit.offset;
        }

        /// <summary>
        /// Puts the unit back on its road by making the waypoint after the nearest one current.
        /// Workers, and units standing on a neutral waypoint, are left alone; false means nothing
        /// changed.
        /// </summary>
        public virtual bool setNearestPoint()
        {
            if(unitMover.main.worker == true) return false;
            if(!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(currentPathPoint, null)) {
                if(currentPathPoint.neutral == true) return false;
            }
            Transform tempPoint = PathPoints.getNearestPoint(unitMover.tr.position, reverse);
            if(tempPoint == null) return false;
            int unitCost = 0;
            if(!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(unitMover.main.unit, null)) {
                if(!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(unitMover.main.unit.cost, null)) unitCost = unitMover.main.unit.cost.wood;
            }
            tempPoint = PathPoints.getNextPoint(false, tempPoint, reverse, unitMover.props.roadId, unitMover.main.playerId, lastPoint, unitCost, this.unitMover.main.unit.castleCount);
            if(!tempPoint) return false;
            currentPoint = tempPoint; 
            return true;
        }

        /// <summary>
        /// Finds and checks the attack target and switches orders to move, attack or stop. The
        /// owner's Update calls it every fourth frame, and orders.update calls it every frame for
        /// workers heading to a tree.
        /// </summary>
        public virtual void attackTarget(UnitMover unitMover)
        {
            Collider[] enemyColliders = null;
            Collider enemyCollider = null;
            Transform tempTarget = null;
            UnitInstance tempTargetInstance = null;
            float searchDistance = 0;
            float distance = float.MaxValue;
            float distanceSearch = 0;
            // A held target narrows the search to attack range; otherwise the wider sight range is
            // searched.
            if(unitMover.targets.attackTarget != null) searchDistance = unitMover.props.attackRange;
            else searchDistance = unitMover.props.sightRange;

            // Assigning null through the setter, even when it is already null, clears
            // targetBuilding and targetNotPrior, so a search with no target starts without
            // restrictions.
            if(unitMover.targets.attackTarget == null) unitMover.targets.attackTarget = null;
            if(unitMover.targets.attackTarget != null && unitMover.targets.unitInstance.isDestroing() == true) unitMover.targets.attackTarget = null;
            // Searches when there is no target, or when the current one is only a worker, frozen
            // unit or building that a better enemy may replace.
            if(unitMover.targets.attackTarget == null || targetNotPrior == true || targetBuilding == true)
            {
                enemyColliders = Physics.OverlapSphere(unitMover.tr.position, searchDistance, unitMover.enemyLayerMask);
                Transform foundTarget = null;
                if(!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(enemyColliders, null) && enemyColliders.Length > 0)
                {
                    
                    foreach(object enemyColliderAsObject  in enemyColliders)
                    {
                        enemyCollider = ((Collider)(Boo.Lang.Runtime.RuntimeServices.Coerce(enemyColliderAsObject, typeof(Collider))));
                        tempTarget = enemyCollider.transform;
                        // Squared distance on the XZ plane, compared against the squared ranges.
                        distanceSearch = Misc.SqrDistanceXZ(unitMover.tr.position, tempTarget.position);
                       
                        // Enemies inside the minimum range are skipped.
                        if(tempTarget != null && !(distanceSearch < unitMover.props.attackMinRangeSqr))
                        {
                            tempTargetInstance = tempTarget.GetComponent(typeof(UnitInstance)) as UnitInstance;
                            if(tempTargetInstance != null)
                            {
                                // Towers skip neutral environment buildings and all buildings, and
                                // units skip enemies that are already being destroyed.
                                if(unitMover.main.type == UnitMain.Type.Tower && !(Boo.Lang.Runtime.RuntimeServices.EqualityOperator(tempTargetInstance.getBuildingUnit(), null)) && tempTargetInstance.getBuildingUnit().envNeutral == true)
                                {
                                    continue;
                                }
                                if(unitMover.main.type == UnitMain.Type.Unit && tempTargetInstance.isDestroing() == true)
                                {
                                    continue;
                                }
                                if(tempTargetInstance.isBuilding() == true && unitMover.main.type == UnitMain.Type.Tower)
                                {
                                    continue;
                                }

                                // With targetBuilding set, only a building nearer than the best so
                                // far qualifies. Otherwise a nearer priority enemy qualifies while
                                // targetNotPrior is false, and a nearer non-priority one while it
                                // is true. With targetNotPrior true, any priority enemy qualifies
                                // at any distance, and with no held target so does any
                                // non-priority one. The flags change on each pick, so later
                                // colliders are judged against the latest pick.
                                if((targetBuilding == true && tempTargetInstance.isBuilding() == true && distanceSearch < distance) ||
                                (targetBuilding == false &&
                                (
                                    ((distanceSearch < distance && targetNotPrior == false && tempTargetInstance.isPrior() == true)) ||
                                    ((distanceSearch < distance && targetNotPrior == true && tempTargetInstance.isPrior() == false)) ||
                                    ((targetNotPrior == true && tempTargetInstance.isPrior() == true) ||
                                     ((unitMover.targets.attackTarget == null && tempTargetInstance.isPrior() == false))
                                    ))))
                                {
                                    {
                                        // Owner 0 and the unit's own owner are never chosen.
                                        if(tempTargetInstance.getOwner() != 0 && tempTargetInstance.getOwner() != unitMover.main.getOwner())
                                        {
                                            foundTarget = tempTarget;
                                            distance = distanceSearch; 
                                            // The flags are recalculated from the pick: workers
                                            // and frozen units mark it as not preferred and
                                            // buildings set targetBuilding, which keeps later
                                            // searches looking for a replacement.
                                            targetNotPrior = false;
                                            if(tempTargetInstance.isWorker() == true) targetNotPrior = true;
                                            targetFreezed = false;
                                            if(tempTargetInstance.isFreeze() == true) 
                                            {
                                                targetFreezed = true;
                                                targetNotPrior = true;
                                            }
                                            targetBuilding = false;
                                            if(tempTargetInstance.isBuilding() == true) targetBuilding = true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // Only a different target triggers the switch. Units go into the Moving state
                    // to chase it and teleport if they carry a teleport special.
                    if(foundTarget != null && foundTarget != unitMover.targets.attackTarget) 
                    {
                        setNearestPointBool = false;
                        unitMover.targets.attackTarget = foundTarget;
                        if(this.unitMover.main.type == UnitMain.Type.Unit)
                        {
                            unitMover.orders.move(unitMover);
                            SpecialItemConfig special = UnitSpecial.getTeleport(unitMover.main.unit);
                            if(special != null) unitMover.teleport(false);
                        }
                    }
                }
                // When nothing is found, the unit snaps back to its road once, until a new target
                // resets the flag.
                if(foundTarget == null && setNearestPointBool == false) 
                {
                    setNearestPointBool = true;
                    this.setNearestPoint();
                }
            }
            
            // For non-workers, the held target is dropped when it has no instance, has owner 0 or
            // the unit's own player id, sits at exactly zero distance, is inside a positive
            // minimum range, or is past sight range.
            if(unitMover.targets.attackTarget != null)
            {
                if(!this.unitMover.main.worker)
                {
                    if(this.unitMover.targets.unitInstance == null)
                    {
                        this.unitMover.targets.attackTarget = null;
                        return;
                    }
                    if(this.unitMover.targets.unitInstance.getOwner() == 0 || this.unitMover.targets.unitInstance.getOwner() == this.unitMover.main.playerId)
                    {
                        this.unitMover.targets.attackTarget = null;
                        return;
                    }
                    if(this.unitMover.targets.distance == 0)
                    {
                        this.unitMover.targets.attackTarget = null;
                        return;
                    }
                    // With attackMinRange 3 (squared 9), a target at squared distance 4 is
                    // dropped; a minimum range of 0 turns this check off.
                    if(!(this.unitMover.targets.distance >= this.unitMover.props.attackMinRangeSqr) && !(this.unitMover.props.attackMinRangeSqr <= 0))
                    {
                        this.unitMover.targets.attackTarget = null;
                        return;
                    }
                    if(!(this.unitMover.targets.distance <= this.unitMover.props.sightRangeSqr))
                    {
                        this.unitMover.targets.attackTarget = null;
                        return;
                    }
                }
                // Within attackRangeSqr the unit attacks. On leaving it, the unit stops once, so
                // movement.update can then chase the target.
                wasAttackTarget = true;
                if(!(this.unitMover.targets.distance <= this.unitMover.props.attackRangeSqr))
                {
                    if(lastWasAttack == true)
                    {
                        this.unitMover.orders.stop();
                        lastWasAttack = false;
                    }
                }
                else
                {
                    this.unitMover.orders.attack();
                    lastWasAttack = true;
                }
            }
            else
            {
                // When the target is lost, hit is called once; with no target left it ends in
                // main.stopHit.
                if(wasAttackTarget == true)
                {
                    this.unitMover.hit();
                    wasAttackTarget = false;
                }
            }
        } 
    }

    /// <summary>
    /// Sends the unit toward its target or next waypoint each frame through the NavMeshAgent, and
    /// can halt the agent or a rigidbody.
    /// </summary>
    [Serializable]
    public class UnitMoverMovement
    {
        private int movementCountFrame = 0;
        private int movementCountFrameMax = 30;
        private Vector3 movementSavedPosition = new Vector3();
        private float waitForSecondsValue = 0;
        private float waitForSeconds = 0;

        private UnitMover unitMover;  
        /// <summary>
        /// Native mode marks a path as found so update starts following waypoints at once. For
        /// NavMeshAgent movement, it makes sure an agent exists and sets it up.
        /// </summary>
        public virtual void start(UnitMover unitMover)
        {
            this.unitMover = unitMover;
            
            if(this.unitMover.pathfindingType == UnitMover.PathfindingType.Native) this.unitMover.search.pathFound = true;

            if(this.unitMover.movementType == UnitMoverMovementType.NavMeshAgent)
            {
                if(this.unitMover.navMesh == null)
                {
                    // The component is added only when missing and is cached in navMesh either
                    // way.
                    if(! (this.unitMover.gameObject.GetComponent(typeof(NavMeshAgent)) as NavMeshAgent))this.unitMover.gameObject.AddComponent(typeof(NavMeshAgent));
                    this.unitMover.navMesh = this.unitMover.GetComponent(typeof(NavMeshAgent)) as NavMeshAgent;
                }
                this.unitMover.navMesh.enabled = true;
                this.unitMover.navMesh.ResetPath();
                // No braking, automatic repathing, off-mesh link traversal or obstacle avoidance,
                // so waypoints, offsets and stops are left to this code.
                this.unitMover.navMesh.stoppingDistance = 1;
                this.unitMover.navMesh.autoBraking = false;
                this.unitMover.navMesh.autoRepath = false;
                this.unitMover.navMesh.autoTraverseOffMeshLink = false;
                this.unitMover.navMesh.obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;
            }
        }
        
        /// <summary>
        /// Resets the elapsed counter together with the new wait time.
        /// </summary>
        public virtual void setSecondsToWait(float time)
        {
            waitForSecondsValue = 0;
            waitForSeconds = time;
        }

        /// <summary>
        /// Agent units lose velocity and path. Otherwise a non-kinematic rigidbody loses its x and
        /// z velocity but keeps y, so gravity still applies.
        /// </summary>
        public virtual void stop() {
            if(unitMover.navMesh)
            {
                unitMover.navMesh.velocity = Vector3.zero;      
                unitMover.navMesh.ResetPath();
                unitMover.navMesh.Stop(true);
            }
            else if(unitMover.tr.rigidbody && !unitMover.tr.rigidbody.isKinematic)
            {
                Vector3 v = unitMover.tr.rigidbody.velocity;
                v.x = 0;
                unitMover.tr.rigidbody.velocity = v;
                Vector3 v2 = unitMover.tr.rigidbody.velocity;
                v2.z = 0;
                unitMover.tr.rigidbody.velocity = v2;
            }
        }
        
        /// <summary>
        /// Ignores the zero vector that the path code uses for "no destination". Destination is
        /// target plus unit offset (unless withoutOffset) plus randomOffset: waypoint (10,0,20),
        /// offset (1,0,0) and jitter (2,0,-1) give (13,0,19).
        /// </summary>
        private void move(Vector3 target)
        {
            if(target == Vector3.zero) return;
            if(unitMover.navMesh && unitMover.navMesh.enabled == true) 
            {
                unitMover.orders.move(unitMover);
                // A partial or invalid path makes the next destination drop the unit offset,
                // aiming at the raw point.
                if(unitMover.navMesh.pathStatus == NavMeshPathStatus.PathPartial ||
                    unitMover.navMesh.pathStatus == NavMeshPathStatus.PathInvalid) unitMover.search.withoutOffset = true;
                Vector3 target2 = target + (unitMover.search.withoutOffset == true ? Vector3.zero : unitMover.main.unit.offset) + unitMover.search.randomOffset;
                unitMover.navMesh.Resume();
                unitMover.navMesh.SetDestination(target2);
                // Minimap updates only for non-neutral, non-worker units that have a playerMain.
                if(unitMover.main.playerMain != null && !unitMover.main.unit.envNeutral && !unitMover.main.worker) 
                    unitMover.main.playerMain.updateMinimapPoint(unitMover.tr.position);
                unitMover.sendPosition(target2);
            }
        }
        
        /// <summary>
        /// Manual units and workers are skipped; workers are driven by orders.update. With a
        /// target, it attacks in place or chases; without one, it follows the path.
        /// </summary>
        public virtual void update()
        {
            if(unitMover.state == UnitMoverState.Manual || unitMover.main.worker == true) return;
            if(unitMover.targets.attackTarget != null)
            {
                if(unitMover.state == UnitMoverState.Attack)
                {
                    // When firing is not tied to animation, hit is triggered directly each frame.
                    if(unitMover.main.fireAccordingAnimation == false)unitMover.hit();
                    // Only the yaw of the look rotation is kept, so the unit turns toward the
                    // target without tilting.
                    Quaternion rot = Quaternion.LookRotation(unitMover.targets.attackTarget.position - unitMover.tr.position);
                    unitMover.tr.rotation = Quaternion.Euler(0f, rot.eulerAngles.y, 0f);
                    unitMover.orders.attack();
                }
                else 
                {
                    if(unitMover.movementType != UnitMover.UnitMoverMovementType.None )
                    {
                        // Outside Attack, hit ends up in main.stopHit before the unit chases the
                        // target's position.
                        unitMover.hit();
                        this.move(unitMover.targets.attackTarget.position);
                    }
                }
            }
            else
            {
                if(unitMover.search.pathFound == true && unitMover.movementType != UnitMover.UnitMoverMovementType.None ) 
                {
                    this.move(unitMover.search.getPathPoint(unitMover));
                }
            }
        }
    }
    
    
    /// <summary>
    /// Worker routine: go to a tree assigned by the village, work it, carry back to manualPoint1,
    /// then ask for another tree. Every step runs only on the owning player's machine.
    /// </summary>
    [Serializable]
    public class UnitMoverOrders
    {
        /// <summary>
        /// manualPoint1 is where moveToVillage sends the worker; manualPoint2 keeps the last tree
        /// position.
        /// </summary>
        public Vector3 manualPoint1 = Vector3.zero;
        public Vector3 manualPoint2 = Vector3.zero;
        /// <summary>
        /// Together with working, these flags mark the worker's phase; update restarts the tree
        /// search when all three are false.
        /// </summary>
        public bool foundPoint = false;
        public bool returnToVillage = false;
        public Vector3 moveToPoint = Vector3.zero;
        public WorkerTree currentWorkerTree;
        private Transform targetPoint;
        public UnitMover unitMover;
        /// <summary>
        /// Village stored by moveToTreeOnStart and used later by lastStart and by update's restart.
        /// </summary>
        private VillageMain villageMain;
        public bool working = false;
        

        /// <summary>
        /// Clears the worker state and releases any tree still held.
        /// </summary>
        public virtual void start(UnitMover unitMover)
        {
            this.unitMover = unitMover;
            this.foundPoint = false;
            this.returnToVillage = false;
            this.manualPoint1 = Vector3.zero;
            this.manualPoint2 = Vector3.zero;
            this.working = false;
            if(currentWorkerTree != null) currentWorkerTree.resetWorker();
            currentWorkerTree = null;
            villageMain = null;
            targetPoint = null;
        }

        /// <summary>
        /// Called last in lastInit, after stopWorker, so the stored village is asked for a tree
        /// only once setup is complete.
        /// </summary>
        public virtual void lastStart()
        {
            if(villageMain != null) this.moveToTree(villageMain);
        }

        public virtual void moveToTreeOnStart(VillageMain villageMain)
        {
            this.villageMain = villageMain;
        }
        
        /// <summary>
        /// true when already working or when the village gave a tree slot, which is then
        /// initialised for this unit; a null village gives false, and a missing slot stops the
        /// worker.
        /// </summary>
        public virtual bool moveToTree(VillageMain villageMain)
        {
            if(NetworkSolutionMain.isMe(unitMover.main.playerId) == false) return false;
            if(working == true) return true;
            if(villageMain == null) {

            }
            else
            {
                currentWorkerTree = villageMain.getWorkerPoint(unitMover.main);
                if(currentWorkerTree != null) 
                {
                    currentWorkerTree.init(unitMover.main);
                    return true;
                }
                else
                {
                    this.stopWorker();
                    return false;
                }
            }
            return false;
        }
        
        /// <summary>
        /// Aims the worker at the tree and shows the weapon instead of the log.
        /// </summary>
        public virtual void moveToTree(Transform target)
        {
            if(NetworkSolutionMain.isMe(unitMover.main.playerId) == false) return;
            manualPoint2 = target.position;
            moveToPoint = target.position;
            targetPoint = target;
            foundPoint = true;
            returnToVillage = false;
            if(unitMover.main.workerWeapon != null) unitMover.main.workerWeapon.gameObject.SetActive(true);
            if(unitMover.main.workerLog != null) unitMover.main.workerLog.gameObject.SetActive(false);
        }
        
        /// <summary>
        /// Releases the tree and heads for manualPoint1 carrying the log.
        /// </summary>
        public virtual void moveToVillage()
        {
            working = false;
            if(currentWorkerTree != null) currentWorkerTree.resetWorker();
            moveToPoint = manualPoint1;
            foundPoint = false;
            returnToVillage = true;
            if(unitMover.main.workerWeapon != null) unitMover.main.workerWeapon.gameObject.SetActive(false);
            if(unitMover.main.workerLog != null) unitMover.main.workerLog.gameObject.SetActive(true);
        }

        /// <summary>
        /// Sets Idle, halts the agent and hides both weapon and log.
        /// </summary>
        public virtual void stopWorker()
        {
            this.stop();
            if(unitMover.main.workerWeapon != null) unitMover.main.workerWeapon.gameObject.SetActive(false);
            if(unitMover.main.workerLog != null) unitMover.main.workerLog.gameObject.SetActive(false);
        }

        /// <summary>
        /// Every frame the agent destination is issued again. On the way to a tree, the tree is set
        /// as the attack target and the search runs, so the worker attacks it once in range. On the
        /// way back, arrival hands the worker to its village and starts a new tree search.
        /// </summary>
        public virtual void update()
        {
            if(NetworkSolutionMain.isMe(unitMover.main.playerId) == false) return;
            if(unitMover.main.worker == false) return;
            if(foundPoint == false && returnToVillage == false && working == false)
            {
                this.stopWorker();
                this.moveToTree(villageMain);
            }
            else if(unitMover.navMesh && unitMover.navMesh.enabled == true) 
            {
                this.move(unitMover);
                unitMover.navMesh.Resume();
                unitMover.navMesh.SetDestination(moveToPoint);
                if(!unitMover.main.unit.envNeutral && !unitMover.main.worker) unitMover.main.playerMain.updateMinimapPoint(unitMover.tr.position);
                if(returnToVillage == false)
                {
                    working = true;
                    unitMover.targets.attackTarget = targetPoint;
                    unitMover.search.attackTarget(unitMover);
                }
                else
                {
                    unitMover.targets.attackTarget = null;
                    // 9 is 3 squared, so arrival means within 3 units on XZ; at 2.5 units the
                    // squared distance is 6.25.
                    if(Misc.SqrDistanceXZ(moveToPoint, unitMover.tr.position) <= 9) 
                    {
                        working = false;
                        unitMover.main.workerVillage.onWorkerSet(unitMover.main);
                        this.moveToTree(unitMover.main.workerVillage);
                    }
                }
                unitMover.sendPosition(moveToPoint);
            }
        }

        /// <summary>
        /// State changes before the halt, so the next sendPosition sees Idle.
        /// </summary>
        public virtual void stop()
        {
            this.unitMover.state = UnitMover.UnitMoverState.Idle;
            this.unitMover.movement.stop();

        }
        
        /// <summary>
        /// The agent is halted only when coming from Moving. attackTarget must be set, because its
        /// position is sent.
        /// </summary>
        public virtual void attack()
        {
            if(this.unitMover.state == UnitMover.UnitMoverState.Moving) this.unitMover.movement.stop();
            this.unitMover.state = UnitMover.UnitMoverState.Attack;
            unitMover.sendPosition(unitMover.targets.attackTarget.position);
        }
        
        public virtual void move(UnitMover unitMover)
        {
            this.unitMover.state = UnitMover.UnitMoverState.Moving;
        }
    }


    /// <summary>
    /// Writing the same value returns early; nothing else happens on a change.
    /// </summary>
    public virtual UnitMoverState state
    {
        get
        {
            return _state;
        }
        set
        {
            if(_state == value) return;
            _state = value;
        }
    }

    /// <summary>
    /// Integer codes sent over the network; they equal the enum values, and any other value maps to
    /// 0.
    /// </summary>
    public virtual int getStateInt(UnitMover.UnitMoverState val)
    {
        int stateMover = 0;
        UnitMover.UnitMoverState e1 = val;
        if(e1 == UnitMover.UnitMoverState.Idle) stateMover = 0;
        else if(e1 == UnitMover.UnitMoverState.Moving) stateMover = 1;
        else if(e1 == UnitMover.UnitMoverState.Attack) stateMover = 2;
        else if(e1 == UnitMover.UnitMoverState.Manual) stateMover = 3;
        else if(e1 == UnitMover.UnitMoverState.WaitForGroup) stateMover = 4;
        return stateMover;
    }

    /// <summary>
    /// Inverse of getStateInt; numbers outside 0 to 4 fall back to Idle.
    /// </summary>
    public virtual UnitMover.UnitMoverState getStateEnum(int val)
    {
        UnitMover.UnitMoverState stateMover = UnitMover.UnitMoverState.Idle;
        int e1 = val;
        if(e1 == 0) stateMover = UnitMover.UnitMoverState.Idle;
        else if(e1 == 1) stateMover = UnitMover.UnitMoverState.Moving;
        else if(e1 == 2) stateMover = UnitMover.UnitMoverState.Attack;
        else if(e1 == 3) stateMover = UnitMover.UnitMoverState.Manual;
        else if(e1 == 4) stateMover = UnitMover.UnitMoverState.WaitForGroup;
        return stateMover;
    }

    /// <summary>
    /// Freezing clears the target, sets Idle and adds one ice block sized to the BoxCollider.
    /// Unfreezing plays its "Out" animation and destroys it after 1 second. Update does nothing
    /// while frozen.
    /// </summary>
    public virtual bool freeze
    {
        get
        {
            return freezed;
        }
        set
        {
            this.freezed = value;
            if(this.freezed) 
            {
                targets.attackTarget = null;
                state = UnitMoverState.Idle;
                if(specialIceBlock == null)
                {
                    BoxCollider collider = this.GetComponent(typeof(BoxCollider)) as BoxCollider;
                    if(collider != null)
                    {
                        Vector3 scale = collider.size;
                        // Spawned at the unit's pose and parented to it, so it follows the unit
                        // and takes the collider's size as scale.
                        specialIceBlock = Instantiate(ObjectCache.getCache("Prefabs/Units/Main/IceBlock") as GameObject, tr.position, tr.rotation) as GameObject;
                        specialIceBlock.transform.parent = tr;
                        specialIceBlock.transform.localScale = scale;
                        specialIceBlock.animation.CrossFade("In");
                        specialIceBlock.animation.wrapMode = WrapMode.Once;
                    }
                }
            }
            else
            {
                if(specialIceBlock != null) 
                {
                    specialIceBlock.animation.CrossFade("Out");
                    specialIceBlock.animation.wrapMode = WrapMode.Once;
                    Destroy(specialIceBlock, 1);
                    specialIceBlock = null;
                }
            }
        }
    }
    
    /// <summary>
    /// Destroys a leftover ice block at once when the object is enabled again; the freezed flag is
    /// not changed.
    /// </summary>
    public override void OnEnable()
    {
        if(specialIceBlock != null) Destroy(specialIceBlock);
    }
    
    public override void Awake()
    {
        tr = transform;
    }
    
    /// <summary>
    /// Does nothing while main.currentSpeed is 0, and WaitForGroup plays no animation.
    /// </summary>
    public virtual void playAnimationByState()
    {
        if(main.currentSpeed == 0) return;
        if(state == UnitMoverState.Moving || state == UnitMoverState.Manual) 
        {
            main.playAnimation(props.movingAnimations, "moving", props.movingAnimationsSpeed);
        }
        if(state == UnitMoverState.Attack) 
        {
            main.playAnimation(props.attackAnimations, "attack", props.attackAnimationsSpeed);
        }
        if(state == UnitMoverState.Idle) 
        {
            main.playAnimation(props.idleAnimations, "idle", props.idleAnimationsSpeed);
        }
    }
    
    /// <summary>
    /// Does nothing when setTeleportPoint finds no valid point; otherwise main.teleport carries out
    /// the move.
    /// </summary>
    public virtual void teleport(bool switcher)
    {
        Vector3 pointPosition = search.setTeleportPoint();
        if(pointPosition == Vector3.zero) return;
        main.teleport(switcher, pointPosition);
    }
    
    
    /// <summary>
    /// The agent is off during the position write so it does not hold the unit at its old spot, and
    /// started is false meanwhile. The teleport effect shows only when switcher is false.
    /// </summary>
    public virtual void teleportRPC(bool switcher, Vector3 pointPosition)
    {
        started = false;
        orders.stop();
        if(navMesh) navMesh.enabled = false;
        if(switcher == false)UnitSpecial.showSpecial(UnitSpecial.teleportPrefab, tr);
        tr.position = pointPosition;
        if(navMesh) navMesh.enabled = true;
        started = true;
    }
    
    /// <summary>
    /// Clears the runtime flags; apply and applyPropertiesRPC must run again before Update does
    /// anything.
    /// </summary>
    public virtual void reset()
    {
        state = UnitMoverState.Idle;
        started = false;
        freezed = false;
        loaded = false;
        hided = false;
    }
    
    /// <summary>
    /// Towers finish setup at once, and units are left for a separate lastInit call.
    /// </summary>
    public virtual void init()
    {
        if(main == null) main = GetComponent(typeof(UnitMain)) as UnitMain;
        if(main.type == UnitMain.Type.Tower) this.lastInit();
    }

    /// <summary>
    /// Units of other players are skipped. movement.start comes before applyProperties so the agent
    /// exists when speeds are copied, and targets.start comes before the target is cleared so the
    /// setter can reset the search flags.
    /// </summary>
    public virtual void lastInit()
    {
        if(main.type == UnitMain.Type.Unit && !NetworkSolutionMain.isMe(main.playerId)) return;
        movement.start(this);
        search.start(this);
        orders.start(this);
        targets.start(this);
        applyProperties();
        unitLayerMask = Players.getUnitLayerMask(main.playerId);
        if(main.worker)enemyLayerMask = App.getWorkerTreeLayer(true);
        else enemyLayerMask = Players.getEnemiesLayerMask(main.playerId);
        apply();
        targets.attackTarget = null;
        orders.stopWorker();
        orders.lastStart();
    }

    public virtual void applyProperties()
    {
        this._applyProperties();
    }

    /// <summary>
    /// Leaves early without main, unit data, or (for units) health. Only the owner applies stats
    /// locally and, in online mode, sends them to other players.
    /// </summary>
    private void _applyProperties()
    {
        if(main == null) return;
        if(Boo.Lang.Runtime.RuntimeServices.EqualityOperator(main.unit, null)) return;
        float lifes = 0;
        float lifesMax = 0;
        if(main.type == UnitMain.Type.Unit) {
            if(Boo.Lang.Runtime.RuntimeServices.EqualityOperator(main.unit.health, null)) return;
            lifes = main.unit.health.lifes;
            lifesMax = main.lifesMax;
        }

        bool isMe = NetworkSolutionMain.isMe(main.playerId);
        if(isMe == true)
        {
            // loaded is cleared before the copy and set again at the end of applyPropertiesRPC, so
            // Update waits for the copy to finish.
            loaded = false;
            
            applyPropertiesRPC(main.unit.roadId, main.getSpeed(), main.getSightRange(), main.getMinAttackRange(), main.getAttackRange(), main.getAcceleration(), main.getAngularSpeed(), lifes, lifesMax);
            
            if(NetworkSolutionView.onlineMode == true) 
            this.StartCoroutine(this._applyPropertiesYield(lifes, lifesMax));
        }
    }

    /// <summary>
    /// Waits frame by frame until the view has a nonzero id, then sends the props already applied
    /// plus currentSpeed to the other players.
    /// </summary>
    private IEnumerator _applyPropertiesYield(float lifes, float lifesMax) 
    {
        while(main.NSView.viewId.id == 0) yield return null;
        main.NSView.RPC(main as MonoBehaviour, typeof(UnitMain).GetMethod("setUnitPropertiesRPC"), NSTargets.Other, new object[]{props.roadId, props.speed, props.sightRange, props.attackMinRange, props.attackRange, props.acceleration, props.angularSpeed, main.currentSpeed, lifes, lifesMax});
    }

    /// <summary>
    /// Range setters also update the squared ranges. Units also get their lives refreshed, and an
    /// agent gets its size, speed and turning settings.
    /// </summary>
    public virtual void applyPropertiesRPC(int roadId, float speed, float sightRange, float minAttackRange, float maxAttackRange, float acceleration, float angularSpeed, float lifes, float lifesMax)
    {
        props.roadId = roadId;
        props.speed = speed;
        props.sightRange = sightRange;
        props.attackMinRange = minAttackRange;
        props.attackRange = maxAttackRange;
        props.acceleration = acceleration;
        props.angularSpeed = angularSpeed;

        if(main.type == UnitMain.Type.Unit) {
            main.unit.health.lifes = lifes;
            main.lifesMax = lifesMax;
            main.updateLifes();
        }
        

        if(movementType == UnitMoverMovementType.NavMeshAgent && navMesh != null)
        {
            navMesh.radius = props.colliderRadius;
            navMesh.height = props.colliderHeight;
            navMesh.speed = props.speed;
            navMesh.angularSpeed = props.angularSpeed;
            navMesh.acceleration = props.acceleration ;
            navMesh.stoppingDistance = 1;
        }

        loaded = true;
    }
    
    /// <summary>
    /// With time above 0 the unit shows itself after that many seconds; otherwise it stays hidden
    /// until show is called.
    /// </summary>
    public virtual void hide(float time)
    {
        this.StartCoroutine(this._hide(time));
    }

    private IEnumerator _hide(float time) 
    {
        if(main == null) main = GetComponent(typeof(UnitMain)) as UnitMain;
        hided = true;
        this.main.hide();
        if(navMesh)navMesh.enabled = false;
        // The collider is turned off, so the unit is not found by OverlapSphere target searches
        // while hidden.
        collider.enabled = false;
        if(time > 0)
        {
            yield return new WaitForSeconds(time);
            show();
        }
    }
    
    public virtual void show()
    {
        if(main == null) main = GetComponent(typeof(UnitMain)) as UnitMain;
        collider.enabled = true;
        if(navMesh)navMesh.enabled = true;
        this.main.show();
        hided = false;
    }
    
    /// <summary>
    /// Units begin in the Moving state when an agent exists; towers keep their state.
    /// </summary>
    public virtual void apply()
    {
        if(navMesh != null) {
            navMesh.enabled = true;
            if(main.type == UnitMain.Type.Unit) state = UnitMoverState.Moving;
        }
        started = true;
    }
    
    /// <summary>
    /// Reloads only while attacking a present target.
    /// </summary>
    public virtual void reload()
    {
        if(state == UnitMoverState.Attack && targets.attackTarget) this.main.reload();
    }

    /// <summary>
    /// main.hit runs only in Attack with a target; every other case goes to main.stopHit.
    /// </summary>
    public virtual void hit()
    {
        if(state == UnitMoverState.Attack) if(targets.attackTarget) this.main.hit();
        else this.main.stopHit();
        else this.main.stopHit();
    }

    /// <summary>
    /// Without an agent only started is cleared and the state is left as it was.
    /// </summary>
    public virtual void stop()
    {
        started = false;
        if(navMesh != null) 
        {
            state = UnitMoverState.Idle;
            navMesh.enabled = false;
        }
    }
    public virtual void play()
    {
        if(navMesh != null) 
        {
            navMesh.enabled = true;
        }
        started = true;
    }

    /// <summary>
    /// Coroutine that heals to lifesMax and uses up one regeneration. It sets freezed and destroing
    /// directly, without an ice block, so Update idles. Runs 1 second of the die animation, then
    /// delay, then 1 second of respawn; a delay of 3 takes 5 seconds.
    /// </summary>
    public virtual IEnumerator regenerate(float delay, string animationOnDie, string animationOnRespawn)
    {
        main.destroing = true;
        freezed = true;
        main.unit.health.lifes = main.lifesMax;
        main.updateLifes();

        targets.attackTarget = null;
        state = UnitMoverState.Idle;

        main.unit.health.regenerateCount--;

        main.playAnimation(animationOnDie, 1f);
        yield return new WaitForSeconds(1f);
        
        yield return new WaitForSeconds(delay);
        main.playAnimation(animationOnRespawn, 1f);
        yield return new WaitForSeconds(1f);
        main.markedToDestroy = false;
        main.destroing = false;
        freezed = false;
    }

    public override void Update()
    {
        // Each guard ends the frame early: edit mode, frozen, hidden, not started, or stats not
        // yet loaded.
        if(!Application.isPlaying) return;
        if(freeze) return;
        if(hided) return;
        if(!started) return;
        if(!loaded) return;

        if(NetworkSolutionMain.isMe(main.playerId))
        {
            // WaitForGroup stops everything here until some other call changes the state.
            if(state == UnitMoverState.WaitForGroup)return;
            
            //STATE
            if(main.type == UnitMain.Type.Tower) state = UnitMoverState.Attack;
            // Worker orders run first, so the tree target they set is in place before movement
            // runs.
            orders.update();
            if(state != UnitMoverState.Manual && !main.worker && main.canAttack)
            {
                // Throttles the costly OverlapSphere search to every fourth frame; manual units,
                // workers and units that cannot attack skip it.
                updateCounter++;
                if(updateCounter > updateCounterMax)
                {
                    updateCounter = 0;
                    if(main.type == UnitMain.Type.Unit && !main.worker && movementType != UnitMoverMovementType.None) search.moveTarget(this);
                    search.attackTarget(this);
                }
            }
            // Movement runs every frame, even when the search is skipped.
            movement.update();
            //ANIMATION
            playAnimationByState();
        }
        else
        {
            // Remote copies only steer the agent, toward the networked target's position if it
            // exists, otherwise toward the synced point; attacking units stay put.
            if(main.type == UnitMain.Type.Tower) state = UnitMoverState.Attack;
            if(state != UnitMoverState.Attack) if(main.netUnitTarget != Vector3.zero || main.netUnitTargetInstance != null)
            { 
                navMesh.Resume();
                if(main.netUnitTargetInstance != null) navMesh.SetDestination(main.netUnitTargetInstance.transform.position);
                else navMesh.SetDestination(main.netUnitTarget);
            }
        }
    }

    /// <summary>
    /// Only the owner of a movable unit sends, only in online mode, and never a zero target.
    /// </summary>
    public virtual void sendPosition(Vector3 target)
    {
        if(movementType != UnitMoverMovementType.None && NetworkSolutionView.onlineMode && NetworkSolutionMain.isMe(main.playerId))
        {
            if(target == Vector3.zero) return;
            // Sends when the destination changed while no target instance was recorded, or when
            // the target instance or state differs from the last send. Repeating the same point
            // with the same state and instance sends nothing.
            if(oldTarget != target && oldInstance == null || (targets.unitInstance != oldInstance || oldState != state))
            {
                NetworkSolutionViewID targetViewId = null;
                // A view id is sent only when the target is a unit; otherwise it goes as null.
                if(targets.unitInstance != null && targets.unitInstance.isUnit()) targetViewId = targets.unitInstance.getPlayerIdUnitMain.NSView.viewId;
                int stateInt = getStateInt(state);
                main.NSView.RPC(main as MonoBehaviour, typeof(UnitMain).GetMethod("syncUnitPositionRPC"), NSTargets.Other, new object[]{tr.position, tr.rotation, target, stateInt, targetViewId});
                oldTarget = target;
                oldState = state;
                oldInstance = targets.unitInstance;
                // The send time plus half a second is stored with the other last-sent values.
                nextSyncTime = Time.time+0.5f;
            }
        }
    }

    /// <summary>
    /// Native selects the waypoint branch of getPathPoint; every other value uses the path arrays.
    /// </summary>
    [Serializable]
    public enum PathfindingType
    {
        AStar = 0,
        Native = 1,
        AStarAndNative = 2
    }

    /// <summary>
    /// Within this class, only None and NavMeshAgent change behaviour; movement.stop picks the
    /// rigidbody branch by the presence of a rigidbody, not by this value.
    /// </summary>
    [Serializable]
    public enum UnitMoverMovementType
    {
        None = 0,
        Rigidbody = 1,
        NavMeshAgent = 2,
        Transform = 3
    }

    /// <summary>
    /// The numeric values match the codes in getStateInt and getStateEnum.
    /// </summary>
    [Serializable]
    public enum UnitMoverState
    {
        Idle = 0,
        Moving = 1,
        Attack = 2,
        Manual = 3,
        WaitForGroup = 4
    }
}
