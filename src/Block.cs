using System;

/// <summary>
/// One kind of block of a BlockSet. blockID is its slot in the MapManager tables and the id
/// stored in DataBlock. A plain block is a unit cube.
/// </summary>
[Serializable]
public class Block
{
    public string name;
    public int blockID;
    public int glow;
    public bool solid = true;
    public bool transparent;

    public virtual bool IsSolid()
    {
        return solid;
    }

    public DataBlock Create(BlockDirection direction)
    {
        return new DataBlock(this, direction);
    }

    /// <summary>
    /// Adds the faces whose neighbour does not hide them: an empty or transparent neighbour,
    /// unless it is the same transparent block (no faces between two glass blocks).
    /// </summary>
    public virtual void Build(ChunkMeshBuilder builder, DataBlock block, BlockPosition pos, int index)
    {
        Chunk chunk = builder.chunk;
        AddFaceIfVisible(builder, block, chunk.GetFrontBlock(index), pos, CubeSide.Front);
        AddFaceIfVisible(builder, block, chunk.GetBackBlock(index), pos, CubeSide.Back);
        AddFaceIfVisible(builder, block, chunk.GetRightBlock(index), pos, CubeSide.Right);
        AddFaceIfVisible(builder, block, chunk.GetLeftBlock(index), pos, CubeSide.Left);
        AddFaceIfVisible(builder, block, chunk.GetTopBlock(index), pos, CubeSide.Top);
        AddFaceIfVisible(builder, block, chunk.GetBottomBlock(index), pos, CubeSide.Bottom);
    }

    static void AddFaceIfVisible(ChunkMeshBuilder builder, DataBlock block, DataBlock neighbour, BlockPosition pos, CubeSide side)
    {
        if (neighbour.IsEmpty() || (neighbour.IsAlpha() && neighbour.blockID != block.blockID))
        {
            builder.AddFace(pos, side);
        }
    }

    public string DebugDetails(DataBlock block)
    {
        return string.Format("{0} '{1}' #{2} glow {3}: {4}", GetType().Name, name, blockID, glow, block.DebugDetails());
    }

    public override string ToString()
    {
        return name;
    }
}
