using UnityEngine;

/// <summary>
/// A character in a slot of the EnemyAwarenessManager (a hero, an AI or an empty slot): stepped,
/// snapshotted and checksummed in lock-step, sensed by the others and hit by bullets.
/// </summary>
public interface IGameCharacter : Steppable
{
    bool isAlive { get; }
    EnemyType characterType { get; }
    byte gameCharacterId { get; set; }
    Vector3 position { get; }
    IEnemyAware sensor { get; }
    bool isSteppable { get; }
    IGameCharacterStats unitStats { get; }
    Vector3 GetShootingAtPosition();
    AABB GetHeadBox();
    AABB GetBodyBox();
    string GetName();
    void TakeDamage(StrStats _damage);
    void TeleportTo(Vector3 _position);
}
