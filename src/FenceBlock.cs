using System;
using UnityEngine;

/// <summary>
/// A fence: a post in the middle of the cell, and two rails across the cell along each axis on
/// which a solid neighbour stands.
/// </summary>
[Serializable]
public class FenceBlock : Block
{
    static readonly Box post = Box.MinMax(new Vector3(0.375f, 0f, 0.375f), new Vector3(0.625f, 1f, 0.625f));
    static readonly Box lowRailX = Box.MinMax(new Vector3(0f, 0.375f, 0.4375f), new Vector3(1f, 0.5625f, 0.5625f));
    static readonly Box highRailX = Box.MinMax(new Vector3(0f, 0.75f, 0.4375f), new Vector3(1f, 0.9375f, 0.5625f));
    static readonly Box lowRailZ = Box.MinMax(new Vector3(0.4375f, 0.375f, 0f), new Vector3(0.5625f, 0.5625f, 1f));
    static readonly Box highRailZ = Box.MinMax(new Vector3(0.4375f, 0.75f, 0f), new Vector3(0.5625f, 0.9375f, 1f));

    /// <summary>
    /// Boxes in cell space: the post, then the two x rails, then the two z rails.
    /// </summary>
    public static void ComputeBoxes(Chunk chunk, int blockIndex, out Box stackBox,
        out Box railX1, out Box railX2, out Box railZ1, out Box railZ2,
        out bool connectXAxis, out bool connectZAxis)
    {
        stackBox = post;
        railX1 = lowRailX;
        railX2 = highRailX;
        railZ1 = lowRailZ;
        railZ2 = highRailZ;
        connectXAxis = chunk.GetLeftBlock(blockIndex).IsSolid() || chunk.GetRightBlock(blockIndex).IsSolid();
        connectZAxis = chunk.GetBackBlock(blockIndex).IsSolid() || chunk.GetFrontBlock(blockIndex).IsSolid();
    }

    public override void Build(ChunkMeshBuilder builder, DataBlock block, BlockPosition pos, int index)
    {
        Box stackBox, railX1, railX2, railZ1, railZ2;
        bool connectXAxis, connectZAxis;
        ComputeBoxes(builder.chunk, index, out stackBox, out railX1, out railX2, out railZ1, out railZ2, out connectXAxis, out connectZAxis);
        builder.AddBox(pos, stackBox);
        if (connectXAxis)
        {
            builder.AddBox(pos, railX1);
            builder.AddBox(pos, railX2);
        }
        if (connectZAxis)
        {
            builder.AddBox(pos, railZ1);
            builder.AddBox(pos, railZ2);
        }
    }
}
