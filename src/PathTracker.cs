using System;
using System.Text;
using UnityEngine;

/// <summary>
/// Follows a route in two levels: a coarse path of waypoints and a detailed path between the
/// current pair of waypoints.
/// </summary>
[Serializable]
public class PathTracker : Snapshotable, ProvidesChecksumDiagnostics
{
    private CachedPathFinder lowLevelPathFinder;
    private CachedPathFinder highLevelPathFinder;
    private PackedCoordinate lastStart = PackedCoordinate.InvalidCoordinate;
    private PackedCoordinate lastGoal = PackedCoordinate.InvalidCoordinate;
    private VoxelPath currentHighPath = new VoxelPath()
                                        {
                                            result = VoxelPath.SearchResult.NoPathRequested
                                        };
    private VoxelPath currentLowPath = new VoxelPath()
                                       {
                                           result = VoxelPath.SearchResult.NoPathRequested
                                       };
    /// <summary>
    /// -1 in either index means there is no usable route; WhereDoIGoNext then reports Impossible.
    /// </summary>
    private int currentHighLevelSegment = -1;
    private int currentLowLevelStep = -1;
    // A route is usable while both its segment and the step within it are set.
    private bool HasUsableRoute { get { return currentHighLevelSegment >= 0 && currentLowLevelStep >= 0; } }

    /// <summary>
    /// constructor for the tracker
    /// </summary>
    /// <param name="_ledgeFinder">ledge finder</param>
    /// <param name="_clusterManager">cluster manager</param>
    public PathTracker(LedgeFinder _ledgeFinder, ClusterManager _clusterManager)
    {
        lowLevelPathFinder = new CachedPathFinder(new VoxelPathFinder(_ledgeFinder));
        highLevelPathFinder = new CachedPathFinder(new ClusterPathFinder(_ledgeFinder, _clusterManager, NodeBank.NODE_BANK_SIZE));
        currentHighLevelSegment = -1;
        currentLowLevelStep = -1;
    }

    /// <summary>
    /// Set the path searching positions
    /// </summary>
    /// <param name="start">The origin of the search</param>
    /// <param name="goal">The destination of the search</param>
    /// <returns>If the shortest path is found between the given nodes</returns>
    public bool SetStartAndGoal(PackedCoordinate start, PackedCoordinate goal)
    {
        // Repeating the same start and goal keeps the route and progress, even if the earlier
        // search failed.
        if (lastStart != start || lastGoal != goal)
        {
            lastStart = start;
            lastGoal = goal;
            // Both searches are limited to 1000 nodes and count an unfinished search as no path.
            currentHighPath = highLevelPathFinder.DoSearchFromStartToGoal(lastStart, lastGoal, 1000);
            if (currentHighPath.result == VoxelPath.SearchResult.PathFound)
            {
                // The coarse search may already return a detailed path, which is then followed
                // directly as the only segment.
                if (currentHighPath.isLowLevelPath)
                {
                    currentHighLevelSegment = 0;
                    currentLowPath = currentHighPath;
                }
                else
                {
                    // Segment n is the stretch from coarse waypoint n-1 to waypoint n, so the
                    // first one is 1.
                    currentHighLevelSegment = 1;
                    currentLowPath = lowLevelPathFinder.DoSearchFromStartToGoal(
                        currentHighPath.path[currentHighLevelSegment - 1],
                        currentHighPath.path[currentHighLevelSegment], 1000);
                    if (currentLowPath.result == VoxelPath.SearchResult.NoPathFound)
                    {
                        currentLowLevelStep = -1;
                        return false;
                    }
                }
                currentLowLevelStep = 0;
                return true;
            }
            currentHighLevelSegment = -1;
            currentLowLevelStep = -1;
            return false;
        }
        //If I am being asked to go to the same place again.  Return whether the route is usable.
        return HasUsableRoute;
    }

