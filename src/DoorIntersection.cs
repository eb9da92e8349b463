/*
 * Finds where a ray hits a door block's single turned box, or returns -1 when it misses.
 */
using UnityEngine;

public static class DoorIntersection
{
    public static float DoorRayIntersection(DataBlock block, Vector3i pos, Ray ray)
    {
        // As with collision, block and pos are replaced by those of the door's main part.
        DoorBlock.GetMainPart(ref block, ref pos);

        //get box and intersection
        BlockDirection direction = DoorBlock.GetFinalBlockDirection(block);
        Box box = Box.TransformBox(DoorBlock.box, pos, direction);
        return BoxIntersection.BoxRayIntersection(box, ray);
    }
}
