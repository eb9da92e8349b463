using UnityEngine;

/// <summary>
/// Moves a GOAP agent over the map in lock-step: paths towards objectives, wanders, retreats, turns
/// to face, and places bullets. The GoapAgent shows its result with UpdateAgentInScene.
/// </summary>
public interface IAiMovementManager : Steppable, ProvidesChecksumDiagnostics
{
    Vector3 position { get; }
    Transform GetSelfGoapAgentTransform { get; }
    void SetUp(GoapAgent _unit, float _maxSpeed);
    void UpdateStats(AiStats stats);
    void UpdateHasteStats(AiStats stats, int power);
    void SetWanderingStatus(bool _isWandering);
    void MoveTowardsObjective(Vector3 _objectivePos, float _delta);
    void EngageObjective(Vector3 _objectivePos, float _delta);
    void Wander(float _delta);
    void WanderRetreat(Vector3 _enemyPos, bool _backwards);
    void StayOnPlace(float _delta);
    void RotateAndMoveOnGravity(Vector3 _objectivePos, float _delta);
    void PrepBullet(Vector3 targetPosition, out Vector3 bulletPosition, out Vector3 bulletForward, out Quaternion bulletRotation);
    bool isCurrentTargetInvalid();
    float FrontMovingVelocity();
    bool IsGrounded();
    void Teleport(Vector3 destination);
    void UpdateAgentInScene(Transform transform);
    MapWalker GetWalker();
}
