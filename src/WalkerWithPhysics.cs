using System;
using System.Text;
using UnityEngine;

/// <summary>
/// MapWalker with built-in RateOfAccelerationChange implementation.
/// </summary>
public class WalkerWithPhysics : Steppable, ProvidesChecksumDiagnostics, Snapshotable
{
    /// <summary>
    /// Signed forward speed in m/s from the last UpdateVelocity, before scaling by dt. It is
    /// negative when walking backward.
    /// </summary>
    public float forwardMovingVelocity { get; private set; }

    private readonly MapWalker mapWalker;

    private GazeMode gazeMode;
    private Vector3 gazeTarget = Vector3.zero;
    private const float eyeHeight = 1.75f;

    private MoveMode moveMode = MoveMode.Stop;
    private Vector3 moveTarget;

    private float previousForward;
    private float previousStrafe;

    private float maxForwardSpeed;
    private float maxBackwardSpeed;
    private float maxStrafeSpeed;
    private float maxTurnRate; // maximum degrees/second argument change (heading or pitch)
    /// <summary>
    /// Weight given to the new desired velocity on each step. With 0.2, a walker starting from rest
    /// toward a desired 1 reaches 0.2, then 0.36, then 0.488. With 1 it snaps to the desired value
    /// at once.
    /// </summary>
    private float rateOfAccelerationChange;

    private float verticalVelocity;

    /// <summary>
    /// In m/s². It is applied only while not grounded, and the fall speed is capped at -10 m/s in
    /// UpdateVelocity.
    /// </summary>
    private const float forceOfGravity = -9.81f;

    /// <summary>
    /// Initializes the walker with physics based on a provided <see cref="MapWalker"/>.
    /// </summary>
    /// <param name="_mapWalker"> The <see cref="MapWalker"/> to provide physics.</param>
    public WalkerWithPhysics(MapWalker _mapWalker)
    {
        mapWalker = _mapWalker;
        forwardMovingVelocity = 0;
    }

    /// <summary>
    /// Teleports the NPC to the destination.
    /// </summary>
    public void Teleport(Vector3 destination)
    {
        mapWalker.TeleportTo(destination);
        // Clears the fall speed so the walker does not arrive already falling. Stop makes Step do
        // nothing until a new move command. previousForward and previousStrafe keep their values,
        // so the next move blends from them.
        verticalVelocity = 0;
        moveMode = MoveMode.Stop;
    }

    /// <summary>
    /// Sets the speeds for the walker.
    /// </summary>
    /// <param name="_maxForwardSpeed">Max speed walking forward in m/s.</param>
    /// <param name="_maxStrafeSpeed">Max speed strafing in m/s.</param>
    /// <param name="_maxBackwardSpeed">Max speed walking backward in m/s.</param>
    /// <param name="_maxTurnRate">Max turn rate heading and pitch argument change in degrees/s</param>
    /// <param name="_rateOfAccelerationChange">Factor in percentage (0,1] used to interpolate NPC's velocities 
    /// and achieve progressive changes over time.</param>
    public void SetSpeeds(float _maxForwardSpeed, float _maxStrafeSpeed, float _maxBackwardSpeed, float _maxTurnRate, float _rateOfAccelerationChange)
    {
        maxForwardSpeed = _maxForwardSpeed;
        maxStrafeSpeed = _maxStrafeSpeed;
        maxBackwardSpeed = _maxBackwardSpeed;
        maxTurnRate = _maxTurnRate;
        rateOfAccelerationChange = _rateOfAccelerationChange;
    }

    /// <summary>
    /// Sets the movement and gaze commands.
    /// </summary>
    /// <param name="_moveMode">How to interpret the move target?</param>
    /// <param name="_moveTarget">Where to move towards?</param>
    /// <param name="_gazeMode">How to interpret the gaze target?</param>
    /// <param name="_gazeTarget">Where to point to?</param>
    /// <param name="_flags">Additional modes.</param>
    public void SetCommands(MoveMode _moveMode, Vector3 _moveTarget, GazeMode _gazeMode, Vector3 _gazeTarget, WWPModeFlags _flags)
    {
        SetMoveCommand(_moveMode, _moveTarget, _flags);
        SetGazeCommand(_gazeMode, _gazeTarget, _flags);
    }

    /// <summary>
    /// Sets the movement command.
    /// </summary>
    /// <param name="_mode">Stop, Turn, Run</param>
    /// <param name="_targetPosition">Turn/Run towards where?</param>
    /// <param name="_flags">Additional modes.</param>
    public void SetMoveCommand(MoveMode _mode, Vector3 _targetPosition, WWPModeFlags _flags = WWPModeFlags.None)
    {
        moveTarget = _targetPosition;
        moveMode = _mode;
    }

