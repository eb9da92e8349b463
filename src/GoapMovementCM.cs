/*
 * Moves an AI agent over a voxel map by stepping a MapWalker toward a current target node. That
 * target comes from a PathTracker path (MoveTowardsObjective, EngageObjective) or from a random
 * directional ledge neighbour (Wander). SetUp must run before anything else, because it binds the
 * agent and creates the path tracker and the walker. Each movement call applies capped gravity,
 * moves the walker horizontally, and loops CheckNextNode or CheckNextPoint to advance the target.
 * It then rounds the walker position and copies its heading onto the agent transform. The flags
 * gotPath and needsNewPath, with lastPathResult, decide when a path is requested; snapshots and
 * checksums capture this state.
 */
using System.Text;
using UnityEngine;

/// <summary>
/// Movement wihtout collision
/// </summary>
[System.Serializable]
public class GoapMovementCM : IAiMovementManager, Steppable, ProvidesChecksumDiagnostics, Snapshotable {
	/// <summary>
	/// These values are used only by RequestPath, which writes them into its log line.
	/// </summary>
	public enum Source { MoveTowardsObjective, Wander }
	/// <summary>
	/// Highest walker y seen while airborne; movement only raises it through Mathf.Max, and
	/// snapshots restore it.
	/// </summary>
	float fallStartHeight;

	private float height = 2f;
	private float radius = 0.3f;
	/// <summary>
	/// Packed coordinate of the agent, refreshed in GetNextStep just before the path tracker is
	/// asked for the next coordinate.
	/// </summary>
	private PackedCoordinate currentLocation = PackedCoordinate.InvalidCoordinate;
	/// <summary>
	/// Gravity per second. The vertical velocity is clamped at fallVelocity: with delta 0.1 it goes
	/// 0, -0.981, … -4.905, and on the sixth step -5.886 is clamped to -5.5.
	/// </summary>
	private float forceOfGravity = -9.81f;
	const float fallVelocity = -5.5f;
	/// <summary>
	/// Horizontal distance per second passed to Vector3.MoveTowards. With delta 0.1 the walker
	/// moves at most 0.11 toward the target per move, whatever maxSpeed is.
	/// </summary>
	const float velocityOfMoving = 1.1f;

	private MapWalker mapWalker;

	private bool mapwalkerInitialized = false;
	private float verticalVelocity;
	private Vector3 mapWalkerVelocity;
	/// <summary>
	/// stats.speed / 10. It scales FrontMovingVelocity and sets how many node checks one movement
	/// call makes.
	/// </summary>
	float maxSpeed = 3f;
	GoapAgent selfGOAPagent;
	PathTracker pathFinder;
	PathTrackerResult lastPathResult;
	PackedCoordinate nextLocation;

	/// <summary>
	/// MoveByPath decrements this while the walker stays within 0.2 of antiStuckVector; on reaching
	/// zero it forces a new path.
	/// </summary>
	int countToAntiStuck = resetCountToAntiStuck;
	const int resetCountToAntiStuck = 10;
	/// <summary>
	/// Cluster distance range used by GetNewWanderPath; changed through
	/// SetAcceptedDistanceForNewPath.
	/// </summary>
	int maximumClustersAwayForNewWanderPoint = 4;
	int minimumClustersAwayForNewWanderPoint = 2;

	/// <summary>
	/// Facing direction from LedgeFinder.AnalogRotationTo8Direction; -1 until SetUp runs.
	/// </summary>
	int current8Direction = -1;

	/// <summary>
	/// Created lazily on the first GetNewWanderPath call.
	/// </summary>
	PlaceUnitsSystem cachedUnitSystem;

	bool gotPath = false;
	bool needsNewPath;
	bool isWandering = false;
	bool isStayingOnPlace = false;

	/// <summary>
	/// Five weights summing to 1.0, passed with current8Direction to GetRandomNeighbor when a
	/// wander ledge is chosen.
	/// </summary>
	static float[] randomDirectionsProbabilities = new float[]
	{
		0.7f,
		0.15f,
		0.1f,
		0.03f,
		0.02f
	};

