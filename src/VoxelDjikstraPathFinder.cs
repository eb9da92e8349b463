using UnityEngine;
using System.Linq;

/// <summary>
/// Runs the base search with no goal, so it expands every reachable node in the area and stops only
/// when the open list or node bank runs out.
/// </summary>
public class VoxelDjikstraPathFinder : PathFinder
{
    private LedgeFinder ledgeFinder;

    /// <summary>
    /// Voxel path finder constructor
    /// </summary>
    /// <param name="bufferCapacity">size of the buffer</param>
    /// <param name="_ledgeFinder">ledge finder</param>
    public VoxelDjikstraPathFinder(ushort bufferCapacity, LedgeFinder _ledgeFinder)
        :base(bufferCapacity)
    {
        ledgeFinder = _ledgeFinder;
        // With no goal test the search always ends as NoPathFound; the costs are read from the
        // node bank afterwards.
        isSearchDoneFunction = SearchIsNeverDoneFunction;
    }

    /// <summary>
    /// Finds the shortest path from the start to every point in a given bounding box
    /// </summary>
    /// <param name="start">The point we want to compute the cost from</param>
    /// <param name="minX">Min X</param>
    /// <param name="minZ">Min Z</param>
    /// <param name="maxX">Max X (inclusive)</param>
    /// <param name="maxZ">Max Z (inclusive)</param>
    public void FindCostToEveryPointInArea(PackedCoordinate start, int minX, int minZ, int maxX, int maxZ)
    {
        // The start doubles as the goal, since the goal affects only the heuristic, which is then
        // 0 for the start.
        ConstrainedArea area = new ConstrainedArea(minX, minZ, maxX, maxZ);
        NewPathRequest(start, start, area);
        // Set after NewPathRequest and before the search, which is the only place that calls it.
        findNeighboursFunction = ledgeFinder.ConstrainedNeighboursFor;
        SearchForPath(int.MaxValue);
    }

    /// <summary>
    /// Finds the INVERSE shortest path from the start to every point in a given bounding box
    /// (That is, the path FROM every point in the bounding box TO the given point).
    /// </summary>
    /// <param name="start">The point we want to compute the cost to</param>
    /// <param name="minX">Min X</param>
    /// <param name="minZ">Min Z</param>
    /// <param name="maxX">Max X (inclusive)</param>
    /// <param name="maxZ">Max Z (inclusive)</param>
    public void FindInverseCostToEveryPointInArea(PackedCoordinate start, int minX, int minZ, int maxX, int maxZ)
    {
        ConstrainedArea area = new ConstrainedArea(minX, minZ, maxX, maxZ);
        NewPathRequest(start, start, area);
        findNeighboursFunction = ledgeFinder.InverseConstrainedNeighboursFor;
        SearchForPath(int.MaxValue);
    }

    /// <summary>
    /// Look up the cost to go to a given location
    /// </summary>
    /// <param name="goal">The location we want to go to</param>
    public float LookupCostTo(PackedCoordinate goal)
    {
        ushort index = nodeBank.GetNodeId(goal);
        // Only closed nodes have final costs; open nodes may still improve, so they count as
        // unreached.
        if (index != ushort.MaxValue && nodes[index].foundOn == VoxelPathNode.FoundOn.ClosedList)
        {
            return nodes[index].costFromStart;
        }
        return float.PositiveInfinity;
    }

    /// <summary>
    /// Works only after a Find call, and the goal must already be in the node bank.
    /// </summary>
    public VoxelPath ConstructPathToGoal(PackedCoordinate goal)
    {
        ushort index = nodeBank.GetNodeId(goal);
        currentPath = new VoxelPath()
                      {
                          result = VoxelPath.SearchResult.PathFound
                      };
        // Passes 0 searched so the counts describe the finished search without adding to it.
        return ConstructPathToGoal(index, 0);
    }

    public override PathPrepResult PrepareForPathRequest(PackedCoordinate start, PackedCoordinate goal)
    {
        // Only the start is checked, since no goal is searched for.
        bool isStartAValidLedge = ledgeFinder.LocationIsLedge(start);

        if (!isStartAValidLedge)
        {
            currentPath = new VoxelPath();
            currentPath.result = VoxelPath.SearchResult.NoPathFound;

            //Start cannot be reached from any other point
            if (!isStartAValidLedge)
            {
                return PathPrepResult.NoConnectionFromStart;
            }
        }

        //OK, the area is at least reachable.  Now let's actually search it
        return PathPrepResult.ReadyForSearch;
    }

    public override VoxelPath SearchForPath(int nodesToSearch)
    {
        VoxelPath thePath = base.SearchForPath(nodesToSearch);
        thePath.isLowLevelPath = true;
        return thePath;
    }

    protected static bool SearchIsNeverDoneFunction(PackedCoordinate currentNode, PackedCoordinate goal)
    {
        return false;
    }
}
