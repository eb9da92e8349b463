/// <summary>
/// Drives one GOAP agent's movement over the block map by turning requests to chase an objective,
/// wander or retreat into one-block waypoints, and each waypoint into a command on a physics walker
/// that wraps the map walker. SetUp must run first, because it builds the walker, the path tracker
/// and the service links, and Step does nothing until it has. Path searches go through the shared
/// path request cop, which can delay them, and the agent waits or wanders meanwhile.
/// currentMoveTarget and lastWanderStep are shared by path following and wandering, and with the
/// walker and tracker they are captured in snapshots and checksums.
/// </summary>
public class GoapMovementEC : IAiMovementManager, Steppable, ProvidesChecksumDiagnostics, Snapshotable {
	bool initialized;
	WalkerWithPhysics walker;
	MapWalker mapWalker;
	PathTracker pathTracker;
	PackedCoordinate currentMoveTarget;
	GoapAgent selfGOAPagent;
	string name;

	const float height = 2;
	const float radius = 0.3f;
	const float forwardSpeedFraction = 1;
	const float strafeSpeedFraction = 0.7f;
	const float reverseSpeedFraction = 0.5f;
	UnityEngine.Vector3 bulletStartOffset;

	LedgeFinder ledgeFinder;
	PathRequestCop pathRequestCop;

	/// <summary>
	/// Distance in map units that the goal may move before the path is planned again; compared in
	/// squared form, so the threshold is 225.
	/// </summary>
	const float movedFarEnoughToRequireRecalculation = 15;
	/// <summary>
	/// If the cop makes the agent wait more than this many steps it wanders instead; a wait of 1 to
	/// 3 steps makes it stand and face the objective.
	/// </summary>
	const int maxStepsToWaitForPath = 3;
	/// <summary>
	/// Weights passed to GetRandomNeighbor along with the current heading direction; the five
	/// entries sum to 1.0.
	/// </summary>
	static readonly float[] randomDirectionsProbabilities = { 0.7f, 0.15f, 0.1f, 0.03f, 0.02f };
	byte gameCharacterId;
	AgentDiagnostics diagnostics;
	bool isStuckOnWanderRetreat;
	int lastWanderStep;

	public GoapMovementEC() {
		// -1 means no wander call yet, so a first Wander at step 10 sees 9 != -1 and picks a fresh
		// neighbor.
		lastWanderStep = -1;
	}

	/// <summary>
	/// Runs once; later calls are ignored. The walker must exist before UpdateStats, which sets its
	/// speeds.
	/// </summary>
	public void SetUp(GoapAgent _unit, float _maxSpeed) {
		if (!initialized) {
			initialized = true;
			selfGOAPagent = _unit;
			mapWalker = new MapWalker(height, radius, selfGOAPagent.transform.position,
			                   selfGOAPagent.transform.rotation, ServiceLocator.map.model);
			walker = new WalkerWithPhysics(mapWalker);
			ledgeFinder = ServiceLocator.ledgeFinder;
			pathTracker = new PathTracker(ledgeFinder, ServiceLocator.clusterManager);
			pathRequestCop = ServiceLocator.simulation.pathRequestCop;
			currentMoveTarget = PackedCoordinate.InvalidCoordinate;
			gameCharacterId = selfGOAPagent.gameCharacterId;
			name = selfGOAPagent.name + " MovementEC";
			CalculateBulletOffset(_unit);
			UpdateStats(selfGOAPagent.stats);

			diagnostics = selfGOAPagent.diagnostics;
		}
	}

	public void UpdateStats(AiStats stats) {
		// Stat speed is divided by 10 and then split by direction: speed 50 gives 5 forward, 3.5
		// strafing and 2.5 in reverse.
		float speed = stats.speed / 10;
		walker.SetSpeeds(speed * forwardSpeedFraction, speed * strafeSpeedFraction, speed * reverseSpeedFraction, 180, 0.4f);
	}

	public void UpdateHasteStats(AiStats stats, int power) {
		// Same split with haste applied: speed 50 at power 3 gives 5 * 1.3 = 6.5 forward. Calling
		// UpdateStats brings back the normal speeds.
		float speed = stats.speed / 10 * HasteMultiplier(power);
		walker.SetSpeeds(speed * forwardSpeedFraction, speed * strafeSpeedFraction, speed * reverseSpeedFraction, 180, 0.4f);
	}

	/// <summary>
	/// The shoot point's local position becomes the offset that BulletStartLocation later rotates
	/// by heading. The agent's rotation is set to identity while it is read and is then put back.
	/// Without a shoot point, the offset is 1.4 up and 0.9 forward.
	/// </summary>
	public void CalculateBulletOffset(GoapAgent agent) {
		if (agent.bulletShootPosition != null) {
			var origRotation = agent.transform.rotation;
			agent.transform.rotation = UnityEngine.Quaternion.identity;
			bulletStartOffset = agent.bulletShootPosition.localPosition;
			agent.transform.rotation = origRotation;
		} else {
			bulletStartOffset = new UnityEngine.Vector3(0, 1.4f, 0.9f);
		}
	}

