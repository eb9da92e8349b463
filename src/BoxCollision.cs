/*
 * Finds the point on an axis-aligned box nearest to a character's vertical centre line. First a
 * point on that line is picked at the box's top height, then it is clamped into the box. The
 * result pairs the box point with the line point.
 */
using UnityEngine;

public class BoxCollision
{
    /// <summary>
    /// Unlike the overload below, this one also runs MovePointToCapsuleEdge, so it returns null
    /// when the box lies farther than the radius from the line.
    /// </summary>
    public static Contact GetContactBlockCharacter(Vector3i blockPos, ICharacterCollider collider)
    {
        Vector3 bottom = collider.GetBottomSphereCenter();
        float top = collider.GetTopSphereCenter().y;
        // A block at (2,0,5) spans (2,0,5) to (3,1,6).
        Contact contact = GetContactBoxLine(blockPos, blockPos + Vector3.one, bottom, top);
        return Contact.MovePointToCapsuleEdge(collider, contact);
    }

    public static Contact GetContactBlockCharacter(Vector3i blockPos, Vector3 bottom, float top)
    {
        return GetContactBoxLine(blockPos, blockPos + Vector3i.one, bottom, top);
    }

    public static Contact GetContactBoxCharacter(Box box, Vector3 bottom, float top)
    {
        //compute closest point to character line
        return GetContactBoxLine(box.min, box.max, bottom, top);
    }

    /// <summary>
    /// Closest contact to a line(interpolation of bottom and top -> from character collider) and a box. 
    /// </summary>
    static Contact GetContactBoxLine(Vector3 min, Vector3 max, Vector3 bottom, float top)
    {
        Vector3 linePointClosestToBox = bottom;
        // Picks the point on the segment from bottom.y to top that is nearest the box's top face.
        // With bottom.y 1.4 and top 2.8, a box topped at 1 gives 1.4 and a box topped at 2 gives
        // 2.
        linePointClosestToBox.y = Mathf.Clamp(max.y, bottom.y, top);
        return GetContactBoxPoint(min, max, linePointClosestToBox);
    }
    static Contact GetContactBoxPoint(Vector3 boxMin, Vector3 boxMax, Vector3 point)
    {
        Vector3 closestPoint = point;
        // Clamps each axis into [boxMin, boxMax]. If the point is already inside the box it stays
        // where it is, and the contact delta is zero.
        for (int i = 0; i < 3; i++)
        {
            if (closestPoint[i] > boxMax[i])
            {
                closestPoint[i] = boxMax[i];
            }
            if (closestPoint[i] < boxMin[i])
            {
                closestPoint[i] = boxMin[i];
            }
        }
        // The box point comes first and the line point second, so delta and normal point from the
        // character toward the box.
        return new Contact(closestPoint, point);
    }
}