	bool initialized = false;

	/// <summary>
	/// Floor-normalized goal of the current path, or the current wander point. MoveTowardsObjective
	/// compares against it to decide whether to request again.
	/// </summary>
	Vector3 finalDestination;

	/// <summary>
	/// The point the walker heads to right now: the mid-block of the path's next coordinate, a
	/// wander point, or the floor under the agent once a path ends.
	/// </summary>
	Vector3 currentTargetNode;

	/// <summary>
	/// Walker position recorded when it last moved 0.2 or more away; the reference point for the
	/// anti-stuck count.
	/// </summary>
	Vector3 antiStuckVector;

	public GoapMovementCM() { }

	public void SetWanderingStatus(bool _isWandering) 
	{
		isWandering = _isWandering;
	}
	/// <summary>
	/// The initialized guard makes repeated calls no-ops. Every movement method dereferences
	/// selfGOAPagent and mapWalker, so this must come first.
	/// </summary>
	public void SetUp(GoapAgent _unit, float _maxSpeed) 
	{
		if (initialized) {
			return;
		}

		selfGOAPagent = _unit;

		initialized = true;
		pathFinder = new PathTracker(ServiceLocator.ledgeFinder, ServiceLocator.clusterManager);
		needsNewPath = true;
		maxSpeed = selfGOAPagent.stats.speed / 10f;

		currentTargetNode = selfGOAPagent.transform.position;
		currentLocation = PackedCoordinate.InvalidCoordinate;
		current8Direction = LedgeFinder.AnalogRotationTo8Direction(selfGOAPagent.transform.forward);
		MapWalkerInitialize();
	}

	/// <summary>
	/// MapWalkerInitialize does nothing once the walker exists, so this only clears path state. The
	/// next MoveTowardsObjective then requests a fresh path.
	/// </summary>
	public void ResetScripts() {
		MapWalkerInitialize();
		gotPath = false;
		needsNewPath = true;
		Debug.LogFormat("<color=magenta> resetted scripts for: {0} on {1}</color>", this.selfGOAPagent.name, ServiceLocator.simulation.currentStep);
		ServiceLocator.checksumLogger.Append(string.Format("// Reset movement scripts for {0} on step {1}</color>", this.selfGOAPagent.name, ServiceLocator.simulation.currentStep));
	}

	public void SetAcceptedDistanceForNewPath(int _distance = 0, int _maxdistance = 2)
	{
		this.minimumClustersAwayForNewWanderPoint = _distance;
		this.maximumClustersAwayForNewWanderPoint = _maxdistance;
	}

	/// <summary>
	/// Builds the walker once, at the agent's current pose, with the map model from ServiceLocator.
	/// </summary>
	void MapWalkerInitialize() {

		if (!mapwalkerInitialized) {
			this.mapWalker = new MapWalker(height, radius, this.selfGOAPagent.transform.position, this.selfGOAPagent.transform.rotation, ServiceLocator.map.model);
			mapwalkerInitialized = true;
		}

	}

	public void UpdateStats(AiStats stats)
	{
		maxSpeed = selfGOAPagent.stats.speed / 10f;
	}

	/// <summary>
	/// Haste adds 10% per power level. For example, speed 30 with power 2 gives 3 * 1.2 = 3.6.
	/// </summary>
	public void UpdateHasteStats(AiStats stats, int power)
	{
		maxSpeed = (selfGOAPagent.stats.speed / 10f) * (1 + (0.1f * power));
	}

	public float FrontMovingVelocity() {

		// When following an objective, speed reads zero unless a path is held and the tracker is
		// neither Stopped nor Impossible.
		if(isWandering == false) //we only care about stopped if following a nonexisting path
		{
			if (gotPath == false || lastPathResult == PathTrackerResult.Stopped || lastPathResult == PathTrackerResult.Impossible) {
				return 0.0f;
			}
		}

		if (isStayingOnPlace) {
			return 0.0f;
		}

		float result = mapWalkerVelocity.magnitude * maxSpeed;
		if(result <= 0.2f) { result = 0; }
		// maxSpeed is applied once. For example, walker velocity magnitude 0.1 with maxSpeed 3
		// gives 0.3, which passes the 0.2 cut, and the method returns 0.3.
		return result;
	}

