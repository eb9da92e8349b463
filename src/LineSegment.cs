using UnityEngine;

/// <summary>
/// The segment from start to end.
/// </summary>
public struct LineSegment
{
    public Vector3 start;
    public Vector3 end;

    public LineSegment(Vector3 start, Vector3 end)
    {
        this.start = start;
        this.end = end;
    }
}
