using System;
using UnityEngine;

/// <summary>
/// An axis-aligned box. Block shapes are given in cell space (0..1 per axis) and placed into the
/// world with TransformBox.
/// </summary>
[Serializable]
public struct Box
{
    public Vector3 min;
    public Vector3 max;

    public Vector3 center
    {
        get { return (min + max) * 0.5f; }
    }

    public Vector3 size
    {
        get { return max - min; }
    }

    public static Box MinMax(Vector3 min, Vector3 max)
    {
        Box box;
        box.min = min;
        box.max = max;
        return box;
    }

    public static Box CenterSize(Vector3 center, Vector3 size)
    {
        return MinMax(center - size * 0.5f, center + size * 0.5f);
    }

    public static Box TransformBox(Box box, Vector3 position)
    {
        return MinMax(box.min + position, box.max + position);
    }

    /// <summary>
    /// Turns the box about the vertical axis through the cell centre so that its Forward (+z)
    /// side faces direction, then moves it to position.
    /// </summary>
    public static Box TransformBox(Box box, Vector3 position, BlockDirection direction)
    {
        Vector3 a = Rotate(box.min, direction);
        Vector3 b = Rotate(box.max, direction);
        Vector3 min = new Vector3(Mathf.Min(a.x, b.x), Mathf.Min(a.y, b.y), Mathf.Min(a.z, b.z));
        Vector3 max = new Vector3(Mathf.Max(a.x, b.x), Mathf.Max(a.y, b.y), Mathf.Max(a.z, b.z));
        return MinMax(min + position, max + position);
    }

    static Vector3 Rotate(Vector3 p, BlockDirection direction)
    {
        float dx = p.x - 0.5f;
        float dz = p.z - 0.5f;
        switch (direction)
        {
            case BlockDirection.Backward:
                return new Vector3(0.5f - dx, p.y, 0.5f - dz);
            case BlockDirection.Right:
                return new Vector3(0.5f + dz, p.y, 0.5f - dx);
            case BlockDirection.Left:
                return new Vector3(0.5f - dz, p.y, 0.5f + dx);
        }
        return p;
    }

    public override string ToString()
    {
        return string.Format("[Box min={0} max={1}]", min, max);
    }
}