	public Transform GetSelfGoapAgentTransform {
		get { return selfGOAPagent.transform; }
	}

	/// <summary>
	/// When needsNewPath is set or the agent is within 1 unit of finalDestination, this call only
	/// applies gravity and decides whether to request a path. Otherwise the agent follows the path,
	/// or polls the tracker if no path is held.
	/// </summary>
	public void MoveTowardsObjective(Vector3 _objectivePos, float _delta) {
		isWandering = false;
		if (this.HasPathBeenReached()) {
			needsNewPath = false;
			MoveOnlyOnGravity(_delta);
			Vector3 currentPos = GetNormalizedPositionOverTheMap(selfGOAPagent.transform.position);
			Vector3 newPos = GetNormalizedPositionOverTheMap(_objectivePos);

			// Both sides are floor-normalized, so an objective moving inside the same floor cell
			// causes no new request. An Impossible result always retries.
			if (finalDestination != newPos || lastPathResult == PathTrackerResult.Impossible) {
				RequestPath(currentPos, newPos, Source.MoveTowardsObjective);
				finalDestination = newPos;
			} else {
				gotPath = true;
			}

		} else {

			// CalculatePath asks for the next step only when the tracker reported Stopped.
			if (!gotPath) {
				CalculatePath();
				MoveOnlyOnGravity(_delta);
			} else {
				MoveByPath(_delta);
			}
		}

	}

	public void WanderRetreat(Vector3 _enemyPos, bool _backwards)
	{
	}

	public void Wander(float _delta) {
		isWandering = true;
		MoveToPoint(_delta);
	}

	/// <summary>
	/// A new path is needed when the old destination lies farther from the target than attack
	/// range. For example, with range 5 and the target 6 away, needsNewPath is set,
	/// MoveTowardsObjective re-requests, and GetNextStep picks the first node at once.
	/// </summary>
	public void EngageObjective(Vector3 _objectivePos, float _delta) {
		Vector3 _ofObjectivePos = GetNormalizedPositionOverTheMap(_objectivePos);
		bool newPathNeeded = Vector3.Distance(finalDestination, _ofObjectivePos) > selfGOAPagent.stats.rangeOfAttack;
		needsNewPath = newPathNeeded;
		this.MoveTowardsObjective(_objectivePos, _delta);
		if (newPathNeeded) {
			GetNextStep();
		}
	}

	void MoveByPath(float _delta) {
		isStayingOnPlace = false;

		// With maxSpeed 3 the loop allows 4 node checks. CheckNextNode returns 100 to end the loop
		// early.
		int checkCounter = (int)maxSpeed + 1; //avoits infinite while loop.

		verticalVelocity = Mathf.Max(fallVelocity, verticalVelocity + forceOfGravity * _delta);
		// Horizontal step toward the target at the walker's own height; the y part is then
		// replaced by the gravity step.
		mapWalkerVelocity = Vector3.MoveTowards(mapWalker.position, new Vector3(currentTargetNode.x, mapWalker.position.y, currentTargetNode.z), _delta * velocityOfMoving) -mapWalker.position;
		mapWalkerVelocity = new Vector3(mapWalkerVelocity.x, verticalVelocity * _delta, mapWalkerVelocity.z);
		mapWalker.Move(mapWalkerVelocity);
	
		if (mapWalker.IsGrounded() == false) {
			fallStartHeight = Mathf.Max(fallStartHeight, mapWalker.position.y);

			// fallStartHeight only grows here, so once it passes 0.5 the landing sound is enqueued
			// on each airborne call.
			if(fallStartHeight > 0.5f)
			{
				ServiceLocator.audioManager.EnqueueSound("AIJumpLand", selfGOAPagent.transform, false);
			}
		}

		while (checkCounter > 0) {
			checkCounter -= CheckNextNode();

			if (checkCounter > 0)
			{
				// Each check that keeps the counter positive moves the walker again with the same
				// velocity, turned toward the possibly updated target.
				mapWalker.MoveAndRotateTowards(GetHeadingTowardsObjective(currentTargetNode), 0, mapWalkerVelocity);
			}
		}

		// Rounding after moving keeps the stored position at RoundedByDecimal precision; that
		// position feeds snapshots and checksums.
		mapWalker.TeleportTo(mapWalker.position.RoundedByDecimal());

		// A 100 return drives the counter to about -96 for maxSpeed 3, so rotation is updated only
		// when the loop ran out normally at 0.
		if (checkCounter > (-10)) {
			UpdateRotationFromMapWalker();
		}
		//check antistuck so if we are repating the same position ok later than x number times lets recalculate

		if(Vector3.Distance(antiStuckVector, mapWalker.position) < 0.2f) {
			--countToAntiStuck;

			if(countToAntiStuck <= 0) {
				countToAntiStuck = resetCountToAntiStuck;
				this.needsNewPath = true;
				this.gotPath = false;
			}
		} else {
			countToAntiStuck = resetCountToAntiStuck;
			antiStuckVector = mapWalker.position;
		}


	}

