using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sits on the map's GameObject. Holds the block tables DataBlock reads (indexed by block id),
/// the mapping of imported block codes, the light computation and block edits with rebuild.
/// </summary>
public class MapManager : MonoBehaviour
{
    const int MAX_LIGHT = 10;

    public static Block[] blocks;
    public static bool[] transparencyTable;
    public static byte[] opaqueTable;

    public BlockMapper blockMapper = new BlockMapper();

    /// <summary>
    /// Cleared by CancelWorldRebuilding: chunk meshes are then no longer rebuilt.
    /// </summary>
    internal bool worldRebuilding = true;

    static readonly Vector3i[] neighbours =
    {
        new Vector3i(1, 0, 0), new Vector3i(-1, 0, 0),
        new Vector3i(0, 1, 0), new Vector3i(0, -1, 0),
        new Vector3i(0, 0, 1), new Vector3i(0, 0, -1)
    };

    static MapManager()
    {
        ResetTables();
    }

    /// <summary>
    /// Only air (id 0: empty, not solid, transparent) is known until a block set is applied.
    /// </summary>
    static void ResetTables()
    {
        blocks = new Block[256];
        transparencyTable = new bool[256];
        opaqueTable = new byte[256];
        SetTableEntry(new Block { name = "Air", blockID = 0, solid = false, transparent = true });
    }

    /// <summary>
    /// A transparent block takes 1 from light passing through it; any other block stops it.
    /// </summary>
    static void SetTableEntry(Block block)
    {
        int id = block.blockID;
        blocks[id] = block;
        transparencyTable[id] = block.transparent;
        opaqueTable[id] = (byte)(block.transparent ? 1 : MAX_LIGHT);
    }

    public void Awake()
    {
        ServiceLocator.mapManager = this;
        Map map = GetComponent<Map>();
        if (map != null)
        {
            ServiceLocator.mapModel = map.model;
        }
    }

    /// <summary>
    /// Replaces the tables with the blocks of blockSet, each at its blockID, and starts a new
    /// mapping: minecraftBlocks[i] of a set, unless its id is -1, maps onto blocks[i]. Codes
    /// without a mapping become unknownBlockId, when it is 0 or more.
    /// </summary>
    public void SetBlockSet(BlockSet[] blockSet, int unknownBlockId)
    {
        ResetTables();
        blockMapper = new BlockMapper();
        if (blockSet != null)
        {
            foreach (BlockSet set in blockSet)
            {
                if (set == null || set.blocks == null)
                {
                    continue;
                }
                for (int i = 0; i < set.blocks.Length; i++)
                {
                    Block block = set.blocks[i];
                    if (block == null)
                    {
                        continue;
                    }
                    SetTableEntry(block);
                    if (set.minecraftBlocks != null && i < set.minecraftBlocks.Length
                        && set.minecraftBlocks[i].id != BlockMapper.InvalidId
                        && !blockMapper.AddMapping(set.minecraftBlocks[i], new SimpleBlockData(block.blockID, 0)))
                    {
                        Debug.LogWarningFormat("Block mapping {0} -> {1} rejected", set.minecraftBlocks[i], block.name);
                    }
                }
            }
        }
        if (unknownBlockId >= 0)
        {
            blockMapper.SetIdForUnfoundBlocks(unknownBlockId);
        }
    }

    /// <summary>
    /// Recomputes all light of the map from scratch, levels 0..10. Direct sun: every transparent
    /// cell of a column of existing chunks from the top of the world down to the first
    /// non-transparent block. Sun: light spreading from those cells. Glow: light spreading from
    /// blocks with glow above 0. Spreading loses 1 per transparent block and stops at other blocks.
    /// </summary>
    public void ComputeLight()
    {
        Map map = GetComponent<Map>();
        DirectSunLightmap direct = GetComponent<DirectSunLightmap>();
        SunLightmap sun = GetComponent<SunLightmap>();
        GlowLightmap glow = GetComponent<GlowLightmap>();
        if (map == null || direct == null || sun == null || glow == null)
        {
            return;
        }
        direct.Clear(map);
        sun.Clear(map);
        glow.Clear(map);

        MapModel model = map.model;
        Queue<Vector3i> sunQueue = new Queue<Vector3i>();
        Queue<Vector3i> glowQueue = new Queue<Vector3i>();
        bool[] columnDone = new bool[ChunkGrid.X_SIZE * ChunkGrid.Z_SIZE];

        foreach (Chunk chunk in model.chunks)
        {
            if (chunk == null)
            {
                continue;
            }
            int column = chunk.position.z * ChunkGrid.X_SIZE + chunk.position.x;
            if (!columnDone[column])
            {
                columnDone[column] = true;
                AddDirectSun(model, direct.lights, chunk.position, sunQueue);
            }
            for (int i = 0; i < Chunk.ARRAY_SIZE; i++)
            {
                int level = Mathf.Min(chunk.blocks[i].GetGlow(), MAX_LIGHT);
                if (level > 0)
                {
                    int x, y, z;
                    BlockPosition.FromIndex(i, out x, out y, out z);
                    Vector3i pos = WorldPosition.ToWorldPosition(chunk.position, new BlockPosition(x, y, z));
                    glow.lights.SetLight(pos, (byte)level);
                    glowQueue.Enqueue(pos);
                }
            }
            if (chunk.chunkRenderer != null)
            {
                chunk.chunkRenderer.lightDirty = true;
            }
        }

        Spread(sun.lights, direct.lights, sunQueue);
        Spread(glow.lights, null, glowQueue);
    }

