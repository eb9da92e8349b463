/*
 * Plain data holder for a movement component's saved walker, path and wander state.
 */
using UnityEngine;

public class GoapMovementECSnapshot : Snapshot {
	public Snapshot walkerSnapshot;
	public Snapshot pathTrackerSnapshot;

	public PackedCoordinate currentMoveTarget;
	public int lastWanderStep;
	public bool isStuckOnWanderRetreatS;

}