	public void MoveTowardsObjective(UnityEngine.Vector3 _objectivePos, float _delta) {
		MoveTowardsMovingTarget(_objectivePos);
	}

	/// <summary>
	/// Plans again when the goal moved more than 15 units, or else more than the path's remaining
	/// cost. For example, a goal that moved 4 with a remaining cost of 3 gives 16 &gt; 9, so the
	/// path is planned again. A new waypoint is taken only when there is none or the agent is
	/// standing on it.
	/// </summary>
	void MoveTowardsMovingTarget(UnityEngine.Vector3 _objectivePos) {
		var destinationPackedCoordinate = GroundedPosition(_objectivePos);
		var originTrackedCoordinate = mapWalker.coordinate;
		var originPackedCoordinate = GroundedPosition(originTrackedCoordinate);
		var result = PathTrackerResult.Searching;
		var oldDest = pathTracker.GetGoalLocation();
		var newDestinationIsFarEnough = oldDest.SquaredDistanceTo(destinationPackedCoordinate) > movedFarEnoughToRequireRecalculation * movedFarEnoughToRequireRecalculation;
		if (!newDestinationIsFarEnough) {
			var pathCostToDestination = pathTracker.RemainingCost();
			newDestinationIsFarEnough = ((float) oldDest.SquaredDistanceTo(destinationPackedCoordinate)) > pathCostToDestination * pathCostToDestination;
		}
		if (newDestinationIsFarEnough) {
			var numStepsUntilMayCalculateAPath = pathRequestCop.HowManyStepsUntilIMayCalculateAPath(gameCharacterId);
			if (numStepsUntilMayCalculateAPath > maxStepsToWaitForPath) {
				Wander(0);
				return;
			}

			if (numStepsUntilMayCalculateAPath > 0) {
				walker.SetCommands(MoveMode.Stop, UnityEngine.Vector3.zero, GazeMode.LookAtTarget, _objectivePos, WWPModeFlags.LookAtEyeLevel);
				return;
			}

			pathTracker.SetStartAndGoal(originPackedCoordinate, destinationPackedCoordinate);
			// Clearing the waypoint makes the next check ask the new path for its first step.
			currentMoveTarget.Invalidate();
		}

		// Compares the raw walker coordinate, not the grounded one, to decide whether the waypoint
		// is reached.
		if (currentMoveTarget.IsInvalid() || currentMoveTarget == originTrackedCoordinate) {
			result = pathTracker.WhereDoIGoNext(originPackedCoordinate, out currentMoveTarget);
		} else {
			result = PathTrackerResult.ExistingCoordinate;
		}

		// The agent runs to the block centre while a waypoint exists. On arrival it stops and
		// ignores gaze. While the path is impossible or still searching, it stops but keeps facing
		// the objective. Any other result throws.
		switch (result) {
			case PathTrackerResult.NewCoordinate:
			case PathTrackerResult.ExistingCoordinate: {
				var pos = currentMoveTarget.ToVector3MidBlock();
				walker.SetCommands(MoveMode.Run, pos, GazeMode.LookAtTarget, pos, WWPModeFlags.LookAtEyeLevel);
				break;
			}
			case PathTrackerResult.Arrived:
				walker.SetCommands(MoveMode.Stop, UnityEngine.Vector3.zero, GazeMode.DontCare, UnityEngine.Vector3.zero, WWPModeFlags.None);
				break;
			case PathTrackerResult.Impossible:
				walker.SetCommands(MoveMode.Stop, UnityEngine.Vector3.zero, GazeMode.LookAtTarget, _objectivePos, WWPModeFlags.LookAtEyeLevel);
				break;
			case PathTrackerResult.Searching:
				walker.SetCommands(MoveMode.Stop, UnityEngine.Vector3.zero, GazeMode.LookAtTarget, _objectivePos, WWPModeFlags.LookAtEyeLevel);
				break;
			default:
				throw new UnityEngine.Assertions.AssertionException("Unexpected path tracker result", "Don't know what to do");
		}
	}

	/// <summary>
	/// Adds 10% per power level: power 0 gives 1, power 3 gives 1.3.
	/// </summary>
	static float HasteMultiplier(float power) {
		return 1 + 0.1f * power;
	}

