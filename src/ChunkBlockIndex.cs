/// <summary>
/// A block addressed by its chunk index and its index inside that chunk. A negative chunk means
/// the position lies outside the world.
/// </summary>
public struct ChunkBlockIndex
{
    public int chunk;
    public int block;

    public ChunkBlockIndex(int chunk, int block)
    {
        this.chunk = chunk;
        this.block = block;
    }

    public bool Check()
    {
        return chunk >= 0;
    }

    public static ChunkBlockIndex AddX(int chunkIndex, int blockIndex)
    {
        return Step(chunkIndex, blockIndex, Chunk.Y_BITS, Chunk.X_MASK, ChunkGrid.Y_BITS, ChunkGrid.X_MASK, 1);
    }

    public static ChunkBlockIndex SubX(int chunkIndex, int blockIndex)
    {
        return Step(chunkIndex, blockIndex, Chunk.Y_BITS, Chunk.X_MASK, ChunkGrid.Y_BITS, ChunkGrid.X_MASK, -1);
    }

    public static ChunkBlockIndex AddY(int chunkIndex, int blockIndex)
    {
        return Step(chunkIndex, blockIndex, 0, Chunk.Y_MASK, 0, ChunkGrid.Y_MASK, 1);
    }

    public static ChunkBlockIndex SubY(int chunkIndex, int blockIndex)
    {
        return Step(chunkIndex, blockIndex, 0, Chunk.Y_MASK, 0, ChunkGrid.Y_MASK, -1);
    }

    public static ChunkBlockIndex AddZ(int chunkIndex, int blockIndex)
    {
        return Step(chunkIndex, blockIndex, Chunk.X_BITS + Chunk.Y_BITS, Chunk.Z_MASK, ChunkGrid.X_BITS + ChunkGrid.Y_BITS, ChunkGrid.Z_MASK, 1);
    }

    public static ChunkBlockIndex SubZ(int chunkIndex, int blockIndex)
    {
        return Step(chunkIndex, blockIndex, Chunk.X_BITS + Chunk.Y_BITS, Chunk.Z_MASK, ChunkGrid.X_BITS + ChunkGrid.Y_BITS, ChunkGrid.Z_MASK, -1);
    }

    /// <summary>
    /// Moves one block along one axis. Past the chunk's edge the block wraps to the other side
    /// and the chunk steps too; past the grid's edge the result is invalid.
    /// </summary>
    static ChunkBlockIndex Step(int chunkIndex, int blockIndex, int blockShift, int blockMask, int chunkShift, int chunkMask, int delta)
    {
        int b = ((blockIndex >> blockShift) & blockMask) + delta;
        if (b >= 0 && b <= blockMask)
        {
            return new ChunkBlockIndex(chunkIndex, blockIndex + (delta << blockShift));
        }

        int c = ((chunkIndex >> chunkShift) & chunkMask) + delta;
        int wrappedBlock = (blockIndex & ~(blockMask << blockShift)) | ((b & blockMask) << blockShift);
        if (c < 0 || c > chunkMask)
        {
            return new ChunkBlockIndex(-1, wrappedBlock);
        }
        return new ChunkBlockIndex(chunkIndex + (delta << chunkShift), wrappedBlock);
    }
}