	/// <summary>
	/// Wander counterpart of MoveByPath. CheckNextPoint always returns 1, so with maxSpeed 3 the
	/// loop runs 4 times and moves the walker 3 extra times.
	/// </summary>
	void MoveToPoint(float _delta)
	{
		isStayingOnPlace = false;
		int checkCounter = (int)maxSpeed + 1; //avoits infinite while loop.

		verticalVelocity = Mathf.Max(fallVelocity, verticalVelocity + forceOfGravity * _delta);
		mapWalkerVelocity = Vector3.MoveTowards(mapWalker.position, new Vector3(currentTargetNode.x, mapWalker.position.y, currentTargetNode.z), _delta * velocityOfMoving) - mapWalker.position;
		mapWalkerVelocity = new Vector3(mapWalkerVelocity.x, verticalVelocity * _delta, mapWalkerVelocity.z);
		mapWalker.Move(mapWalkerVelocity);

		if (mapWalker.IsGrounded() == false) {
			// Unlike MoveByPath, an airborne walker here also takes an extra gravity-only move.
			MoveOnlyOnGravity(_delta);
			fallStartHeight = Mathf.Max(fallStartHeight, mapWalker.position.y);

			if (fallStartHeight > 0.5f) {
				ServiceLocator.audioManager.EnqueueSound("AIJumpLand", selfGOAPagent.transform, false);
			}
		}

		while (checkCounter > 0) {
			checkCounter -= CheckNextPoint();

			if (checkCounter > 0) {
				mapWalker.MoveAndRotateTowards(GetHeadingTowardsObjective(currentTargetNode), 0, mapWalkerVelocity);
			}

		}

		mapWalker.TeleportTo(mapWalker.position.RoundedByDecimal());
		UpdateRotationFromMapWalker();
	}

	/// <summary>
	/// Vertical-only move that still turns the walker toward currentTargetNode.
	/// </summary>
	private void MoveOnlyOnGravity(float _delta) {
		verticalVelocity = Mathf.Max(fallVelocity, verticalVelocity + forceOfGravity * _delta);
		mapWalkerVelocity = new Vector3(0, verticalVelocity * _delta, 0);
		mapWalker.MoveAndRotateTowards(GetHeadingTowardsObjective(currentTargetNode), 0, mapWalkerVelocity);

	}

	/// <summary>
	/// Yaw in degrees from the agent transform to the target. It returns 0 when the two are equal,
	/// which keeps a zero vector out of LookRotation.
	/// </summary>
	float GetHeadingTowardsObjective(Vector3 _objectivePos) {
		float angle = 0;
		if (_objectivePos != this.selfGOAPagent.transform.position) {
			angle = Quaternion.LookRotation((_objectivePos - this.selfGOAPagent.transform.position).normalized, Vector3.up).eulerAngles.y;
		}

		return angle;
	}

