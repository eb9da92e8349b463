/*
 * Tests a mesh block against the character using the mesh's bounds box, moved to the block and
 * turned to its direction.
 */
using UnityEngine;

public class MeshCollision
{
    public static Contact GetContactMeshCharacter(DataBlock block, Vector3 blockPos, Vector3 bottom, float top)
    {
        MeshBlock mesh = (MeshBlock)block.block;
        BlockDirection direction = block.direction;
        Box box = Box.TransformBox(mesh.bounds, blockPos, direction);
        return BoxCollision.GetContactBoxCharacter(box, bottom, top);
    }
}
