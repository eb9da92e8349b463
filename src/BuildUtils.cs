/// <summary>
/// Geometry helpers for chunk meshes and lighting.
/// </summary>
public static class BuildUtils
{
    /// <summary>
    /// Turns a vector given for the Front face (+z ahead) into the same vector for side, so
    /// (0, 0, 1) becomes the side's normal.
    /// </summary>
    public static Vector3i TransformVector(CubeSide side, Vector3i v)
    {
        switch (side)
        {
            case CubeSide.Back:
                return new Vector3i(-v.x, v.y, -v.z);
            case CubeSide.Right:
                return new Vector3i(v.z, v.y, -v.x);
            case CubeSide.Left:
                return new Vector3i(-v.z, v.y, v.x);
            case CubeSide.Top:
                return new Vector3i(v.x, v.z, -v.y);
            case CubeSide.Bottom:
                return new Vector3i(v.x, -v.z, v.y);
        }
        return v;
    }
}
