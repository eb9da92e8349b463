using UnityEngine;
using System.Linq;

public class VoxelPathFinder : PathFinder
{
    private LedgeFinder ledgeFinder;

    /// <summary>
    /// Voxel path finder constructor
    /// </summary>
    /// <param name="_ledgeFinder">ledge finder</param>
    /// <param name="bufferCapacity">size of the buffer</param>
    public VoxelPathFinder(LedgeFinder _ledgeFinder, ushort bufferCapacity = NodeBank.NODE_BANK_SIZE)
        :base(bufferCapacity)
    {
        // The full map area and the neighbour function are taken from the ledge finder once, at
        // construction.
        ledgeFinder = _ledgeFinder;
        fullMapArea = _ledgeFinder.FullMapArea;
        findNeighboursFunction = ledgeFinder.ConstrainedNeighboursFor;
    }

    /// <summary>
    /// The copy shares the ledge finder with the original and does not copy it.
    /// </summary>
    public VoxelPathFinder(VoxelPathFinder _other)
        : base(_other)
    {
        ledgeFinder = _other.ledgeFinder;
    }

    public override PathPrepResult PrepareForPathRequest(PackedCoordinate start, PackedCoordinate goal)
    {
        bool isStartAValidLedge = ledgeFinder.LocationIsLedge(start);
        bool isGoalAValidLedge = ledgeFinder.LocationIsLedge(goal);

        // Both ends must be ledges before any node is searched.
        if (!isStartAValidLedge || !isGoalAValidLedge)
        {
            currentPath = new VoxelPath();
            currentPath.result = VoxelPath.SearchResult.NoPathFound;

            //Start cannot be reached from any other point
            if (!isStartAValidLedge)
            {
                return PathPrepResult.NoConnectionFromStart;
            }

            //Goal cannot be reached from any starting point
            return PathPrepResult.NoConnectionToGoal;
        }

        //OK, the area is at least reachable.  Now let's actually search it
        return PathPrepResult.ReadyForSearch;
    }

    public override VoxelPath SearchForPath(int nodesToSearch)
    {
        // Marks every result as a detailed path so the tracker can tell it apart from a coarse
        // route.
        VoxelPath thePath = base.SearchForPath(nodesToSearch);
        thePath.isLowLevelPath = true;
        return thePath;
    }

    /// <summary>
    /// Primarily for Unit Test purpose.  Checks whether PathFinders are identical
    /// </summary>
    /// <param name="obj">item to compare</param>
    /// <returns>whether the two are identical or not</returns>
    public override bool Equals(object obj)
    {
        var other = obj as VoxelPathFinder;
        return Equals(other);
    }

    public bool Equals(VoxelPathFinder other, bool explain = false)
    {
        if (other == null)
        {
            return false;
        }

        bool ledgeFindersAreEquivalent = ledgeFinder.Equals(other.ledgeFinder);
        bool baseClassesAreEqual = ledgeFindersAreEquivalent && base.Equals(other, explain);
        return baseClassesAreEqual;
    }

    public override int GetHashCode()
    {
        return CreateChecksum();
    }
}
