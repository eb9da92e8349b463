/*
 * Works out where a solid block touches a character's capsule, which is reduced to a bottom sphere
 * centre and a top height. Stairs, meshes, doors and fences each go to their own shape test; any
 * other solid block is tested as a box.
 */
using UnityEngine;

public class BlockCollision
{
    public static Contact GetContactBlockCharacter(DataBlock block, Vector3i pos, Vector3 bottom, float top)
    {
        // Non-solid blocks never produce a contact, so callers get null and skip the block.
        if (block.IsSolid() == false)
        {
            return null;
        }
        if (block.block is StairBlock)
        {
            return StairCollision.GetContactStairCharacter(block, pos, bottom, top);
        }
        if (block.block is MeshBlock)
        {
            return MeshCollision.GetContactMeshCharacter(block, pos, bottom, top);
        }
        if (block.block is DoorBlock)
        {
            return DoorCollision.GetContactDoorCharacter(block, pos, bottom, top);
        }
        if (block.block is FenceBlock)
        {
            return FenceCollision.GetContactFenceCharacter(block, pos, bottom, top);
        }
        // Any other solid block type is treated as a full unit cube starting at pos.
        return BoxCollision.GetContactBlockCharacter(pos, bottom, top);
    }
}