    static void AddDirectSun(MapModel model, VoxelLightmap direct, ChunkPosition chunk, Queue<Vector3i> queue)
    {
        for (int bx = 0; bx < Chunk.X_SIZE; bx++)
        {
            for (int bz = 0; bz < Chunk.Z_SIZE; bz++)
            {
                int x = (chunk.x << Chunk.X_BITS) + bx;
                int z = (chunk.z << Chunk.Z_BITS) + bz;
                for (int y = WorldPosition.Y_SIZE - 1; y >= 0 && model.GetBlock(x, y, z).IsAlpha(); y--)
                {
                    direct.SetLight(x, y, z, (byte)MAX_LIGHT);
                    queue.Enqueue(new Vector3i(x, y, z));
                }
            }
        }
    }

    /// <summary>
    /// Breadth-first flood: each cell hands its level on to its six neighbours, which keep it
    /// less their opacity when that is brighter than what they hold. seeds, when given, adds the
    /// levels the queued cells start with.
    /// </summary>
    static void Spread(VoxelLightmap lights, VoxelLightmap seeds, Queue<Vector3i> queue)
    {
        while (queue.Count > 0)
        {
            Vector3i pos = queue.Dequeue();
            int level = lights.GetLight(pos);
            if (seeds != null)
            {
                level = Mathf.Max(level, seeds.GetLight(pos));
            }
            if (level <= 1)
            {
                continue;
            }
            foreach (Vector3i offset in neighbours)
            {
                Vector3i next = pos + offset;
                if (!WorldPosition.Check(next.x, next.y, next.z))
                {
                    continue;
                }
                byte light = (byte)level;
                if (lights.SetMaxLight(WorldPosition.ToChunkAndBlockIndex(next), ref light))
                {
                    queue.Enqueue(next);
                }
            }
        }
    }

    /// <summary>
    /// Sets the block, recomputes the light when the map allows it, then rebuilds the chunks
    /// around pos and those whose light changed. Does not record anything for rewinding.
    /// </summary>
    public void SetBlockAndRebuild(Vector3i pos, DataBlock block)
    {
        Map map = GetComponent<Map>();
        map.SetBlock(pos, block);
        if (map.MustAllowLights() && map.MustAllowLightsRecalculate())
        {
            ComputeLight();
        }
        if (!worldRebuilding)
        {
            return;
        }
        foreach (Chunk chunk in map.chunks)
        {
            if (chunk == null || chunk.chunkRenderer == null)
            {
                continue;
            }
            if (chunk.chunkRenderer.lightDirty || Touches(chunk.position, pos))
            {
                chunk.chunkRenderer.UpdateChunkByRebuild();
            }
        }
    }

    /// <summary>
    /// True when pos lies in the chunk or next to one of its faces.
    /// </summary>
    static bool Touches(ChunkPosition chunk, Vector3i pos)
    {
        Vector3i min = WorldPosition.ToWorldPosition(chunk, new BlockPosition(0, 0, 0));
        return pos.x >= min.x - 1 && pos.x <= min.x + Chunk.X_SIZE
            && pos.y >= min.y - 1 && pos.y <= min.y + Chunk.Y_SIZE
            && pos.z >= min.z - 1 && pos.z <= min.z + Chunk.Z_SIZE;
    }

    /// <summary>
    /// Stops rebuilding chunk meshes, both the WorldBuilder's and SetBlockAndRebuild's; blocks
    /// and light still change.
    /// </summary>
    public void CancelWorldRebuilding()
    {
        worldRebuilding = false;
    }
}
