/*
 * Moves a character capsule, described by a feet position, height and radius, through a block map
 * and tracks its heading, pitch, ground contact and velocity. Every movement ends in
 * Move(Vector3), which applies the world-space delta, clears the ground, runs
 * MapCharacterCollision against map, derives velocity from the actual displacement and rounds the
 * state. OnCollision takes a corrected position and records ground contacts. Counters and
 * last-call values feed snapshots, ToString and checksum diagnostics, and snapshots are restored
 * through TeleportTo.
 */
using UnityEngine;
using System.Text;

/// <summary>
/// Copies the walker's state and diagnostic counters; height, radius and velocity are not part of
/// it.
/// </summary>
public class MapWalkerSnapshot : Snapshot {
    public Vector3 position;
    public float heading;
    public float pitch;
    public Vector3 groundPoint;
    public Vector3 groundNormal;

    public Vector3 lastMoveDeltaInWorldSpace;
    public Vector3 lastTeleportToPosition;
    public float lastTeleportToHeading;
    public float lastTeleportToPitch;
    public int countOfTeleportToA;
    public int countOfTeleportToB;
    public int countOfOnCollision;
    public int countOfMoveA;
    public int countOfMoveB;

}

public class MapWalker : ICharacterCollider, Steppable, ProvidesChecksumDiagnostics, Snapshotable {
    public MapModel map;
    const float minPitch = -87.0f;
    const float maxPitch = 87.0f;
    internal Vector3 groundPoint;
    internal Vector3 groundNormal;
    internal Vector3 velocity;
    Vector3 lastMoveDeltaInWorldSpace;
    Vector3 lastTeleportToPosition;
    float lastTeleportToHeading;
    float lastTeleportToPitch;
    int countOfTeleportToA;
    int countOfTeleportToB;
    int countOfOnCollision;
    int countOfMoveA;
    int countOfMoveB;

    public Vector3 position {
        get;
        private set;
    }
    public PackedCoordinate coordinate {
        get {
            return new PackedCoordinate(position);
        }
    }

    /// <summary>
    /// Only the yaw of _orientation is used and pitch starts at 0; height and radius are set before
    /// TeleportTo because it may run collision on this walker.
    /// </summary>
    public MapWalker(float _height,
                     float _radius,
                     Vector3 _position,
                     Quaternion _orientation,
                     MapModel _map) {
        map = _map;
        height = _height;
        radius = _radius;
        var eulerAngles = _orientation.eulerAngles;
        TeleportTo(_position, eulerAngles.y);
    }

    public MapWalker(float _height,
                     float _radius,
                     Vector3 _position,
                     float _heading,
                     float _pitch,
                     MapModel _map) {
        map = _map;
        height = _height;
        radius = _radius;
        TeleportTo(_position, _heading, _pitch);
    }

    public float height { get; set; }
    public float radius { get; set; }
    public float heading { get; set; }
    public float pitch { get; set; }

    /// <summary>
    /// Position is the capsule's bottom point: with height 2 and radius 0.5, the bottom sphere
    /// center is 0.5 above it, the top one 1.5 above and the midpoint 1.0 above.
    /// </summary>
    public Vector3 GetBottomSphereCenter() {
        return position + (Vector3.up * radius);
    }
    public Vector3 GetTopSphereCenter() {
        return position + (Vector3.up * (height - radius));
    }
    public Vector3 GetMidPoint() {
        return position + (Vector3.up * height * 0.5f);
    }

    /// <summary>
    /// Ground normal is zeroed before each collision pass, so this stays false until a contact with
    /// a normal y above 0.1 is recorded.
    /// </summary>
    public bool IsGrounded() {
        return groundNormal.y > 0.1f;
    }

    /// <summary>
    /// Casts 0.3 units straight down from the feet into ServiceLocator.mapModel rather than the map
    /// field, independent of the stored ground normal.
    /// </summary>
    public bool IsGroundedForAnimations() {
        Ray checkRay = new Ray(this.position, Vector3.down);
        float maxHeight = 0.3f;
        Vector3i hitBlock = new Vector3i();
        Vector3i hitSide = new Vector3i();
        var result = MapRayIntersection.Raycast(ServiceLocator.mapModel, checkRay, maxHeight, out hitBlock, out hitSide, false);

        return !result.IsEmpty();
    }