    /// <summary>
    /// Sets the gaze command.
    /// </summary>
    /// <param name="_mode">How to interpret the gaze target?</param>
    /// <param name="_targetPosition">Where to point at?</param>
    /// <param name="_flags">Additional modes.</param>
    public void SetGazeCommand(GazeMode _mode, Vector3 _targetPosition, WWPModeFlags _flags = WWPModeFlags.None)
    {
        gazeTarget = _targetPosition;
        // Raises the target by eyeHeight so the pitch aims at eye level rather than at the
        // target's base.
        if ((_flags & WWPModeFlags.LookAtEyeLevel) != 0)
        {
            gazeTarget.y += eyeHeight;
        }
        gazeMode = _mode;
    }

    public void SetMovementToZero()
    {
        // Only the reported velocity is cleared. The blend state in previousForward and
        // previousStrafe is kept.
        forwardMovingVelocity = 0.0f;
    }


    // Update for fixed timesteps.    
    public void Step(int step, float dt)
    {
        // In Stop mode there is no turning, no blending and no gravity, so a stopped walker does
        // not fall.
        if (moveMode != MoveMode.Stop)
        {
            // Both calls read the heading from before this step's turn. Move then applies the turn
            // and the translation together.
            UpdateLooking(out float deltaHeading, out float deltaPitch, dt);
            Vector3 moveVector = UpdateVelocity(dt);
            mapWalker.Move(deltaHeading, deltaPitch, moveVector);
        }
    }

    // Helper methods

    /// <summary>
    /// Use gazeMode and gazeTarger to determine heading and pitch change between 0 and maxTurnRate * dt.
    /// </summary>
    /// deltaHeading in degrees clamped by [-maxTurnRate * dt, maxTurnRate * dt].
    /// deltaPitch in degrees clamped by [-maxTurnRate * dt, maxTurnRate * dt].
    private void UpdateLooking(out float deltaHeading, out float deltaPitch, float dt)
    {
        if (gazeMode != GazeMode.LookAtTarget)
        {
            // No Action.
            deltaHeading = 0f;
            deltaPitch = 0f;
            return;
        }

        float heading = mapWalker.heading;
        float pitch = mapWalker.pitch;

        // In this mode: gazeTarget is absolute worldspace and walker will face towards it.
        Vector3 d = gazeTarget - mapWalker.position;

        // Update the heading, limiting it to the desired turn rate.
        float maxHeadingChange = maxTurnRate * dt;
        // Atan2(x, z) gives 0° along +z and 90° along +x. A target offset of (1, 0, 1) gives 45°.
        float desiredHeading = Mathf.Atan2(d.x, d.z) * Mathf.Rad2Deg;
        // DeltaAngle wraps the difference into [-180, 180] so the walker turns the short way. From
        // a heading of 170 to a desired -170 it gives +20, not -340.
        float signedHeadingDifference = Mathf.DeltaAngle(heading, desiredHeading);
        // With maxTurnRate 90 and dt 0.02, heading changes by at most 1.8° per step.
        deltaHeading = Mathf.Clamp(signedHeadingDifference, -maxHeadingChange, maxHeadingChange);

        // Update the pitch, limiting it to the desired turn rate.
        float maxPitchChange = maxTurnRate * dt;
        // Positive when the target is above. A target straight above or below gives ±90.
        float desiredPitch = Mathf.Atan2(d.y, Mathf.Sqrt(d.x * d.x + d.z * d.z)) * Mathf.Rad2Deg;
        float signedPitchDifference = Mathf.DeltaAngle(pitch, desiredPitch);
        deltaPitch = Mathf.Clamp(signedPitchDifference, -maxPitchChange, maxPitchChange);
    }

    /// <summary>
    /// Determine where the eyes are.
    /// </summary>
    /// <returns>Eye position in MapWalker-local space.</returns>
    private Vector3 EyePosition()
    {
        Vector3 pos = mapWalker.position;
        pos.y += eyeHeight;
        return pos;
    }

    // Debug values for recording in the editor inspector window.
    private Vector3 debugDesiredVelocity;