	/// <summary>
	/// Keeps the current waypoint only while calls come on consecutive steps and the waypoint is
	/// neither reached nor invalid. A wander interrupted for a step therefore picks again. With no
	/// valid neighbor, the agent stops.
	/// </summary>
	public void Wander(float _delta) {
		var here = mapWalker.coordinate;

		var currentStep = ServiceLocator.simulation.currentStep;
		var isFollowingStep = currentStep - 1 == lastWanderStep;
		lastWanderStep = currentStep;
		if (!isFollowingStep || currentMoveTarget.IsInvalid() || currentMoveTarget == here) {
			var dir = LedgeFinder.AnalogRotationTo8Direction(mapWalker.heading);
			currentMoveTarget =  ledgeFinder.GetRandomNeighbor(here, dir, randomDirectionsProbabilities);
		}
		if (currentMoveTarget.IsInvalid()) {
			walker.SetCommands(MoveMode.Stop, UnityEngine.Vector3.zero, GazeMode.DontCare, UnityEngine.Vector2.zero, WWPModeFlags.None);
			return;
		}

		var pos = currentMoveTarget.ToVector3MidBlock();
		walker.SetCommands(MoveMode.Run, pos, GazeMode.LookAtTarget, pos, WWPModeFlags.LookAtEyeLevel);
	}

	/// <summary>
	/// Steps one block away from the enemy each time the waypoint needs renewing, under the same
	/// consecutive-step rule as Wander. The stuck flag is cleared on every call and set only when
	/// no neighbor exists that way. With _backwards, the agent omni-runs while still facing the
	/// enemy.
	/// </summary>
	public void WanderRetreat(UnityEngine.Vector3 _enemyPos, bool _backwards) {
		isStuckOnWanderRetreat = false;
		var here = mapWalker.coordinate;

		var currentStep = ServiceLocator.simulation.currentStep;
		var isFollowingStep = currentStep - 1 == lastWanderStep;
		lastWanderStep = currentStep;
		if (!isFollowingStep || currentMoveTarget.IsInvalid() || currentMoveTarget == here) {
			// This vector points from the enemy toward the agent, so it selects the neighbor
			// away from the enemy.
			var enemyDirection = position - _enemyPos;
			var dir = LedgeFinder.AnalogRotationTo8Direction(enemyDirection);
			currentMoveTarget =  ledgeFinder.GetNeighborFromDirection(here, dir);
		}
		if (currentMoveTarget.IsInvalid()) {
			isStuckOnWanderRetreat = true;
			walker.SetCommands(MoveMode.Stop, UnityEngine.Vector3.zero, GazeMode.DontCare, UnityEngine.Vector2.zero, WWPModeFlags.None);
			return;
		}

		var pos = currentMoveTarget.ToVector3MidBlock();
		if (_backwards) {
			walker.SetCommands(MoveMode.OmniRun, pos, GazeMode.LookAtTarget, _enemyPos, WWPModeFlags.LookAtEyeLevel);
		} else {
			walker.SetCommands(MoveMode.Run, pos, GazeMode.LookAtTarget, pos, WWPModeFlags.LookAtEyeLevel);
		}
	}

	public bool isCurrentTargetInvalid() {
		// Reports whether the latest WanderRetreat found no block to retreat to.
		return isStuckOnWanderRetreat;
	}

	public void EngageObjective(UnityEngine.Vector3 _objectivePos, float _delta) {
		MoveTowardsMovingTarget(_objectivePos);
	}

	public void StayOnPlace(float _delta) {
		// Only movement is stopped, so the previous gaze command stays in force. Animation is
		// skipped while the simulation rewinds.
		walker.SetMoveCommand(MoveMode.Stop, UnityEngine.Vector3.zero, WWPModeFlags.None);
		if (!ServiceLocator.simulation.isRewinding()) {
			selfGOAPagent.animationController.Run(0, FrontMovingVelocity());
		}
	}

	public void ResetScripts() {
	}

	public float FrontMovingVelocity() {
		return walker.forwardMovingVelocity;
	}

	public VectorAvaliable GetCurrentWanderHeadedPoint() {
		return new VectorAvaliable(UnityEngine.Vector3.zero, true);
	}

	public void RotateAndMoveOnGravity(UnityEngine.Vector3 _objectivePos, float _delta) {
		// Turns to the target with movement zeroed; the walker's own Step keeps handling gravity.
		walker.SetGazeCommand(GazeMode.LookAtTarget, _objectivePos, WWPModeFlags.LookAtEyeLevel);
		walker.SetMovementToZero();
	}

	public bool GetNewWanderPoint(UnityEngine.Vector3 _Pos, out UnityEngine.Vector3 newWanderPoint) {
		newWanderPoint = _Pos;
		return false;
	}

	public void SetWanderingStatus(bool _isWandering) {
	}

	public void SetAcceptedDistanceForNewPath(int _distance = 0, int _maxDistance = 2) {
	}

	public void Teleport(UnityEngine.Vector3 destination) {
		walker.Teleport(destination);
	}

