/// <summary>
/// A chunk's position in the 32 x 4 x 32 chunk grid. The index runs y fastest, then x, then z.
/// </summary>
public struct ChunkPosition
{
    public int x;
    public int y;
    public int z;

    public ChunkPosition(int x, int y, int z)
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }

    public int ToIndex()
    {
        return (z << (ChunkGrid.X_BITS + ChunkGrid.Y_BITS)) | (x << ChunkGrid.Y_BITS) | y;
    }

    public static ChunkPosition FromIndex(int index)
    {
        return new ChunkPosition(
            (index >> ChunkGrid.Y_BITS) & ChunkGrid.X_MASK,
            index & ChunkGrid.Y_MASK,
            (index >> (ChunkGrid.X_BITS + ChunkGrid.Y_BITS)) & ChunkGrid.Z_MASK);
    }

    public override string ToString()
    {
        return string.Format("({0}, {1}, {2})", x, y, z);
    }
}
