/*
 * Simulates a pooled projectile in fixed steps and lets it be saved, restored and checksummed.
 * Reuse arms a bullet with its start state. Each Step moves it one distancePerStep along its
 * direction, casts rays against the voxel map and enemy characters, and applies damage on a unit
 * hit. The bullet is deactivated on a hit or when its step budget runs out, and SetInactive hands
 * the graphic and the bullet back to their pools. BulletSnapshot mirrors every field
 * CreateSnapshot copies, so RestoreSnapshot can return a bullet to an earlier step's state.
 */
using UnityEngine;
using clockstone;

/// <summary>
/// Holds a copy of each piece of bullet state that CreateSnapshot records; Id and the body are not
/// part of it.
/// </summary>
public class BulletSnapshot : Snapshot
{
    public Vector3 position;
    public Vector3 forwardDirection;
    public int stepsRemaining;
    public float distancePerStep;

    public bool isActive;

    public StrStats damage;

    public Quaternion rotation;

    public Team team;

    public EnemyType unitFiringType;

    public int startStep;
    public int useCount;
    public int destroyedStep;
    public Vector3 initialPosition;
    public PurgeReason purgeReason;
    public Vector3 finalPosition;

}

public class Bullet : Steppable, Snapshotable
{
    public Vector3 position;
    Vector3 forwardDirection;
    int stepsRemaining;
    float distancePerStep;
    public bool isActive;

    public Team team;

    public int Id;

    StrStats damage;

    public Quaternion rotation;

    public int startStep = 0;
    /// <summary>
    /// Holds -1 while the bullet is alive and is then set to the step it stopped on.
    /// </summary>
    public int destroyedStep;
    public Vector3 initialPosition;
    public Vector3 finalPosition;
    public PurgeReason purgeReason;

    /// <summary>
    /// Chooses the collision shape in MoveAndCollide: MeleeAi uses two short crossing rays at the
    /// point after the move, and every other type uses one forward ray.
    /// </summary>
    public EnemyType unitFiringType = EnemyType.AnyAi;


    /// <summary>
    /// Counted up on each Reuse and kept in snapshots, so a restore also brings back how many times
    /// this pooled instance was fired.
    /// </summary>
    public int useCount = 0;

    /// <summary>
    /// Length of each melee ray, so each ray reaches 1 unit to either side of the point after the
    /// move.
    /// </summary>
    const float verticalRayLength = 2;


    public Bullet(BulletBody _body)
    {
        bulletBody = _body;
    }

    public BulletBody bulletBody { get; private set; }

    public string GetName()
    {
        return "Bullet_" + Id;
    }

    /// <summary>
    /// Rearms a pooled bullet. The body takes a graphic from the graphic pool only when it has
    /// none. stepsRemaining is the lifetime counted in Step calls.
    /// </summary>
    public void Reuse(int _startStep, Vector3 _position, Vector3 _direction, float _distancePerStep, Quaternion _rotation,
        int _bulletLifeTimeInSteps, StrStats _damage, Team _team, EnemyType _unitFiringType, BulletGraphicType graphicType)
    {
        startStep = _startStep;
        unitFiringType = _unitFiringType;

        // Rounded the same way as after every move, and initialPosition keeps this rounded value.
        position = _position.RoundedByDecimal();
        initialPosition = position;

        forwardDirection = _direction;
        distancePerStep = _distancePerStep;
        rotation = _rotation;
        isActive = true;

        useCount++;

        if (bulletBody != null)
        {
            bulletBody.UpdatePosition(initialPosition);
            bulletBody.SetRotation(_rotation);
            bulletBody.SetActive(true);

            if(bulletBody.bulletGraphic == null)
            {
                BulletGraphic _graphic = ServiceLocator.bulletGraphicPool.GetGraphicBulletOfType(graphicType);
                bulletBody.SetGraphic(_graphic, initialPosition, forwardDirection, distancePerStep, _bulletLifeTimeInSteps);
            }
        }

        stepsRemaining = _bulletLifeTimeInSteps;

        // A new StrStats is built from the given one instead of keeping the caller's reference;
        // null stays null.
        damage = _damage == null ? null : new StrStats(_damage);

        team = _team;

        finalPosition = Vector3.zero;

        destroyedStep = -1;
    }

