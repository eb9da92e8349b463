/// <summary>
/// One entry of a chunk mesh: which block, what kind of geometry and how many vertices it added.
/// </summary>
public struct BlockTopology
{
    public BlockPosition pos;
    public BlockTopologyType type;
    public int vertexCount;

    public BlockTopology(BlockPosition pos, BlockTopologyType type, int vertexCount)
    {
        this.pos = pos;
        this.type = type;
        this.vertexCount = vertexCount;
    }
}
