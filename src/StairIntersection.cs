using UnityEngine;

/// <summary>
/// Returns the nearer ray hit over the two stair boxes, or -1 when both are missed.
/// </summary>
public class StairIntersection
{
    public static float StairRayIntersection(Vector3i blockPos, BlockDirection direction, Ray ray)
    {
        //stair box
        Box box1 = Box.TransformBox(StairCollision.box1, blockPos, direction);
        Box box2 = Box.TransformBox(StairCollision.box2, blockPos, direction);

        //get the closest intersection
        float distance = -1;
        // Starting from -1, the first hit is taken as is, and after that the smaller distance is
        // kept.
        distance = BoxIntersection.BoxRayIntersection(box1, ray, distance);
        distance = BoxIntersection.BoxRayIntersection(box2, ray, distance);
        return distance;
    }
}
