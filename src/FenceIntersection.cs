using UnityEngine;

/// <summary>
/// Returns the nearest ray hit over a fence's post box and its connected rail boxes, or -1 when
/// none is hit.
/// </summary>
public class FenceIntersection
{
    public static float FenceRayIntersection(DataBlock block, Vector3i pos, Ray ray)
    {
        ChunkBlockIndex index = WorldPosition.ToChunkAndBlockIndex(pos);
        Chunk chunk = ServiceLocator.map.GetChunk(index.chunk);
        Box box1, box2, box3, box4, box5;
        bool connectXAxis;
        bool connectZAxis;
        // box1 here fills the same output slot that FenceCollision calls stackBox, so it is the
        // box that is always tested.
        FenceBlock.ComputeBoxes(chunk, index.block, out box1, out box2, out box3, out box4, out box5, out connectXAxis, out connectZAxis);

        //replace distance by new distance as we are trying to return the closest point to the ray origin
        float localDistance = BoxIntersection.BoxRayIntersection(Box.TransformBox(box1, pos), ray);
        if (connectXAxis)
        {
            // The three-argument form keeps the smaller positive distance, and a -1 from an
            // earlier miss is replaced by any hit.
            localDistance = BoxIntersection.BoxRayIntersection(Box.TransformBox(box2, pos), ray, localDistance);
            localDistance = BoxIntersection.BoxRayIntersection(Box.TransformBox(box3, pos), ray, localDistance);
        }
        if (connectZAxis)
        {
            localDistance = BoxIntersection.BoxRayIntersection(Box.TransformBox(box4, pos), ray, localDistance);
            localDistance = BoxIntersection.BoxRayIntersection(Box.TransformBox(box5, pos), ray, localDistance);
        }

        // This is -1 only if every tested box was missed.
        return localDistance;
    }
}