    /// <summary>
    /// Heading wraps into 0..360 (370 becomes 10, -30 becomes 330) and pitch is clamped to plus or
    /// minus 87. The local delta is turned by heading only, so pitch does not tilt movement.
    /// </summary>
    public void Move(float _deltaRotation, float _deltaPitch, Vector3 _deltaInLocalSpace) {
        countOfMoveA++;
        heading += _deltaRotation;
        while (heading > 360.0f) { heading -= 360.0f; }
        while (heading < 0.0f) { heading += 360.0f; }

        pitch = Mathf.Clamp(pitch + _deltaPitch, minPitch, maxPitch);
        var q = rotationFromHeading();
        var deltaInWorldSpace = q * _deltaInLocalSpace;

        Move(deltaInWorldSpace);
    }

    /// <summary>
    /// Heading is wrapped as in Move, but pitch is assigned without the clamp.
    /// </summary>
    public void MoveAndRotateTowards(float _newHeading,
                                     float _newPitch,
                                     Vector3 _deltaInLocalSpace) {
        countOfMoveA++;

        heading = _newHeading;
        while (heading > 360.0f) { heading -= 360.0f; }
        while (heading < 0.0f) { heading += 360.0f; }
        heading = heading.GetRoundedValue(100f);

        pitch = _newPitch;

        Move(_deltaInLocalSpace);
    }

    /// <summary>
    /// Ground is cleared before collision so only contacts reported in this pass can set it.
    /// Velocity is first set to the requested delta because OnCollision reads its y sign to decide
    /// whether to accept ground.
    /// </summary>
    public void Move(Vector3 _deltaInWorldSpace) {
        lastMoveDeltaInWorldSpace = _deltaInWorldSpace;
        countOfMoveB++;

        var posBeforeCollision = position;

        position += _deltaInWorldSpace;

        velocity = _deltaInWorldSpace;

        groundPoint = groundNormal = Vector3.zero;
        MapCharacterCollision.Collision(map, this);

        velocity = position - posBeforeCollision;
        // Example: requested y is -0.1 and collision lifts the walker by 0.05, so velocity.y
        // becomes min(0.05, -0.1) = -0.1 and the push-out is not kept as upward speed.
        if (velocity.y > 0.0) {
            // This is to stop all the bouncing.
            // Normally when grounded the y information is clamped away,
            // but since we're going downwards, we have to do something
            // else.
            velocity.y = Mathf.Min (velocity.y, _deltaInWorldSpace.y);
        }

        RoundValues();
    }

    void RoundValues() {
        position = position.Rounded();
        pitch = pitch.Rounded();
        heading = heading.Rounded();
    }

    /// <summary>
    /// A contact becomes ground only while moving down and with an upward-facing normal steeper
    /// than the current ground, so the most upward normal seen in a pass wins.
    /// </summary>
    public void OnCollision(Vector3 _point, Vector3 _normal,
                            Vector3i _blockPos, Vector3 _newPosition) {
        countOfOnCollision++;

        if (velocity.y < 0.0f &&
            _normal.y > 0.001f &&
            _normal.y > groundNormal.y)
        {
            groundPoint = _point.Rounded();
            groundNormal = _normal.Rounded();
        }
        position = _newPosition;
    }

    /// <summary>
    /// Resets ground and velocity, then a zero-length Move settles the walker against the map and
    /// rounds state; with no map, no collision and no rounding happen.
    /// </summary>
    public void TeleportTo(Vector3 _newPosition, float _newHeading, float _newPitch = 0f) {
        lastTeleportToPosition = _newPosition;
        lastTeleportToHeading = _newHeading;
        lastTeleportToPitch = _newPitch;

        countOfTeleportToB++;
        groundPoint = groundNormal = velocity = Vector3.zero;

        position = _newPosition;
        heading = _newHeading;
        pitch = _newPitch;

        if (map != null) { Move(Vector3.zero); } // doing collision with no distance
    }

    /// <summary>
    /// Unlike the other overload, this keeps heading, pitch and horizontal velocity; only vertical
    /// velocity is dropped after the collision.
    /// </summary>
    public void TeleportTo(Vector3 _newPosition)
    {
        lastTeleportToPosition = _newPosition;
        countOfTeleportToA++;

        position = _newPosition.Rounded();

        if (map != null) {
            groundPoint = groundNormal = Vector3.zero;
            // doing collision with no distance:
            if (map != null) {
                MapCharacterCollision.Collision(map, this);
                // Scrap any away velocity:
                velocity = new Vector3(velocity.x, 0, velocity.z);
            }
        }

        RoundValues();
    }

    public Quaternion rotationFromHeading() {
        return Quaternion.AngleAxis(heading, Vector3.up);
    }
    public Quaternion rotationFromPitch() {
        return Quaternion.AngleAxis(-pitch, Vector3.right);
    }
    /// <summary>
    /// Equals rotationFromHeading() * rotationFromPitch(), since Unity's Euler applies the z, x and
    /// y rotations in that order. Pitch is negated because a positive rotation about x tilts
    /// forward downward.
    /// </summary>
    public Quaternion rotationFromHeadingAndPitch() {
        return Quaternion.Euler(-pitch, heading, 0.0f);
    }