    /// <returns>A vector to move by this frame.</returns>
    private Vector3 UpdateVelocity(float dt)
    {
        float desiredForward = 0;
        float desiredStrafe = 0;

        switch (moveMode)
        {
            case MoveMode.Stop:
                break;
            case MoveMode.Run:
            {
                Vector3 v = moveTarget - mapWalker.position;
                v.y = 0;
                float distanceToStart2D = v.magnitude;

                // Within 0.1 m horizontally the desired velocity stays zero, so the blend decays
                // toward a stop instead of overshooting.
                if (distanceToStart2D > 0.1f)
                {
                    float angleToTargetFromProvidedWorldForward = (Mathf.Atan2(v.x, v.z)) * Mathf.Rad2Deg;
                    var deltaAngleFromMapFacingToTarget = Mathf.DeltaAngle(mapWalker.heading, angleToTargetFromProvidedWorldForward);
                    float maxDifferenceToStartForwardMovingAt = 50;
                    float minDifferenceToStartForwardMovingAt = 10;
                    float deltaAngleToTarget = Mathf.Abs(deltaAngleFromMapFacingToTarget);
                    // InverseLerp(50, 10, angle) gives 1 within 10° of the target, 0 beyond 50°,
                    // and is linear in between. At 30° it gives 0.5. The walker therefore turns
                    // mostly in place before running. Run never strafes or backs up.
                    desiredForward = Mathf.InverseLerp(maxDifferenceToStartForwardMovingAt, minDifferenceToStartForwardMovingAt, deltaAngleToTarget);
                    desiredForward = Mathf.Clamp01(desiredForward);
                }
                else
                {
                    // Reached the target. this way it head towards it but stop min distance close to it.
                }
                break;
            }
            case MoveMode.OmniRun:
            {
                Vector3 v = moveTarget - mapWalker.position;
                v.y = 0;
                float distanceToStart2D = v.magnitude;

                if (distanceToStart2D > 0.1f)
                {
                    // Compute the vector towards the target.
                    Quaternion worldFacingRotation = mapWalker.rotationFromHeading();
                    
                    Vector3 facingForward = worldFacingRotation * Vector3.forward;
                    Vector3 right = worldFacingRotation * Vector3.right;

                    // Projects the horizontal offset onto the facing axes. After normalizing, any
                    // direction moves at full input. A target straight to the right gives (0, 1),
                    // a pure strafe.
                    float scaleForward = Vector3.Dot(v, facingForward);
                    float scaleRight = Vector3.Dot(v, right);

                    Vector2 mapFacingRelativeMovement = new Vector2(scaleForward, scaleRight).normalized;
                    
                    desiredForward = mapFacingRelativeMovement.x;
                    desiredStrafe = mapFacingRelativeMovement.y;
                }
                else
                {
                    // Reached the target. this way it head towards it but stop min distance close to it.
                }
                break;
            }
        }

        // Interpolate previous moving velocity & newly estimated velocity by provided rateOfAccelerationChange.
        float forward = desiredForward * rateOfAccelerationChange + previousForward * (1 - rateOfAccelerationChange);
        float strafe = desiredStrafe * rateOfAccelerationChange + previousStrafe * (1 - rateOfAccelerationChange);
            
        previousForward = forward;
        previousStrafe = strafe;

        Vector3 v2 = Vector3.zero;
        float intensity = (forward * forward) + (strafe * strafe);
        if (intensity > 1)
        {
            // compress the inputs to fit in unit circle.
            desiredForward /= intensity;
            desiredStrafe /= intensity;
        }
        

        // The backward speed limit applies only when the blended forward component is negative.
        // Only OmniRun produces that.
        if (forward >= 0)
            v2.z = forward * maxForwardSpeed;
        else
            v2.z = forward * maxBackwardSpeed;
        forwardMovingVelocity = v2.z;

        v2.x = strafe * maxStrafeSpeed;

        debugDesiredVelocity = v2;

        // Move grounded state values to walker's snap to floor implementation.
        if (mapWalker.IsGrounded())
        {
            verticalVelocity = 0.0f;
        }
        else
        {
            // Each airborne step adds 9.81·dt downward. With dt 0.02 that is -0.1962 per step,
            // reaching the -10 cap after about 51 steps.
            verticalVelocity = Mathf.Max(-10.0f, verticalVelocity + forceOfGravity * dt);
        }

        v2.y = verticalVelocity;
        // Converts the velocity into the displacement for this step.
        return v2 * dt;
    }

    /// <summary>
    /// Create a snapshot of the agent's logic but not gameobject.
    /// </summary>
    public Snapshot CreateSnapshot()
    {
        // Includes the blend state and the limits so a restored walker steps exactly as the
        // original would. debugDesiredVelocity is not included.
        return new WalkerWithPhysicsSnapshot
        {
            mapWalkerSnapshot = mapWalker.CreateSnapshot() as MapWalkerSnapshot,
            gazeMode = gazeMode,
            gazeTarget = gazeTarget,
            moveMode = moveMode,
            moveTarget = moveTarget,
            previousForward = previousForward,
            previousStrafe = previousStrafe,
            maxForwardSpeed = maxForwardSpeed,
            maxBackwardSpeed = maxBackwardSpeed,
            maxStrafeSpeed = maxStrafeSpeed,
            maxTurnRate = maxTurnRate,
            rateOfAccelerationChange = rateOfAccelerationChange,
            verticalVelocity = verticalVelocity,
            forwardMovingVelocity = forwardMovingVelocity
        };

     }

