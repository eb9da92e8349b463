using UnityEngine;

/// <summary>
/// Intersects a ray with a mesh block's bounds box, turned to the block direction, and returns -1
/// when it misses.
/// </summary>
public class MeshIntersection
{
    public static float MeshRayIntersection(DataBlock block, Vector3i pos, Ray ray)
    {
        MeshBlock mesh = (MeshBlock)block.block;
        BlockDirection direction = block.direction;
        Box localBox = Box.TransformBox(mesh.bounds, pos, direction);

        return BoxIntersection.BoxRayIntersection(localBox, ray);
    }
}
