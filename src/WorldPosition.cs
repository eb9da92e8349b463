/// <summary>
/// Conversions between world block coordinates and chunk/block indices. The world spans
/// 256 x 128 x 256 blocks.
/// </summary>
public static class WorldPosition
{
    /// <summary>
    /// Each world size is the number of chunks along that axis times the blocks per chunk along it.
    /// </summary>
    public const int X_SIZE = ChunkGrid.X_SIZE * Chunk.X_SIZE;
    public const int Y_SIZE = ChunkGrid.Y_SIZE * Chunk.Y_SIZE;
    public const int Z_SIZE = ChunkGrid.Z_SIZE * Chunk.Z_SIZE;

    /// <summary>
    /// Bounds are half-open: 0 up to but excluding each size, so X_SIZE itself is outside.
    /// </summary>
    public static bool Check(int x, int y, int z)
    {
        return x >= 0 && x < X_SIZE && y >= 0 && y < Y_SIZE && z >= 0 && z < Z_SIZE;
    }

    /// <summary>
    /// Outside the world the chunk is -1.
    /// </summary>
    public static ChunkBlockIndex ToChunkAndBlockIndex(int x, int y, int z)
    {
        if (!Check(x, y, z))
        {
            // With chunk -1 the block index of 0 carries no meaning; callers test the chunk first.
            return new ChunkBlockIndex(-1, 0);
        }
        return new ChunkBlockIndex(ToChunkIndex(x, y, z), ToBlockIndex(x, y, z));
    }

    public static ChunkBlockIndex ToChunkAndBlockIndex(Vector3i pos)
    {
        return ToChunkAndBlockIndex(pos.x, pos.y, pos.z);
    }

    public static Vector3i ToWorldPosition(ChunkPosition chunk, BlockPosition block)
    {
        // Chunk coordinates are shifted left by Chunk's bit counts and the block offsets added,
        // the opposite direction of ToChunkIndex and ToBlockIndex.
        return new Vector3i(
            (chunk.x << Chunk.X_BITS) + block.x,
            (chunk.y << Chunk.Y_BITS) + block.y,
            (chunk.z << Chunk.Z_BITS) + block.z);
    }

    public static int ToBlockIndex(int x, int y, int z)
    {
        // No range check here: an out-of-world coordinate still yields an index, so guard with
        // Check first.
        return BlockPosition.ToIndex(x & Chunk.X_MASK, y & Chunk.Y_MASK, z & Chunk.Z_MASK);
    }

    public static int ToChunkIndex(int x, int y, int z)
    {
        // C# right shift of an int is arithmetic, so a negative coordinate such as -1 gives chunk
        // coordinate -1 rather than 0.
        return new ChunkPosition(x >> Chunk.X_BITS, y >> Chunk.Y_BITS, z >> Chunk.Z_BITS).ToIndex();
    }
}
