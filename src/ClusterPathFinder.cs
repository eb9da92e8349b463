using UnityEngine;

/// <summary>
/// Class to manage adaptation of PathFinder class to work with ledgeGraphs and clusterGraphs
/// </summary>
public class ClusterPathFinder : PathFinder
{
    // Used for finding ledges so we can partition the space before we execute A* between adjacent clusters
    private LedgeFinder ledgeFinder;

    // Manages the information about the graphs of clusters and which maps adjacent clusters to each other
    // and their respective regions
    private ClusterManager clusterManager;

    // Default constructor
    public ClusterPathFinder(LedgeFinder _ledgeFinder, ClusterManager _clusterManager, ushort bufferCapacity = NodeBank.NODE_BANK_SIZE)
        : base(bufferCapacity)
    {
        ledgeFinder = _ledgeFinder;
        clusterManager = _clusterManager;
        fullMapArea = ledgeFinder.FullMapArea;

        // overriden neighbour function to remove invalid neighbours earlier in the lo pathfinding algorithm
        findNeighboursFunction = clusterManager.FindNeighbours;
    }

    // Copy constructor
    public ClusterPathFinder(ClusterPathFinder _other)
        : base(_other)
    {
        ledgeFinder = _other.ledgeFinder;
        clusterManager = _other.clusterManager;
    }

    /// <summary>
    /// Start and goal must both be ledges; otherwise currentPath is set to a failed path and the
    /// start failure is reported first.
    /// </summary>
    public override PathPrepResult PrepareForPathRequest(PackedCoordinate start, PackedCoordinate goal)
    {
        bool startIsLedge = ledgeFinder.LocationIsLedge(start);
        bool goalIsLedge = ledgeFinder.LocationIsLedge(goal);
        if (!startIsLedge || !goalIsLedge)
        {
            currentPath = new VoxelPath();
            currentPath.result = VoxelPath.SearchResult.NoPathFound;
            if (!startIsLedge)
            {
                return PathPrepResult.NoConnectionFromStart;
            }
            return PathPrepResult.NoConnectionToGoal;
        }

        // The cluster manager may find a path within a cluster at once, leaving no search to run.
        PathPrepResult prepResult = clusterManager.PrepForPathfinding(start, goal);

        switch (prepResult)
        {
            case PathPrepResult.LowLevelPathFound:
                currentPath = clusterManager.GetLowLevelPath();
                // The low level path gets its ends from its own nodes and is marked as low level.
                currentPath.UpdateStartAndEndFromPath();
                currentPath.isLowLevelPath = true;
                break;
            case PathPrepResult.ReadyForSearch:
                break;
            case PathPrepResult.NoConnectionFromStart:
            case PathPrepResult.NoConnectionToGoal:
                // no cluster path was able to be found so don't attempt it
                currentPath = new VoxelPath();
                currentPath.result = VoxelPath.SearchResult.NoPathFound;
                break;
            default:
                // An unhandled result throws so that a new outcome is never passed on without a
                // matching currentPath.
                throw new System.NotImplementedException("The cluster manager is not ready to handle this result [" + prepResult.ToString() + "]");
        }

        return prepResult;
    }

    /// <summary>
    /// Goes through the typed overload, so a non-ClusterPathFinder becomes null and compares
    /// unequal.
    /// </summary>
    public override bool Equals(object obj)
    {
        ClusterPathFinder other = obj as ClusterPathFinder;
        return Equals(other);
    }

    public bool Equals(ClusterPathFinder other, bool explain = false)
    {
        if (other == null)
        {
            return false;
        }
        // Cluster managers must be the same instance, while ledge finders only need to compare
        // equal.
        bool equalFlags = object.ReferenceEquals(clusterManager, other.clusterManager);
        bool equalLedgeSettings = ledgeFinder.Equals(other.ledgeFinder);
        bool equal = equalFlags && equalLedgeSettings && base.Equals(other, explain);
        return equal;
    }

    public override int GetHashCode()
    {
        return CreateChecksum();
    }
}