	public void RotateAndMoveOnGravity(Vector3 _objectivePos, float _delta) {
		verticalVelocity = Mathf.Max(fallVelocity, verticalVelocity + forceOfGravity * _delta);
		mapWalkerVelocity = new Vector3(0, verticalVelocity * _delta, 0);
		mapWalker.MoveAndRotateTowards(GetHeadingTowardsObjective(_objectivePos), 0, mapWalkerVelocity);
		UpdateRotationFromMapWalker();
	}

	/// <summary>
	/// The agent's facing comes from the walker's heading, not from the transform.
	/// </summary>
	public void UpdateRotationFromMapWalker() {

		selfGOAPagent.transform.localRotation = mapWalker.rotationFromHeading();
	}

	public void StayOnPlace(float _delta) {
		isStayingOnPlace = true;
		MoveOnlyOnGravity(_delta);
	}

	/// <summary>
	/// Moves the walker only if it exists, resets the target to the floor under the agent
	/// transform, and forces a path request on the next MoveTowardsObjective.
	/// </summary>
	public void Teleport(Vector3 newPosition) {
		Debug.LogFormat("{0}_Teleporting to {1} ({2})", selfGOAPagent.name, newPosition, mapwalkerInitialized);
		if (mapwalkerInitialized) {
			mapWalker.TeleportTo(newPosition);
		}
		currentTargetNode = GetNormalizedPositionOverTheMap(selfGOAPagent.transform.position);
		needsNewPath = true;
	}

	public Vector3 position {
		get {
			// Reads before SetUp return the origin with a warning instead of failing.
			if(mapWalker == null)
			{
				UnityEngine.Debug.LogWarningFormat("Asking for position of uninitialized agent");
				return Vector3.zero;
			}
			return mapWalker.position;
		}
	}

	/// <summary>
	/// return 100 for return
	/// </summary>
	/// <returns></returns>
	int CheckNextNode() {
		// No path, or a path ending in Impossible or Arrived, returns 100 after setting
		// needsNewPath and targeting the floor under the agent. Otherwise it returns 1, advancing
		// the path once the current node is within 0.4.
		if (!gotPath)
			return 100;
		if (HasReachedCurrentNode()) {
			if (lastPathResult == PathTrackerResult.Impossible) {
				needsNewPath = true;
				currentTargetNode = GetNormalizedPositionOverTheMap(selfGOAPagent.transform.position);
				return 100;
			} else if (lastPathResult == PathTrackerResult.Arrived) {
				needsNewPath = true;
				currentTargetNode = GetNormalizedPositionOverTheMap(selfGOAPagent.transform.position);
				return 100;
			} else {
				GetNextStep();
			}
		}
		return 1;
	}

	int CheckNextPoint()
	{
		// On reaching the wander point a new one is chosen. If none is found, the destination is
		// the agent's own cell, so the next check reaches it at once and tries again.
		if (HasReachedCurrentNode()) {
			Vector3 currentpos = this.GetNormalizedPositionOverTheMap(selfGOAPagent.transform.position);
			GetNewWanderPoint(currentpos, out finalDestination);
			currentTargetNode = finalDestination;
		}
		return 1;
	}

	/// <summary>
	/// Only a NewCoordinate result moves the target. Other results are stored for CheckNextNode,
	/// CalculatePath and FrontMovingVelocity to act on.
	/// </summary>
	void GetNextStep() {
		currentLocation = new PackedCoordinate(selfGOAPagent.transform.position);
		lastPathResult = pathFinder.WhereDoIGoNext(currentLocation, out nextLocation);
		if (lastPathResult == PathTrackerResult.NewCoordinate) {
			currentTargetNode = nextLocation.ToVector3MidBlock();
		}
	}

	public VectorAvaliable GetCurrentWanderHeadedPoint() 
	{
		// Always reports the point as available, even before any wander point has been chosen.
		return new VectorAvaliable(finalDestination, true);
	}
	public VoxelPath GetLowLevelPath() {
		return pathFinder.GetLowLevelPath();
	}

	public VoxelPath GetHighLevelPath() {
		return pathFinder.GetHighLevelPath();
	}