    /// <summary>
    /// Moves the bullet, syncs the body, then counts the lifetime down. Example: a lifetime of 3
    /// times out on the third Step after Reuse, when stepsRemaining reaches 0.
    /// </summary>
    public void Step(int step, float dt)
    {
        if (!isActive)
        {
            return;
        }

        MoveAndCollide();

        if (bulletBody != null)
        {
            bulletBody.UpdatePosition(position);
        }

        // Counted down even when this step has already deactivated the bullet through a hit.
        stepsRemaining--;
        if (isActive && stepsRemaining <= 0)
        {
            destroyedStep = step;
            SetInactive(PurgeReason.TimedOut);
        }

        // Covers both a hit inside MoveAndCollide and the time-out above, recording where and when
        // the bullet stopped.
        if (!isActive)
        {
            finalPosition = position;
            destroyedStep = step;
        }
    }

    void MoveAndCollide()
    {
        // One step's displacement, not an absolute position.
        Vector3 _positionAfterMove = forwardDirection * distancePerStep;

        if (unitFiringType == EnemyType.MeleeAi)
        {
            // The four end points sit around the point after the move: two lie 1 unit above and
            // below it, and two lie 1 unit to each side across the travel direction.
            var _rayCentralTop = position + _positionAfterMove + Vector3.up * verticalRayLength / 2;
            var _rayCentralButtom = (position + _positionAfterMove) - Vector3.up * verticalRayLength / 2;
            var _rayBottomRight = position + _positionAfterMove + Vector3.Cross(forwardDirection, Vector3.up) * verticalRayLength / 2;
            var _rayUpLeft = (position + _positionAfterMove) - Vector3.Cross(forwardDirection, Vector3.up) * verticalRayLength / 2;

            // The second Ray argument is a direction, so each ray points from one end point
            // towards the opposite one.
            var ray = new Ray(_rayCentralTop, _rayCentralButtom - _rayCentralTop);
            var ray2 = new Ray(_rayBottomRight, _rayUpLeft - _rayBottomRight);
            bool hitTerrain = false;
            bool hitUnit = false;
            Vector3i hitBlockPosition;
            IGameCharacter characterHitted;

            // The vertical ray is tried first. The crossing ray is cast only when the first found
            // neither a unit nor terrain, and a unit hit takes precedence over terrain in both
            // cases.
            CastRay(ray, verticalRayLength, ref hitTerrain, ref hitUnit, out hitBlockPosition, out characterHitted);

            if (hitUnit)
            {
                characterHitted.TakeDamage(damage);
                SetInactive(PurgeReason.HitCharacter);
                // The position still advances on a hit, so finalPosition is the point after the
                // move.
                position += _positionAfterMove;
                position = position.RoundedByDecimal();
            }
            else if (hitTerrain)
            {
                TerrainHit(hitBlockPosition);
                position += _positionAfterMove;
                position = position.RoundedByDecimal();
            }
            else
            {
                CastRay(ray2, verticalRayLength, ref hitTerrain, ref hitUnit, out hitBlockPosition, out characterHitted);
                if (hitUnit)
                {
                    characterHitted.TakeDamage(damage);
                    SetInactive(PurgeReason.HitCharacter);
                }
                else if (hitTerrain)
                {
                    TerrainHit(hitBlockPosition);
                }
                position += _positionAfterMove;
                position = position.RoundedByDecimal();
            }
        }
        else
        {
            // The ray reaches 0.1 past one step's travel from the current position, e.g.
            // distancePerStep 0.5 gives a 0.6 ray. Ray normalises its direction, so only the
            // length argument sets the reach.
            float _raiCastDistance = distancePerStep + 0.1f;
            Vector3 _rayDirection = forwardDirection * _raiCastDistance;
            var ray = new Ray(position, _rayDirection);
            bool hitTerrain = false;
            bool hitUnit = false;
            Vector3i hitBlockPosition;
            IGameCharacter characterHitted;

            CastRay(ray, _raiCastDistance, ref hitTerrain, ref hitUnit, out hitBlockPosition, out characterHitted);

            // A unit hit wins even when the map was also hit, since CastRay flags the unit only
            // when it is nearer.
            if (hitTerrain && !hitUnit)
            {
                TerrainHit(hitBlockPosition);
            }
            else if (hitUnit)
            {
                characterHitted.TakeDamage(damage);
                SetInactive(PurgeReason.HitCharacter);
            }
            // Moves the full step whether or not something was hit.
            position += _positionAfterMove;
            position = position.RoundedByDecimal();
        }
    }

