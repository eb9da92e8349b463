using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Collects the mesh of one chunk while ChunkBuilder walks its blocks: vertices in chunk space,
/// triangles, and one BlockTopology entry per face or model, which ChunkLightBuilder lights.
/// </summary>
public class ChunkMeshBuilder
{
    public Chunk chunk;
    public readonly List<Vector3> vertices = new List<Vector3>();
    public readonly List<int> triangles = new List<int>();
    public readonly List<BlockTopology> topology = new List<BlockTopology>();

    public int vertexCount
    {
        get { return vertices.Count; }
    }

    public void Clear()
    {
        chunk = null;
        vertices.Clear();
        triangles.Clear();
        topology.Clear();
    }

    /// <summary>
    /// Four vertices in the corner order ChunkLightBuilder shades them in.
    /// </summary>
    public void AddFace(BlockPosition pos, CubeSide side)
    {
        Vector3 center = new Vector3(pos.x + 0.5f, pos.y + 0.5f, pos.z + 0.5f);
        int first = vertices.Count;
        vertices.Add(center + (Vector3)BuildUtils.TransformVector(side, new Vector3i(1, -1, 1)) * 0.5f);
        vertices.Add(center + (Vector3)BuildUtils.TransformVector(side, new Vector3i(1, 1, 1)) * 0.5f);
        vertices.Add(center + (Vector3)BuildUtils.TransformVector(side, new Vector3i(-1, 1, 1)) * 0.5f);
        vertices.Add(center + (Vector3)BuildUtils.TransformVector(side, new Vector3i(-1, -1, 1)) * 0.5f);
        AddQuad(first, first + 1, first + 2, first + 3);
        topology.Add(new BlockTopology(pos, (BlockTopologyType)side, 4));
    }

    /// <summary>
    /// A box given in cell space, as one model of eight corners.
    /// </summary>
    public void AddBox(BlockPosition pos, Box box)
    {
        Vector3 origin = new Vector3(pos.x, pos.y, pos.z);
        Vector3 a = origin + box.min;
        Vector3 b = origin + box.max;
        int f = vertices.Count;
        vertices.Add(new Vector3(a.x, a.y, a.z));
        vertices.Add(new Vector3(b.x, a.y, a.z));
        vertices.Add(new Vector3(b.x, b.y, a.z));
        vertices.Add(new Vector3(a.x, b.y, a.z));
        vertices.Add(new Vector3(a.x, a.y, b.z));
        vertices.Add(new Vector3(b.x, a.y, b.z));
        vertices.Add(new Vector3(b.x, b.y, b.z));
        vertices.Add(new Vector3(a.x, b.y, b.z));
        AddQuad(f + 0, f + 3, f + 2, f + 1);
        AddQuad(f + 4, f + 5, f + 6, f + 7);
        AddQuad(f + 0, f + 4, f + 7, f + 3);
        AddQuad(f + 1, f + 2, f + 6, f + 5);
        AddQuad(f + 3, f + 7, f + 6, f + 2);
        AddQuad(f + 0, f + 1, f + 5, f + 4);
        topology.Add(new BlockTopology(pos, BlockTopologyType.Model, 8));
    }

    void AddQuad(int v0, int v1, int v2, int v3)
    {
        triangles.Add(v0);
        triangles.Add(v1);
        triangles.Add(v2);
        triangles.Add(v0);
        triangles.Add(v2);
        triangles.Add(v3);
    }
}