	public bool IsGrounded() {
		return mapWalker.IsGroundedForAnimations();
	}

	public System.Collections.Generic.List<int> HashCodes() {
		// Gives the tracker's thorough checksum separately from the waypoint hash, so a mismatch
		// can be traced to one of them.
		return new System.Collections.Generic.List<int> {
			pathTracker.CreateThoroughChecksum(),
			currentMoveTarget.GetHashCode()
		};
	}

	public UnityEngine.Vector3[] GetCurrentPathNodes() {
		return null;
	}

	public UnityEngine.Transform GetSelfGoapAgentTransform {
		get {
			return selfGOAPagent.transform;
		}
	}

	public UnityEngine.Vector3 position {
		get {
			return mapWalker.position;
		}
	}

	public void Step(int step, float dt) {
		// Does nothing before SetUp, because walker is null until then.
		if (initialized) {
			walker.Step(step, dt);
		}
	}

	public Snapshot CreateSnapshot() {
		// Holds every field that RestoreSnapshot writes back; a new piece of mutable state needs
		// to be added to both.
		return new GoapMovementECSnapshot {
			walkerSnapshot = walker.CreateSnapshot(),
			pathTrackerSnapshot = pathTracker.CreateSnapshot(),
			currentMoveTarget = currentMoveTarget,
			lastWanderStep = lastWanderStep,
			isStuckOnWanderRetreatS = isStuckOnWanderRetreat
		};
	}

	public void RestoreSnapshot(Snapshot _snapshot, int _step) {
		// Expects a GoapMovementECSnapshot, as made by CreateSnapshot.
		var snapshot = _snapshot as GoapMovementECSnapshot;
		walker.RestoreSnapshot(snapshot.walkerSnapshot, _step);
		pathTracker.RestoreSnapshot(snapshot.pathTrackerSnapshot, _step);
		currentMoveTarget = snapshot.currentMoveTarget;
		lastWanderStep = snapshot.lastWanderStep;
		isStuckOnWanderRetreat = snapshot.isStuckOnWanderRetreatS;
	}

	public int CreateChecksum() {
		// Weighted sum of the walker and tracker checksums, the waypoint hash and the last wander
		// step; the stuck flag is not part of it.
		return 0x25 * walker.CreateChecksum() +
			0x0d * pathTracker.CreateChecksum() +
			0x047b * currentMoveTarget.GetHashCode() +
			0x00e3 * lastWanderStep;
	}

	public string ProvideChecksumDiagnostics(int indentationLevel) {
		var indents = indentationLevel.ToIndent();
		var result = new System.Text.StringBuilder();
		// Each child gets a header with its checksum, and its own diagnostics are indented one
		// level deeper.
		result.AppendFormat("{0}WalkerWithPhysics (#{1})\n{2}", indents, walker.CreateChecksum(), walker.ProvideChecksumDiagnostics(indentationLevel + 1));
		result.AppendFormat("{0}PathTracker (#{1})\n{2}", indents, pathTracker.CreateChecksum(), pathTracker.ProvideChecksumDiagnostics(indentationLevel + 1));
		return result.ToString();
	}

	public string GetName() {
		return name;
	}

	public UnityEngine.Vector3 BulletStartLocation() {
		// The shoot offset is rotated by the current heading, added to the position, and rounded.
		var position = mapWalker.position + mapWalker.rotationFromHeading() * bulletStartOffset;
		return position.Rounded();
	}

	public void UpdateAgentInScene(UnityEngine.Transform transform) {
		transform.position = mapWalker.position;
		transform.rotation = mapWalker.rotationFromHeading();
	}
	public void PrepBullet(UnityEngine.Vector3 targetPosition, out UnityEngine.Vector3 bulletPosition, out UnityEngine.Vector3 bulletForward, out UnityEngine.Quaternion bulletRotation) {
		bulletPosition = BulletStartLocation();
		// The aim direction is normalised before rounding, and the rotation turns world forward
		// onto that rounded direction.
		bulletForward = (targetPosition - bulletPosition).normalized.Rounded();
		bulletRotation = UnityEngine.Quaternion.FromToRotation(UnityEngine.Vector3.forward, bulletForward);
	}

	/// <summary>
	/// Snaps a world position to its block coordinate and then to the nearest floor that the ledge
	/// finder reports.
	/// </summary>
	public PackedCoordinate GroundedPosition(UnityEngine.Vector3 _pos) {
		var packedPos = new PackedCoordinate(_pos);
		return GroundedPosition(packedPos);
	}

	public PackedCoordinate GroundedPosition(PackedCoordinate _pos) {
		return ledgeFinder.GetNearestFloorToLocation(_pos);
	}

	public MapWalker GetWalker() {
		return mapWalker;
	}

	bool IAmAllowedToSearchThisStep() {
		return true;
	}
}
