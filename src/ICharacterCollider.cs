using UnityEngine;

/// <summary>
/// A capsule standing at position: a bottom and a top sphere of radius, pushed out of the blocks
/// by MapCharacterCollision, which reports each push through OnCollision.
/// </summary>
public interface ICharacterCollider
{
    Vector3 position { get; }
    float radius { get; }
    float height { get; }

    Vector3 GetBottomSphereCenter();
    Vector3 GetTopSphereCenter();

    void OnCollision(Vector3 point, Vector3 normal, Vector3i blockPos, Vector3 newPosition);
}
