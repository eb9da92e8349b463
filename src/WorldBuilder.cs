using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds the mesh of every chunk of the map it sits on, then marks the map built. loadMapType is
/// set after the component is added, so building starts in Start.
/// </summary>
public class WorldBuilder : MonoBehaviour
{
    public LoadingMapAlgorithm loadMapType = LoadingMapAlgorithm.Original_Coroutine;
    public bool isDone;

    /// <summary>
    /// Original_Coroutine builds one chunk per frame, Coroutine one column of chunks per frame,
    /// OneStep all of them at once. After CancelWorldRebuilding no mesh is built.
    /// </summary>
    IEnumerator Start()
    {
        Map map = GetComponent<Map>();
        MapManager manager = GetComponent<MapManager>();

        List<Chunk> chunks = new List<Chunk>();
        foreach (Chunk chunk in map.chunks)
        {
            if (chunk != null && chunk.chunkRenderer != null)
            {
                chunks.Add(chunk);
            }
        }

        for (int i = 0; i < chunks.Count; i++)
        {
            if (manager == null || manager.worldRebuilding)
            {
                chunks[i].chunkRenderer.UpdateChunkByRebuild();
            }

            bool lastOfColumn = i + 1 == chunks.Count
                || (chunks[i + 1].index >> ChunkGrid.Y_BITS) != (chunks[i].index >> ChunkGrid.Y_BITS);
            if (loadMapType == LoadingMapAlgorithm.Original_Coroutine
                || (loadMapType == LoadingMapAlgorithm.Coroutine && lastOfColumn))
            {
                yield return null;
            }
        }

        isDone = true;
        map.isBuilt = true;
    }
}
