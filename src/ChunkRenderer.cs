using UnityEngine;

/// <summary>
/// Holds the built mesh of one chunk on a child of the map: vertices in chunk space, triangles
/// and the light colours per vertex. Nothing is drawn.
/// </summary>
public class ChunkRenderer : MonoBehaviour
{
    public Chunk chunk;
    public Vector3[] vertices = new Vector3[0];
    public int[] triangles = new int[0];
    public Color32[] colors = new Color32[0];

    /// <summary>
    /// Set when the light around the chunk changed; cleared by a rebuild.
    /// </summary>
    public bool lightDirty;

    /// <summary>
    /// An empty renderer placed at the chunk's world origin; WorldBuilder builds it.
    /// </summary>
    public static ChunkRenderer CreateChunkRenderer(Chunk chunk, Transform parent)
    {
        GameObject go = new GameObject("Chunk " + chunk.position);
        go.transform.parent = parent;
        go.transform.localPosition = WorldPosition.ToWorldPosition(chunk.position, new BlockPosition(0, 0, 0));
        ChunkRenderer renderer = go.AddComponent<ChunkRenderer>();
        renderer.chunk = chunk;
        return renderer;
    }

    /// <summary>
    /// Builds the mesh from the chunk's blocks and lights it: with the sun and glow lightmaps when
    /// the map allows lights, with the direct sun only otherwise.
    /// </summary>
    public void UpdateChunkByRebuild()
    {
        ChunkMeshBuilder builder = ChunkBuilder.BuildChunk(chunk);
        vertices = builder.vertices.ToArray();
        triangles = builder.triangles.ToArray();
        BlockTopology[] topology = builder.topology.ToArray();
        if (ServiceLocator.map.MustAllowLights())
        {
            colors = ChunkLightBuilder.BuildLight(topology, vertices.Length, chunk);
        }
        else
        {
            colors = ChunkLightBuilder.BuildLightLow(topology, vertices.Length, chunk);
        }
        lightDirty = false;
    }
}
