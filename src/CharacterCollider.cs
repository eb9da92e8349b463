/*
 * Holds a capsule-shaped character collider that moves by a delta and then lets the map collision
 * pass push it out of blocks. Move resets the ground state, and during that pass the collision
 * code calls OnCollision for each contact. OnCollision records the most upward-facing ground
 * normal and sets the corrected position. The velocity is then measured from the net displacement.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class CharacterCollider : MonoBehaviour, ICharacterCollider
{
    /// <summary>
    /// The attribute keeps values that were saved under the old field names.
    /// </summary>
    [FormerlySerializedAs("height")]
    public float _height;
    [FormerlySerializedAs("radius")]
    public float _radius;

    public float height
    {
        get
        {
            return _height;
        }
    }
    public float radius
    {
        get
        {
            return _radius;
        }
    }
    public Vector3 position
    {
        get
        {
            return transform.position;
        }
    }

    /// <summary>
    /// groundPoint and groundNormal are only meaningful for the latest Move, because Move zeroes
    /// them.
    /// </summary>
    internal Vector3 groundPoint;
    internal Vector3 groundNormal;
    internal Vector3 velocity;

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(GetBottomSphereCenter(), radius);
        Gizmos.DrawWireSphere(GetTopSphereCenter(), radius);

        if (IsGrounded())
        {
            Gizmos.color = Color.red;
            Gizmos.DrawRay(groundPoint, groundNormal * 0.5f);
        }
    }

    public void Move(Vector3 delta)
    {
        //set new position
        Vector3 previousPosition = transform.position;
        // The position is moved first so the collision pass resolves overlaps at the new spot.
        transform.position += delta;

        //init object
        velocity = delta;
        // A zero normal means not grounded until a contact says otherwise.
        groundPoint = groundNormal = Vector3.zero; 

        //collisions
        MapCharacterCollision.Collision(ServiceLocator.map.model, this);

        //calculate smooth velocity
        velocity = transform.position - previousPosition;
        // Upward speed is capped at the requested rise, so a push out of a step does not count as
        // a jump. With delta.y = -0.1 and a push leaving the net rise at +0.05, velocity.y becomes
        // -0.1.
        if(velocity.y>0)
        {
            velocity.y = Mathf.Min(velocity.y, delta.y);
        }
    }

    public void OnCollision(Vector3 point, Vector3 normal, Vector3i blockPos, Vector3 newPosition)
    {
        Debug.DrawRay(point, normal / 2, Color.blue);

        // A contact only counts as ground while moving down and when its normal faces up more than
        // the ground stored so far.
        if (velocity.y < 0 && normal.y > 0.001f && normal.y > groundNormal.y)
        {
            groundPoint = point;
            groundNormal = normal;
        }
        transform.position = newPosition;
    }

    public Vector3 GetBottomSphereCenter()
    {
        return transform.position + Vector3.up * radius;
    }

    public Vector3 GetTopSphereCenter()
    {
        // This is the position plus the full height, not height minus radius.
        return transform.position + Vector3.up * height;
    }

    public bool IsGrounded()
    {
        return groundNormal.y > 0;
    }
}