    /// <summary>
    /// Get where to go next given a location
    /// </summary>
    /// <param name="currentLocation">Where we currently are</param>
    /// <param name="nextCoordinate">Where we should go next</param>
    /// <returns>Whether we found a path or not</returns>
    public PathTrackerResult WhereDoIGoNext(PackedCoordinate currentLocation, out PackedCoordinate nextCoordinate)
    {
        if (!HasUsableRoute)
        {
            nextCoordinate = PackedCoordinate.InvalidCoordinate;
            return PathTrackerResult.Impossible;
        }
        // Reaching the goal is checked before the path index, so arrival is reported even off the
        // expected step.
        if (currentLocation == lastGoal)
        {
            nextCoordinate = lastGoal;
            return PathTrackerResult.Arrived;
        }
        // Progress only advances when the unit is exactly on the expected node; otherwise the same
        // target is returned again.
        if (currentLocation == currentLowPath.path[currentLowLevelStep])
        {
            currentLowLevelStep++;
            if (currentLowLevelStep < currentLowPath.path.Length)
            {
                nextCoordinate = currentLowPath.path[currentLowLevelStep];
                return PathTrackerResult.NewCoordinate;
            }
            // Step 0 of the new segment repeats the waypoint just reached, so following starts at
            // step 1.
            currentLowLevelStep = 1; //Because the node we are on is the same as the first node in the next segment
            currentHighLevelSegment++;
            // No check that another coarse waypoint exists; the array index needs one.
            currentLowPath = lowLevelPathFinder.DoSearchFromStartToGoal(
                currentHighPath.path[currentHighLevelSegment - 1],
                currentHighPath.path[currentHighLevelSegment], 1000);
            if (currentLowPath.result == VoxelPath.SearchResult.PathFound)
            {
                nextCoordinate = currentLowPath.path[currentLowLevelStep];
                return PathTrackerResult.NewCoordinate;
            }
            nextCoordinate = PackedCoordinate.InvalidCoordinate;
            currentLowLevelStep = -1;
            return PathTrackerResult.Impossible;
        }
        nextCoordinate = currentLowPath.path[currentLowLevelStep];
        return PathTrackerResult.NewCoordinate;
    }

    /// <summary>
    /// Get the total cost of the high level path
    /// </summary>
    /// <returns>The total cost of the high level path</returns>
    public float TotalCost()
    {
        // A failed or missing route has no finite cost.
        if (!HasUsableRoute || currentHighPath == null)
        {
            return float.PositiveInfinity;
        }
        return currentHighPath.totalCost;
    }

    /// <summary>
    /// Return the total cost already traversed
    /// </summary>
    /// <returns>Total cost already traversed</returns>
    public float TraversedCost()
    {
        //This may not be accurate when we are down inside a High-Low level path (and not on the High path).
        if (!HasUsableRoute)
        {
            return 0f;
        }
        if (currentLowPath == null || currentHighPath == null || currentLowPath.costs == null)
        {
            Debug.LogWarningFormat("PathTracker.TraversedCost() Null Path! currentLowLevelStep = {0}; " +
                                   "currentHighLevelSegment = {1}; lastStart = {2}; lastGoal = {3}; \n" +
                                   "lowPath = {{{4}}}\nhighPath = {{{5}}}",
                currentLowLevelStep, currentHighLevelSegment, lastStart, lastGoal,
                currentLowPath, currentHighPath);
            return 0f;
        }
        // Example: with the coarse cost 12 at the last waypoint and 3.5 into the current segment,
        // the result is 15.5.
        float lowCost = currentLowPath.costs[currentLowLevelStep];
        float highCost = 0f;
        if (!currentHighPath.isLowLevelPath)
        {
            highCost = currentHighPath.costs[currentHighLevelSegment - 1];
        }
        return lowCost + highCost;
    }

    /// <summary>
    /// Get the remaining cost we need to travel
    /// </summary>
    /// <returns>the remaining cost to travel</returns>
    public float RemainingCost()
    {
        return TotalCost() - TraversedCost();
    }