	public bool GetNewWanderPoint(Vector3 _currentPos, out Vector3 newDestination) 
	{
		bool found = GetNewWanderDirectionalLedge(_currentPos, out newDestination);

		return found;
	}

	private bool GetNewWanderDirectionalLedge (Vector3 _currentPos, out Vector3 newDestination)
	{
		// The direction comes from the agent's current facing. An invalid neighbour leaves the
		// destination at the current position and returns false.
		current8Direction = LedgeFinder.AnalogRotationTo8Direction(selfGOAPagent.transform.forward);
		PackedCoordinate currentPos = new PackedCoordinate(_currentPos);
		PackedCoordinate anotherClusterPoint = ServiceLocator.ledgeFinder.GetRandomNeighbor(currentPos, current8Direction, randomDirectionsProbabilities);

		if (anotherClusterPoint.IsValid()) {
			newDestination = anotherClusterPoint.ToVector3MidBlock();
			return true;
		}

		newDestination = _currentPos;
		return false;
	}

	private bool GetNewWanderPath(Vector3 _currentPos, out Vector3 newDestination)
	{
		if(cachedUnitSystem == null)
		{
			cachedUnitSystem = new PlaceUnitsSystem(ServiceLocator.placeUnitsValues);
		}
		
		newDestination = _currentPos;
		PackedCoordinate currentPos = new PackedCoordinate(_currentPos);
		if (cachedUnitSystem != null) {
			// Picks a random ledge between the minimum and maximum cluster distances; the result
			// is valid only if that coordinate is.
			PackedCoordinate anotherClusterPoint = ServiceLocator.clusterManager.GetRandomLedgeInsideRandomClusterAround(currentPos, minimumClustersAwayForNewWanderPoint, maximumClustersAwayForNewWanderPoint);
			newDestination = anotherClusterPoint.ToVector3();

			return anotherClusterPoint.IsValid();
		}
		return true;
	}

	/// <summary>
	/// Snaps a position to the nearest floor and centres it in the cell: a floor at (3,1,7) gives
	/// (3.5,1,7.5). Without a ledge finder the input is returned unchanged.
	/// </summary>
	public Vector3 GetNormalizedPositionOverTheMap(Vector3 _pos) {
		PackedCoordinate currentPos = new PackedCoordinate(_pos);
		Vector3 result = _pos;
		if (ServiceLocator.ledgeFinder != null) {
			result = ServiceLocator.ledgeFinder.GetNearestFloorToLocation(currentPos).ToVector3() + new Vector3(0.5f, 0, 0.5f);
		}
		return result;
	}

	private bool HasReachedCurrentNode() {
		bool result = false;
		// Only horizontal distance counts, so a node directly above or below is reached within
		// 0.4.
		if (Vector3.Distance(this.GetPositionWithoutY(selfGOAPagent.transform.position), this.GetPositionWithoutY(currentTargetNode)) <= 0.4f) {
			result = true;
		}
		return result;
	}

	private Vector3 GetPositionWithoutY(Vector3 posToFix) {
		return new Vector3(posToFix.x, 0, posToFix.z);
	}

	void RequestPath(Vector3 _from, Vector3 _to, Source _requester) {
		FileLogger.Instance.Append(string.Format("// Step {0}; Unit {1}; Request path from {2} to {3} by {4}. Old gotPath = {5}, needsNewPath = {6}, lastPathResult = {7}", ServiceLocator.simulation.currentStep, selfGOAPagent.name, _from, _to, _requester, gotPath, needsNewPath, lastPathResult));
		PackedCoordinate fromTransformed = new PackedCoordinate(_from);
		PackedCoordinate toTransformed = new PackedCoordinate(_to);

		// On success, Searching replaces any old Arrived or Impossible result, so CheckNextNode
		// won't end the new path at once. On failure, needsNewPath stays true and the next call
		// retries.
		gotPath = pathFinder.SetStartAndGoal(fromTransformed, toTransformed);

		needsNewPath = !gotPath;

		if (needsNewPath == false) {
			lastPathResult = PathTrackerResult.Searching;
		}
	}

	void CalculatePath() {
		if (lastPathResult == PathTrackerResult.Stopped) {
			GetNextStep();
		}

	}