    /// <summary>
    /// The flags are only ever set to true, never cleared. characterHitted can be non-null while
    /// hitUnit stays false, so callers must test hitUnit before using it.
    /// </summary>
    void CastRay(Ray ray, float rayLength, ref bool hitTerrain, ref bool hitUnit, out Vector3i hitBlockPosition,
                out IGameCharacter characterHitted)
    {
        float _terrainDistance = float.PositiveInfinity;
        DataBlock hitData = MapRayIntersection.Raycast(ServiceLocator.mapModel, ray, rayLength, out hitBlockPosition, out Vector3i hitDirection);
        // Only a non-empty solid block counts as terrain, and its distance is measured to the
        // block position.
        bool hitSolidBlock = !hitData.IsEmpty() && hitData.IsSolid();
        if (hitSolidBlock)
        {
            hitTerrain = true;
            _terrainDistance = Vector3.Distance(position, hitBlockPosition);
        }

        // Looks only for characters on the side opposite the bullet's team.
        Team _enemyTeam = team == Team.Local ? Team.Remote : Team.Local;

        EnemyAwarenessManager enemyManager = ServiceLocator.simulation.enemyAwarenessManager;
        characterHitted = enemyManager.ClosestCharacterHitByRay(ray, rayLength, _enemyTeam);

        float _characterDistance = float.PositiveInfinity;

        if (characterHitted != null)
        {
            // Measured to one unit above the character's position. The unit counts only when it is
            // strictly nearer than terrain; with no solid block the terrain distance is infinite,
            // so any character found counts.
            _characterDistance = Vector3.Distance(position, characterHitted.position + Vector3.up);

            if (_terrainDistance > _characterDistance)
            {
                hitUnit = true;
            }
        }

    }

    void TerrainHit(Vector3i _hitBlockPosition)
    {
        SetInactive(PurgeReason.HitTerrain);
    }

    /// <summary>
    /// Returns the graphic to its pool and clears the body's reference before handing the bullet
    /// back to the bullet pool. When called from Step, Step afterwards records finalPosition and
    /// destroyedStep.
    /// </summary>
    public void SetInactive(PurgeReason reason)
    {
        isActive = false;
        purgeReason = reason;

        if (bulletBody != null)
        {
            if (bulletBody.bulletGraphic != null)
            {
                ServiceLocator.bulletGraphicPool.Unspawn(bulletBody.bulletGraphic);
                bulletBody.bulletGraphic = null;
            }
        }

        ServiceLocator.bulletPool.ReturnToPool(this);
    }