     /// <summary>
     /// Restore the state represented by a snapshot.
     /// </summary>
     /// <param name="_snapshot">A snapshot created by a compatible agent.</param>
     public void RestoreSnapshot(Snapshot _snapshot, int _step)
    {
        // The snapshot must be a WalkerWithPhysicsSnapshot. Any other type gives null here, and
        // the next line throws.
        WalkerWithPhysicsSnapshot snapshot = _snapshot as WalkerWithPhysicsSnapshot;
        mapWalker.RestoreSnapshot(snapshot.mapWalkerSnapshot, _step);
        gazeMode = snapshot.gazeMode;
        gazeTarget = snapshot.gazeTarget;
        moveMode = snapshot.moveMode;
        moveTarget = snapshot.moveTarget;
        previousForward = snapshot.previousForward;
        previousStrafe = snapshot.previousStrafe;
        maxForwardSpeed = snapshot.maxForwardSpeed;
        maxBackwardSpeed = snapshot.maxBackwardSpeed;
        maxStrafeSpeed = snapshot.maxStrafeSpeed;
        maxTurnRate = snapshot.maxTurnRate;
        rateOfAccelerationChange = snapshot.rateOfAccelerationChange;
        verticalVelocity = snapshot.verticalVelocity;
        forwardMovingVelocity = snapshot.forwardMovingVelocity;
    }

    /// <summary>
    /// Create a checksum of velocity and gaze target.
    /// </summary>
    public int CreateChecksum()
    {
        // Only the thorough variant is exposed. The quick one is used just as its base.
        return CreateThoroughChecksum();
    }

    private int CreateQuickChecksum()
    {
        // Weighted sum of primes that wraps silently on int overflow. Modes add 1 so a zero enum
        // value still contributes. Any new simulated field must be added here, or a divergence in
        // it goes undetected between peers.
        return
        +39
            + 419 * mapWalker.CreateChecksum()
            + 773 * ((int)gazeMode + 1)
            + 827 * gazeTarget.GetHashCode()
            + 359 * ((int)moveMode + 1)
            + 953 * moveTarget.GetHashCode()
            + 701 * verticalVelocity.Checksum();
    }

    private int CreateThoroughChecksum()
    {
        // previousForward, previousStrafe, maxTurnRate and rateOfAccelerationChange are in neither
        // sum.
        return CreateQuickChecksum()
            + 881 * maxForwardSpeed.Checksum()
            + 353 * maxBackwardSpeed.Checksum()
            + 317 * maxStrafeSpeed.Checksum()
            + 113 * forwardMovingVelocity.Checksum();
    }

    public string GetName()
    {
        return "WalkerWithPhysics";
    }

    public string ProvideChecksumDiagnostics(int indentationLevel)
    {
        var indent = indentationLevel.ToIndent();

        var builder = new StringBuilder();
        // Each value is printed next to its hash so a checksum mismatch can be traced to one
        // field.
        builder.AppendFormat("{0}Gaze: {1} at {2:N} #{3}\n", indent, gazeMode, gazeTarget, gazeTarget.GetHashCode());
        builder.AppendFormat("{0}Move: {1} to {2:N} #{3}\n", indent, moveMode, moveTarget, moveTarget.GetHashCode());
        builder.AppendFormat("{0}Max speeds. Fwd: {1} #{2} Strafe: {3} #{4} Rev: {5} #{6}\n", indent, 
            maxForwardSpeed, maxForwardSpeed.Checksum(),
            maxStrafeSpeed, maxStrafeSpeed.Checksum(),
            maxBackwardSpeed, maxBackwardSpeed.Checksum());

        builder.AppendFormat("{0}Velocities. Vert: {1:N} #{2}; Fwd: {3:N} #{4}\n", indent,
            verticalVelocity, verticalVelocity.Checksum(), forwardMovingVelocity, forwardMovingVelocity.Checksum());
        builder.AppendFormat("{0} MapWalker:\n{1}", indent, mapWalker.ProvideChecksumDiagnostics(indentationLevel + 1));

        return builder.ToString();
    }

    /// <summary>
    /// Calls to this method are compiled out unless AI_INSIGHT is defined.
    /// </summary>
    [System.Diagnostics.Conditional("AI_INSIGHT")]
	public void AddDetailsToDebugMessage(AgentDiagnostics diagnostics)
	{
	}
}