	bool HasPathBeenReached() {
		if (needsNewPath) {
			return true;
		} else if (Vector3.Distance(selfGOAPagent.transform.position, finalDestination) < 1f) {
			return true;
		} else {
			return false;
		}
	}

	public MapWalker GetWalker() {
		return mapWalker;
	}

	public bool IsGrounded() {
		return mapWalker.IsGroundedForAnimations();
	}

	public void PrepBullet(Vector3 targetPosition, out Vector3 bulletPosition, out Vector3 bulletForward, out Quaternion bulletRotation)
	{
		Transform bulletShootPos = this.selfGOAPagent.bulletShootPosition;
		// LookAt rotates the shared shoot transform as a side effect; position and forward are
		// rounded before being handed out.
		bulletShootPos.LookAt(targetPosition);
		bulletPosition = bulletShootPos.transform.position.Rounded();
		bulletForward = bulletShootPos.forward.Rounded();
		bulletRotation = bulletShootPos.rotation;
	}

    public bool isCurrentTargetInvalid()
    {
        return this.HasPathBeenReached();
    }

	public void Step(int step, float dt) {
	}

	public Snapshot CreateSnapshot() {
		GoapMovementCMSnapshot snap = new GoapMovementCMSnapshot();

		// A dead agent yields a snapshot with default fields, and RestoreSnapshot likewise ignores
		// snapshots while hp is 0 or less. isWandering, isStayingOnPlace and maxSpeed are not
		// captured.
		if (selfGOAPagent.stats.hp <= 0)
			return snap;


		snap.fallStartHeight = fallStartHeight;
		snap.verticalVelocity = this.verticalVelocity;
		snap.gotPath = this.gotPath;
		snap.needsNewPath = this.needsNewPath;
		snap.finalDestination = this.finalDestination.Copy();
		snap.currentNode = this.currentTargetNode.Copy();
		snap.antiStuckVector = this.antiStuckVector.Copy();
		snap.countToAntiStuck = this.countToAntiStuck;
		snap.lastPathResult = this.lastPathResult;
		snap.mapWalkerSnap = this.mapWalker.CreateSnapshot();
		snap.pathTrackerSnapshot = this.pathFinder.CreateSnapshot() as PathTrackerSnapshot;
		snap.current8Direction = this.current8Direction;
		return snap;
	}

	public void RestoreSnapshot(Snapshot _snap, int step = 0) {
		GoapMovementCMSnapshot snap = _snap as GoapMovementCMSnapshot;

		if (selfGOAPagent.stats.hp <= 0)
			return;

		this.fallStartHeight = snap.fallStartHeight;
		this.verticalVelocity = snap.verticalVelocity;
		this.gotPath = snap.gotPath;
		this.needsNewPath = snap.needsNewPath;
		this.lastPathResult = snap.lastPathResult;
		this.finalDestination = snap.finalDestination.Copy();
		this.currentTargetNode = snap.currentNode.Copy();
		this.antiStuckVector = snap.antiStuckVector.Copy();
		this.countToAntiStuck = snap.countToAntiStuck;
		this.current8Direction = snap.current8Direction;
		this.mapWalker.RestoreSnapshot(snap.mapWalkerSnap, step);
		// Re-syncs the transform heading with the restored walker before the path tracker is
		// restored.
		UpdateRotationFromMapWalker();
		pathFinder.RestoreSnapshot(snap.pathTrackerSnapshot, step);
	}

	public int CreateChecksum() {
		// QuickChecksum leaves out fallStartHeight, verticalVelocity, antiStuckVector and
		// countToAntiStuck, which NormalChecksum includes.
		return QuickChecksum();
	}

