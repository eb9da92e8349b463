/*
 * Finds the distance along a ray to the hit on a shaped block, sending stairs, meshes, fences and
 * doors to their own box tests.
 */
using UnityEngine;

public class BlockIntersection
{
    public static float BlockRayIntersection(DataBlock block, Vector3i pos, Ray ray, float distance)
    {
        if (block.block is StairBlock)
        {
            return StairIntersection.StairRayIntersection(pos, block.direction, ray);
        }
        if (block.block is MeshBlock)
        {
            return MeshIntersection.MeshRayIntersection(block, pos, ray);
        }
        if (block.block is FenceBlock)
        {
            return FenceIntersection.FenceRayIntersection(block, pos, ray);
        }
        if (block.block is DoorBlock)
        {
            return DoorIntersection.DoorRayIntersection(block, pos, ray);
        }
        // Other block types hand back the caller's distance unchanged. The shaped tests ignore it
        // and return their own distance, or -1 when the ray misses.
        return distance;
    }
}
