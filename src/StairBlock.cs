using System;

/// <summary>
/// A stair: the two boxes of StairCollision turned by the block's direction.
/// </summary>
[Serializable]
public class StairBlock : Block
{
    public override void Build(ChunkMeshBuilder builder, DataBlock block, BlockPosition pos, int index)
    {
        BlockDirection direction = block.direction;
        builder.AddBox(pos, Box.TransformBox(StairCollision.box1, UnityEngine.Vector3.zero, direction));
        builder.AddBox(pos, Box.TransformBox(StairCollision.box2, UnityEngine.Vector3.zero, direction));
    }
}
