/*
 * Integer 3D position with component-wise addition, flooring from and implicit widening to Unity's
 * float Vector3, and value equality with a matching hash, so it can key dictionaries and sets.
 */
using UnityEngine;

/// <summary>
/// An integer position or offset in block space.
/// </summary>
public struct Vector3i
{
    public int x;
    public int y;
    public int z;

    public static readonly Vector3i zero = new Vector3i(0, 0, 0);
    public static readonly Vector3i one = new Vector3i(1, 1, 1);

    public Vector3i(int x, int y, int z)
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }

    public static Vector3i Floor(Vector3 v)
    {
        // FloorToInt rounds toward negative infinity, so (-0.5, 1.9, 2) becomes (-1, 1, 2), the
        // cell that holds the point, rather than truncating toward zero.
        return new Vector3i(Mathf.FloorToInt(v.x), Mathf.FloorToInt(v.y), Mathf.FloorToInt(v.z));
    }

    public static Vector3i operator +(Vector3i a, Vector3i b)
    {
        return new Vector3i(a.x + b.x, a.y + b.y, a.z + b.z);
    }

    public static implicit operator Vector3(Vector3i v)
    {
        return new Vector3(v.x, v.y, v.z);
    }

    public override bool Equals(object other)
    {
        if (!(other is Vector3i))
            return false;
        Vector3i v = (Vector3i)other;
        return x == v.x && y == v.y && z == v.z;
    }

    public override int GetHashCode()
    {
        // Same scaled XOR as Vector2i, with a third constant for z.
        return 73856093 * x ^ 19349663 * y ^ 83492791 * z;
    }

    public override string ToString()
    {
        return string.Format("({0}, {1}, {2})", x, y, z);
    }
}
