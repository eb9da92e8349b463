using UnityEngine;

/// <summary>
/// delta runs from characterPoint to blockPoint.
/// </summary>
public class Contact
{
    public Vector3 blockPoint;
    public Vector3 characterPoint;

    public Contact(Vector3 blockPoint, Vector3 capsulePoint)
    {
        this.blockPoint = blockPoint;
        this.characterPoint = capsulePoint;
    }

    public float sqrDistance
    {
        get
        {
            return delta.sqrMagnitude;
        }
    }
    public Vector3 delta
    {
        get
        {
            return blockPoint - characterPoint;
        }
    }
    public Vector3 normal
    {
        get
        {
            // Zero when both points coincide, since Unity normalizes near-zero vectors to zero.
            return delta.normalized;
        }
    }

    /// <summary>
    /// Return closest contact to capsule line (if equal returns highest contact)
    /// </summary>
    public static Contact ClosestToLine(Contact a, Contact b)
    {
        // Neither contact may be null. Near-equal distances prefer the higher characterPoint; an
        // exact height tie returns b.
        if (Mathf.Approximately(a.sqrDistance, b.sqrDistance))
        {
            //choose the one with highest capsule point
            if (a.characterPoint.y > b.characterPoint.y)
            {
                return a;
            }
            return b;
        }
        if (a.sqrDistance < b.sqrDistance)
        {
            return a;
        }
        return b;
    }
    /// <summary>
    /// Returns null if the point is not in the capsule.
    /// </summary>
    public static Contact MovePointToCapsuleEdge(ICharacterCollider collider, Contact contact)
    {
        // Only strictly inside the radius. characterPoint moves 1.2 radius toward the block, in
        // place, so delta then pushes the capsule out with a 0.2 radius margin. Example: radius
        // 0.5, distance 0.3: push 0.3, ending 0.6 away.
        if (contact.sqrDistance < collider.radius * collider.radius)
        {
            contact.characterPoint += contact.normal * (collider.radius * 1.2f);
            return contact;
        }
        return null;
    }
}
