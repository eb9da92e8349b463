/*
 * Tests a door block against the character by treating the door as a single box turned to the
 * door's direction.
 */
using UnityEngine;

public static class DoorCollision
{
    public static Contact GetContactDoorCharacter(DataBlock block, Vector3i pos, Vector3 bottom, float top)
    {
        // block and pos are rewritten by reference to the door's main part, so the box and
        // direction come from it.
        DoorBlock.GetMainPart(ref block, ref pos);

        BlockDirection direction = DoorBlock.GetFinalBlockDirection(block);
        Box box = Box.TransformBox(DoorBlock.box, pos, direction);
        return BoxCollision.GetContactBoxCharacter(box, bottom, top);
    }
}