    const bool WANDER_BY_DIRECTIONAL_NEIGHBORS = true;
	int NormalChecksum() {
		int result = 13;
		// The weighted int sum can overflow and wraps in C#'s default unchecked context.
		result +=
			fallStartHeight.Checksum() * 17 +

			verticalVelocity.Checksum() * 19 +
			this.gotPath.GetHashCode() * 27 +
			this.needsNewPath.GetHashCode() * 41 +
			this.finalDestination.GetHashCode() * 81 +
			this.currentTargetNode.GetHashCode() * 89 +
			this.antiStuckVector.GetHashCode() * 97 +
			this.countToAntiStuck.GetHashCode() * 61 +
			this.current8Direction.GetHashCode() * 127 +
			this.mapWalker.CreateChecksum() * 67 +
			this.pathFinder.CreateChecksum() * 1091;


		return result;
	}

	int QuickChecksum() {
		int result = 13;
		result +=			
			this.gotPath.GetHashCode() * 27 +
			this.needsNewPath.GetHashCode() * 41 +
			this.finalDestination.GetHashCode() * 81 +
			this.currentTargetNode.GetHashCode() * 89 +
			this.current8Direction.GetHashCode() * 127 +
			this.mapWalker.CreateChecksum() * 67 +
			this.pathFinder.CreateChecksum() * 1091;


		return result;
	}

	/// <summary>
	/// Writes one line per field group with each value and its hash, followed by the walker and
	/// path tracker diagnostics one indentation level deeper.
	/// </summary>
	public string ProvideChecksumDiagnostics(int indentationLevel) {

		string indent = indentationLevel.ToIndent();
		StringBuilder sb = new StringBuilder();

		sb.AppendFormat("{0}FallStartHeight: {1} (#{2}), verticalVelocity: {3} (#{4})\n", indent,
			fallStartHeight, fallStartHeight.Checksum(),
			verticalVelocity, verticalVelocity.Checksum());

		sb.AppendFormat("{0}gotPath: {1} (#{2}); needsNewPath: {3} (#{4})\n", indent,
			gotPath, gotPath.GetHashCode(),
			needsNewPath, needsNewPath.GetHashCode());

		sb.AppendFormat("{0}currentNode: <{1}, {2}, {3}> (#{4}); dest: <{5}, {6}, {7}> (#{8}) \n", indent,
			currentTargetNode.x, currentTargetNode.y, currentTargetNode.z, currentTargetNode.GetHashCode(),
			finalDestination.x, finalDestination.y, finalDestination.z, finalDestination.GetHashCode());

		sb.AppendFormat("{0}isWandering: {1} (#{2}); 8-Dir: {3} (#{4}); antiStuck Vector: {5} (#{6}), count: {7} (#{8})\n", indent,
			isWandering, isWandering.GetHashCode(), current8Direction, current8Direction.GetHashCode(),
			antiStuckVector, antiStuckVector.GetHashCode(), countToAntiStuck, countToAntiStuck.GetHashCode());

		sb.AppendFormat("{0}MapWalker: #{1}\n", indent, this.mapWalker.CreateChecksum());

		sb.AppendFormat("{0}", this.mapWalker.ProvideChecksumDiagnostics(indentationLevel + 1));

		sb.AppendFormat("{0}pathFinder: #{1}\n", indent, this.pathFinder.GetHashCode());
		sb.AppendFormat("{0}", this.pathFinder.ProvideChecksumDiagnostics(indentationLevel + 1));

		return sb.ToString();
	}

	/// <summary>
	/// Copies walker position and heading onto a scene transform; call it after movement to display
	/// the simulated state.
	/// </summary>
	public void UpdateAgentInScene(Transform transform)
	{
		transform.position = this.mapWalker.position;
		transform.rotation = this.mapWalker.rotationFromHeading();
	}
}
/// <summary>
/// Data holder filled by GoapMovementCM.CreateSnapshot and read by RestoreSnapshot.
/// </summary>
public class GoapMovementCMSnapshot : Snapshot {
	public float fallStartHeight;
	public float verticalVelocity;
	public bool gotPath;
	public bool needsNewPath;
	public Vector3 finalDestination;
	public Vector3 currentNode;
	public int currentNodeNumber;
	public Vector3 antiStuckVector;
	public int countToAntiStuck = 5;
	public int current8Direction;

	public Snapshot mapWalkerSnap;
	public PathTrackerSnapshot pathTrackerSnapshot;

	public PathTrackerResult lastPathResult;



}
