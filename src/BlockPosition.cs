/// <summary>
/// A block's position inside its chunk. The index runs y fastest, then x, then z, the order
/// ChunkBuilder walks the block array in.
/// </summary>
public struct BlockPosition
{
    public int x;
    public int y;
    public int z;

    public BlockPosition(int x, int y, int z)
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }

    public int ToIndex()
    {
        return ToIndex(x, y, z);
    }

    public static int ToIndex(int x, int y, int z)
    {
        return (z << (Chunk.X_BITS + Chunk.Y_BITS)) | (x << Chunk.Y_BITS) | y;
    }

    public static void FromIndex(int index, out int x, out int y, out int z)
    {
        y = index & Chunk.Y_MASK;
        x = (index >> Chunk.Y_BITS) & Chunk.X_MASK;
        z = (index >> (Chunk.X_BITS + Chunk.Y_BITS)) & Chunk.Z_MASK;
    }
}