    /// <summary>
    /// Get the start location of the tracker
    /// </summary>
    /// <returns>The start location</returns>
    public PackedCoordinate GetStartLocation()
    {
        return lastStart;
    }

    /// <summary>
    /// Gets the goal location of the tracker
    /// </summary>
    /// <returns>The goal location</returns>
    public PackedCoordinate GetGoalLocation()
    {
        return lastGoal;
    }

    public VoxelPath GetHighLevelPath()
    {
        return currentHighPath;
    }

    public VoxelPath GetLowLevelPath()
    {
        return currentLowPath;
    }

    /// <summary>
    /// Stores references to the current paths and not copies, so the snapshot relies on those
    /// objects not being changed later.
    /// </summary>
    public Snapshot CreateSnapshot()
    {
        var snapshot = new PathTrackerSnapshot()
                       {
                           lastStart = lastStart,
                           lastGoal = lastGoal,
                           currentHighLevelSegment = currentHighLevelSegment,
                           currentLowLevelStep = currentLowLevelStep,
                           currentHighPath = currentHighPath,
                           currentLowPath = currentLowPath
                       };
        return snapshot;
    }

    public void RestoreSnapshot(Snapshot snapshot, int step)
    {
        var trackerSnapshot = snapshot as PathTrackerSnapshot;
        lastStart = trackerSnapshot.lastStart;
        lastGoal = trackerSnapshot.lastGoal;
        currentHighLevelSegment = trackerSnapshot.currentHighLevelSegment;
        currentLowLevelStep = trackerSnapshot.currentLowLevelStep;
        currentHighPath = trackerSnapshot.currentHighPath;
        currentLowPath = trackerSnapshot.currentLowPath;
    }

    /// <summary>
    /// Only positions and indices feed the checksum; path contents are left out unless
    /// CreateThoroughChecksum is used.
    /// </summary>
    public int CreateChecksum()
    {
        return CreateQuickChecksum();
    }

    public override int GetHashCode()
    {
        return CreateChecksum();
    }

    private int CreateQuickChecksum()
    {
        int check = 197;
        // Each field is folded in with its own multiplier, so the order of the fields matters.
        check = check*1949 + lastStart.GetHashCode();
        check = check*2949 + lastGoal.GetHashCode();
        check = check*3949 + currentHighLevelSegment.GetHashCode();
        check = check*4949 + currentLowLevelStep.GetHashCode();
        return check;
    }

    public int CreateThoroughChecksum()
    {
        int check = CreateQuickChecksum();
        check += 2389*currentHighPath.CreateChecksum();
        check += 1389*currentLowPath.CreateChecksum();
        return check;
    }

    public string ProvideChecksumDiagnostics(int indentationLevel)
    {
        string indentation = indentationLevel.ToIndent();
        var buffer = new StringBuilder();
        buffer.AppendFormat("{0}Low step: {1}; Path: {2}; (#{3})\n",
            indentation,
            currentLowLevelStep,
            currentLowPath,
            currentLowPath.CreateChecksum());
        buffer.AppendFormat("{0}High seg: {1}; Path: {2}; (#{3})\n",
            indentation,
            currentHighLevelSegment,
            currentHighPath,
            currentHighPath.CreateChecksum());
        buffer.AppendFormat("{0}Start: {1} (#{2}); Goal: {3} (#{4})\n",
            indentation,
            lastStart,
            lastStart.GetHashCode(),
            lastGoal,
            lastGoal.GetHashCode());
        return buffer.ToString();
    }

    public string GetName()
    {
        return "Path Tracker";
    }

    public override string ToString()
    {
        return string.Format("PathTracker; start = {0}, goal = {1}, high seg = {2}, low step = {3}\n" +
                             "high path {4}\nlow path {5}",
            lastStart, lastGoal, currentHighLevelSegment, currentLowLevelStep,
            currentHighPath, currentLowPath);
    }
}
