using UnityEngine;

/// <summary>
/// Small helpers over a map.
/// </summary>
public static class MapUtils
{
    /// <summary>
    /// The chunk's mesh colours are stale: the next rebuild after a block edit redoes them.
    /// </summary>
    public static void MarkChunkAsDirtyLight(Map map, int chunkIndex)
    {
        Chunk chunk = map.GetChunk(chunkIndex);
        if (chunk != null && chunk.chunkRenderer != null)
        {
            chunk.chunkRenderer.lightDirty = true;
        }
    }

    /// <summary>
    /// The middle of the playable area, at half its height.
    /// </summary>
    public static Vector3 GetMapCenter(MapModel map)
    {
        return map.maxBlockPosition * 0.5f;
    }
}
