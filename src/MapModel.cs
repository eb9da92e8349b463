using UnityEngine;

/// <summary>
/// The voxel world: a 32 x 4 x 32 grid of chunks, each created when a block is first set in it.
/// Reads outside the world or in a missing chunk give an empty block.
/// </summary>
public class MapModel
{
    /// <summary>
    /// A temporary model (the default) gives its chunks no renderers. Map sets it to false.
    /// </summary>
    public bool temporary = true;
    public Transform chunkParent;

    public readonly Chunk[] chunks = new Chunk[ChunkGrid.ARRAY_SIZE];

    /// <summary>
    /// The size of the playable area in blocks, for example (8, 32, 8) for a one-chunk map.
    /// </summary>
    public Vector3 maxBlockPosition { get; set; }

    public void SetBlock(Vector3i pos, Block block)
    {
        SetBlock(pos.x, pos.y, pos.z, new DataBlock(block));
    }

    public void SetBlock(int x, int y, int z, Block block)
    {
        SetBlock(x, y, z, new DataBlock(block));
    }

    public void SetBlock(Vector3i pos, DataBlock block)
    {
        SetBlock(pos.x, pos.y, pos.z, block);
    }

    /// <summary>
    /// Outside the world nothing is set. An empty block creates no chunk.
    /// </summary>
    public void SetBlock(int x, int y, int z, DataBlock block)
    {
        SetBlock(WorldPosition.ToChunkAndBlockIndex(x, y, z), block);
    }

    public void SetBlock(ChunkBlockIndex index, DataBlock block)
    {
        if (!index.Check())
        {
            return;
        }
        if (block.IsEmpty() && chunks[index.chunk] == null)
        {
            return;
        }
        GetChunkInstance(index.chunk).SetBlock(index.block, block);
    }

    public DataBlock GetBlock(int x, int y, int z)
    {
        return GetBlock(WorldPosition.ToChunkAndBlockIndex(x, y, z));
    }

    public DataBlock GetBlock(Vector3i pos)
    {
        return GetBlock(pos.x, pos.y, pos.z);
    }

    public DataBlock GetBlock(ChunkBlockIndex index)
    {
        return GetBlock(index.chunk, index.block);
    }

    public DataBlock GetBlock(int chunkIndex, int blockIndex)
    {
        Chunk chunk = GetChunk(chunkIndex);
        if (chunk == null)
        {
            return default(DataBlock);
        }
        return chunk.blocks[blockIndex];
    }

    public Chunk GetChunkInstance(int cx, int cy, int cz)
    {
        return GetChunkInstance(new ChunkPosition(cx, cy, cz));
    }

    public Chunk GetChunkInstance(ChunkPosition pos)
    {
        int index = pos.ToIndex();
        if (chunks[index] == null)
        {
            chunks[index] = new Chunk(pos, this);
        }
        return chunks[index];
    }

    public Chunk GetChunkInstance(int chunkIndex)
    {
        return GetChunkInstance(ChunkPosition.FromIndex(chunkIndex));
    }

    public Chunk GetChunk(ChunkPosition pos)
    {
        return GetChunk(pos.x, pos.y, pos.z);
    }

    public Chunk GetChunk(int x, int y, int z)
    {
        if (x < 0 || x > ChunkGrid.X_MAX || y < 0 || y > ChunkGrid.Y_MAX || z < 0 || z > ChunkGrid.Z_MAX)
        {
            return null;
        }
        return chunks[new ChunkPosition(x, y, z).ToIndex()];
    }

    public Chunk GetChunk(int chunkIndex)
    {
        if (chunkIndex < 0 || chunkIndex >= chunks.Length)
        {
            return null;
        }
        return chunks[chunkIndex];
    }

    /// <summary>
    /// The number of chunks along each axis that holds every existing chunk, counted from 0.
    /// </summary>
    public Vector3i MaxChunkExtent()
    {
        Vector3i extent = Vector3i.zero;
        foreach (Chunk chunk in chunks)
        {
            if (chunk != null)
            {
                extent.x = Mathf.Max(extent.x, chunk.position.x + 1);
                extent.y = Mathf.Max(extent.y, chunk.position.y + 1);
                extent.z = Mathf.Max(extent.z, chunk.position.z + 1);
            }
        }
        return extent;
    }

    /// <summary>
    /// Reads a grid of column heights: one line per z (the first line is z = 0), one digit per x,
    /// spaces ignored. A column of height h fills y = 0..h-1 with solidBlockId when fillColumns
    /// is set, otherwise only its top block at y = h-1, so a later string can add a floor above
    /// an earlier one. Height 0 adds nothing. The playable area grows to sizeX x sizeZ.
    /// Example: "12\n03" puts 1 block at (0,0), 2 at (1,0), none at (0,1) and 3 at (1,1).
    /// </summary>
    public void LoadFromHeightString(string heights, int sizeX, int sizeZ, bool fillColumns, int solidBlockId)
    {
        DataBlock solid = new DataBlock(solidBlockId, 0);
        string[] rows = heights.Split('\n');
        for (int z = 0; z < rows.Length && z < sizeZ; z++)
        {
            string row = rows[z].Replace(" ", string.Empty).Replace("\t", string.Empty).Replace("\r", string.Empty);
            for (int x = 0; x < row.Length && x < sizeX; x++)
            {
                int height = row[x] - '0';
                if (fillColumns)
                {
                    for (int y = 0; y < height; y++)
                    {
                        SetBlock(x, y, z, solid);
                    }
                }
                else if (height > 0)
                {
                    SetBlock(x, height - 1, z, solid);
                }
            }
        }
        maxBlockPosition = new Vector3(
            Mathf.Max(maxBlockPosition.x, sizeX),
            Mathf.Max(maxBlockPosition.y, Chunk.Y_SIZE),
            Mathf.Max(maxBlockPosition.z, sizeZ));
    }
}
