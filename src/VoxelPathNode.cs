/*
 * A* bookkeeping for one coordinate: cost from the start, heuristic estimate to the goal, parent
 * index into the node array, and which list holds it.
 */
using UnityEngine;

/// <summary>
/// The nodes of a voxel path
/// </summary>
public struct VoxelPathNode
{
    public enum FoundOn : byte
    {
        NoList,
        OpenList,
        ClosedList,
    }

    public float costFromStart;
    public float estimatedCostToGoal;
    public ushort parentIndex;
    public PackedCoordinate pc;
    public FoundOn foundOn;

    public float estimatedTotalCost
    {
        get { return costFromStart + estimatedCostToGoal; }
    }
}