    /// <summary>
    /// Damage is rebuilt as a new StrStats on both save and restore, so a snapshot and the live
    /// bullet never hold the same damage object.
    /// </summary>
    public Snapshot CreateSnapshot()
    {
        var snap = new BulletSnapshot();
        snap.position = position;
        snap.forwardDirection = forwardDirection;
        snap.stepsRemaining = stepsRemaining;
        snap.distancePerStep = distancePerStep;
        snap.isActive = isActive;
        snap.damage = damage == null ? null : new StrStats(damage);
        snap.rotation = rotation;
        snap.team = team;

        snap.unitFiringType = unitFiringType;

        snap.startStep = startStep;
        snap.useCount = useCount;
        snap.destroyedStep = destroyedStep;
        snap.initialPosition = initialPosition;
        snap.purgeReason = purgeReason;
        snap.finalPosition = finalPosition;
        return snap;
    }

    public void RestoreSnapshot(Snapshot _snapshot, int _step)
    {
        var snap = (BulletSnapshot)_snapshot;
        position = snap.position;
        forwardDirection = snap.forwardDirection;
        stepsRemaining = snap.stepsRemaining;
        distancePerStep = snap.distancePerStep;
        isActive = snap.isActive;
        damage = snap.damage == null ? null : new StrStats(snap.damage);
        rotation = snap.rotation;
        team = snap.team;

        startStep = snap.startStep;
        useCount = snap.useCount;
        destroyedStep = snap.destroyedStep;
        initialPosition = snap.initialPosition;
        purgeReason = snap.purgeReason;
        finalPosition = snap.finalPosition;

        unitFiringType = snap.unitFiringType;

        // Pushes the restored active state, rotation and position to the body.
        if (bulletBody != null)
        {
            bulletBody.SetActive(isActive);
            bulletBody.SetRotation(rotation);
            bulletBody.UpdatePosition(position);
        }
    }

    public int CreateChecksum()
    {
        return GetHashCode();
    }

    /// <summary>
    /// Rolling hash seeded with 17 over position, direction, remaining steps, step distance and
    /// firing type; unchecked lets the multiplications wrap instead of throwing.
    /// </summary>
    public override int GetHashCode()
    {
        int hash = 17;
        unchecked
        {
            hash = hash * 23 + position.GetHashCode();
            hash = hash * 23 + forwardDirection.GetHashCode();
            hash = hash * 23 + stepsRemaining.GetHashCode();
            hash = hash * 23 + distancePerStep.Checksum();
            hash = hash * 19 + (int)unitFiringType;
            /* don't checksum team, we can infer that it matches with the shooter checksum */
        }
        return hash;
    }

    /// <summary>
    /// Get a lightweight checksum that shouldn't take up much time to compute, for optimizing verification
    /// </summary>
    public int GetQuickChecksum()
    {
        // Every inactive bullet gives the same value, whatever its leftover state.
        if (!isActive)
        {
            return 23;
        }

        // Sums a weighted Id, the position hash and the weighted firing type, e.g. Id 2
        // contributes 27 * 2 + 23 = 77 before the other terms.
        var hash = 27 * Id + 23 + position.GetHashCode() + 19 * (int)unitFiringType;

        return hash;
    }



    /// <summary>
    /// Debug description of the bullet's whole lifetime, with the shooter taken from the damage
    /// stats and the full checksum appended.
    /// </summary>
    public override string ToString()
    {
        string _shooter = "(no shooter)";
        if (damage != null)
        {
            _shooter = damage.shooter;
        }

        string _body = "(none)";
        if (bulletBody)
        {
            _body = $"{bulletBody.name} {(bulletBody.gameObject.GetActive() ? "on " : "off")}";
        }

        return $"[{purgeReason} bullet at {position.ToDetailedString()}, dir: {forwardDirection.ToDetailedString()}, ttl: {stepsRemaining}, useCount: {useCount}, d/st: {distancePerStep}, body: {_body}; fired by {_shooter}, lived from {startStep} to {destroyedStep}, at {initialPosition.ToDetailedString()} to {finalPosition.ToDetailedString()}; Firing type {unitFiringType}. Hash #{CreateChecksum()}]";
    }


}
