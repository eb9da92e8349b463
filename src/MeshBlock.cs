using System;

/// <summary>
/// A block drawn as a model. bounds is its box in cell space before turning by the block's
/// direction; collisions and rays use it.
/// </summary>
[Serializable]
public class MeshBlock : Block
{
    public Box bounds = Box.MinMax(UnityEngine.Vector3.zero, UnityEngine.Vector3.one);

    public override void Build(ChunkMeshBuilder builder, DataBlock block, BlockPosition pos, int index)
    {
        builder.AddBox(pos, Box.TransformBox(bounds, UnityEngine.Vector3.zero, block.direction));
    }
}
