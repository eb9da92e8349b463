/*
 * Plain data for one saved walker state: the underlying MapWalker snapshot plus gaze and move
 * targets, previous inputs, speed limits and velocities.
 */
using UnityEngine;


public class WalkerWithPhysicsSnapshot : Snapshot {
	public MapWalkerSnapshot mapWalkerSnapshot;

  public GazeMode gazeMode;
  public Vector3 gazeTarget;
  public MoveMode moveMode;
  public Vector3 moveTarget;

  public float previousForward;
  public float previousStrafe;

  public float maxForwardSpeed;
  public float maxBackwardSpeed;
  public float maxStrafeSpeed;
  public float maxTurnRate;
  public float rateOfAccelerationChange;
    
  public float verticalVelocity;
  public float forwardMovingVelocity;
}