    #region Collider implementation

    public string GetName() { return "Mapwalker"; }

    #endregion

    #region Steppable implementation

    public void Step(int step, float dt) {
    }

    #endregion

    #region Snapshotable implementation

    public Snapshot CreateSnapshot() {
        return new MapWalkerSnapshot() {
            position = position,
            heading = heading,
            pitch = pitch,
            groundPoint = groundPoint,
            groundNormal = groundNormal,
            lastMoveDeltaInWorldSpace = lastMoveDeltaInWorldSpace,
            lastTeleportToPosition = lastTeleportToPosition,
            lastTeleportToHeading = lastTeleportToHeading,
            lastTeleportToPitch = lastTeleportToPitch,
            countOfTeleportToA = countOfTeleportToA,
            countOfTeleportToB = countOfTeleportToB,
            countOfOnCollision = countOfOnCollision,
            countOfMoveA = countOfMoveA,
            countOfMoveB = countOfMoveB

        };
    }

    /// <summary>
    /// The argument must be a MapWalkerSnapshot, or snap is null and the first access throws.
    /// TeleportTo runs first because it resets ground and bumps counters, and the assignments after
    /// it overwrite those with the saved values. Velocity is not saved and comes from the settling
    /// collision.
    /// </summary>
    public void RestoreSnapshot(Snapshot _snapshot, int _step) {
        var snap = _snapshot as MapWalkerSnapshot;
        TeleportTo(snap.position, snap.heading, snap.pitch);
        this.groundPoint = snap.groundPoint;
        this.groundNormal = snap.groundNormal;

        this.lastMoveDeltaInWorldSpace = snap.lastMoveDeltaInWorldSpace;
        this.lastTeleportToPosition = snap.lastTeleportToPosition;
        this.lastTeleportToHeading = snap.lastTeleportToHeading;
        this.lastTeleportToPitch = snap.lastTeleportToPitch;
        this.countOfTeleportToA = snap.countOfTeleportToA;
        this.countOfTeleportToB = snap.countOfTeleportToB;
        this.countOfOnCollision = snap.countOfOnCollision;
        this.countOfMoveA = snap.countOfMoveA;
        this.countOfMoveB = snap.countOfMoveB;
    }
    #endregion

    public int CreateChecksum() {
        return QuickChecksum();
    }
    int NormalChecksum() {
        return 617 +
                827 * height.Checksum() +
                673 * radius.Checksum() +
                1171 * heading.Checksum() +
                1153 * pitch.Checksum() +
                83 * position.GetHashCode();
    }
    /// <summary>
    /// Unchecked int arithmetic lets the products wrap; height and radius do not contribute to
    /// CreateChecksum.
    /// </summary>
    int QuickChecksum() {
        return 617 +
        1171 * heading.GetHashCode() +
        1153 * pitch.GetHashCode() +
        83 * position.GetHashCode();
    }
    /// <summary>
    /// Position is printed to six decimals next to the same hash that feeds the checksum, so values
    /// that look equal at six decimals can still be told apart.
    /// </summary>
    public string ProvideChecksumDiagnostics(int indentationLevel) {
        var indent = indentationLevel.ToIndent();
        var sb = new StringBuilder();
        sb.AppendFormat("{0}position : <{1:N6}, {2:N6}, {3:N6}> (#{4})\n",
        indent,
        position.x, position.y, position.z,
        position.GetHashCode()
        );
        sb.AppendFormat("{0}heading: {1}, pitch: {2}, height: {3}, radius: {4}\n",
        indent, heading, pitch, height, radius);
        return sb.ToString();
    }

    public void DrawGizmos() {
    }

    public override string ToString() {
        StringBuilder sb = new StringBuilder();
        sb.AppendFormat("[MapWalker: position={0}, height={1}, radius={2}, heading={3}, pitch={4}]\n",
        position, height, radius, heading, pitch);
        sb.AppendFormat("[MW ext: last delta: {0}; last Teleport: {1}, {2}, {3}; counts: {4}, {5}, {6}, {7}, {8}]",
        lastMoveDeltaInWorldSpace, lastTeleportToPosition, lastTeleportToHeading, lastTeleportToPitch,
        countOfTeleportToA, countOfTeleportToB, countOfOnCollision, countOfMoveA, countOfMoveB);
        return sb.ToString();
    }

}
