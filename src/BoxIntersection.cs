using UnityEngine;

public class BoxIntersection
{
    /// <summary>
    /// Return the new distance. If the ray doesn't hit the box, return the same distance given.
    /// </summary>
    public static float BoxRayIntersection(Box box, Ray ray, float distance)
    {
        // A negative distance means no hit so far. Example: hits at 2 and 3 give 2; a miss keeps
        // 3.
        float localDistance = BoxRayIntersection(box.min, box.max, ray);
        if (localDistance < 0)
        {
            return distance;
        }
        if (distance < 0)
        {
            return localDistance;
        }
        return Mathf.Min(localDistance, distance);
    }

    /// <summary>
    /// Return distance to box or -1 if ray not intersecting the box.
    /// </summary>
    public static float BoxRayIntersection(Box box, Ray ray)
    {
        return BoxRayIntersection(box.min, box.max, ray);
    }

    /// <summary>
    /// https://gamedev.stackexchange.com/questions/18436/most-efficient-aabb-vs-ray-collision-algorithms
    /// </summary>
    static float BoxRayIntersection(Vector3 boxMin, Vector3 boxMax, Ray ray)
    {
        // Slab test: per-axis entry and exit times; the box is hit when the latest entry comes
        // before the earliest exit. A ray starting inside returns the exit distance; a box fully
        // behind returns -1.
        Vector3 rayStart = ray.origin;
        Vector3 rayDirection = ray.direction;

        Vector3 t1 = Div(boxMin - rayStart, rayDirection);
        Vector3 t2 = Div(boxMax - rayStart, rayDirection);

        MinMax(ref t1.x, ref t2.x);
        MinMax(ref t1.y, ref t2.y);
        MinMax(ref t1.z, ref t2.z);

        float tmin = Mathf.Max(t1.x, t1.y, t1.z);
        float tmax = Mathf.Min(t2.x, t2.y, t2.z);

        if (tmin > tmax)
        {
            return -1;
        }
        if (tmin > 0)
        {
            return tmin;
        }
        if (tmax > 0)
        {
            return tmax;
        }
        return -1;
    }

    static Vector3 Div(Vector3 a, Vector3 b)
    {
        // Float division by zero gives infinity, not an exception.
        return new Vector3(a.x / b.x, a.y / b.y, a.z / b.z);
    }

    //sort a and b and return true if any swap
    static bool MinMax(ref float min, ref float max)
    {
        if (min > max)
        {
            float minBackup = min;
            min = max;
            max = minBackup;
            return true;
        }
        return false;
    }
}
