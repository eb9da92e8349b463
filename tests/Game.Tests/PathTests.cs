/*
 * Exercises the pathfinding stack on a loaded arena and on small height maps built in code. It
 * covers ledge detection and its neighbour rules, cluster borders and their crossing points,
 * searches over the ledge graph and the cluster graph, and step-by-step following through
 * PathTracker. It also checks the PathRequestCop queue, and whether tracker and cop state survive
 * a snapshot and restore. Every test calls MapKit.Reset before it builds a map.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Paths and the rules under them: ledges, borders, paths, the tracker and the request cop.
public class PathTests
{
    static readonly PackedCoordinate TeamA = MapKit.P(2, 1, 2);
    static readonly PackedCoordinate TeamB = MapKit.P(13, 1, 28);

    [Fact]
    public void UnitsFindAndFollowPathsAcrossTheArena()
    {
        MapKit.Reset();
        UnifiedSimulationController controller = MapKit.Controller();
        controller.sim.map = MapKit.Load().model;
        StandardPathFindingInitializer init = MapKit.Asset<StandardPathFindingInitializer>();
        // Initialize runs once the simulation has its map. The asserts below check that the
        // simulation and ServiceLocator end up holding the same ledge finder and cluster manager.
        init.Initialize(controller);
        LedgeFinder ledges = controller.sim.ledgeFinder;
        ClusterManager clusters = controller.sim.clusterManager;
        Assert.Same(ledges, ServiceLocator.ledgeFinder);
        Assert.Same(clusters, ServiceLocator.clusterManager);
        Assert.True(ledges.LocationIsLedge(TeamA) && ledges.LocationIsLedge(MapKit.P(13, 2, 11)));

        // The voxel search walks the ledge graph directly, so its path lists every ledge it
        // passes, and the next assert can look for the crossing at z 15.
        VoxelPath low = new VoxelPathFinder(ledges).DoSearchFromStartToGoal(TeamA, TeamB);
        Assert.Equal(VoxelPath.SearchResult.PathFound, low.result);
        Assert.Contains(low.path, p => p.z == 15 && p.x >= 9 && p.x <= 11);   // through the gap in the middle wall
        VoxelPath high = new ClusterPathFinder(ledges, clusters).DoSearchFromStartToGoal(TeamA, TeamB);
        Assert.Equal(VoxelPath.SearchResult.PathFound, high.result);
        Assert.False(high.isLowLevelPath);

        PathTracker tracker = new PathTracker(ledges, clusters);
        Assert.True(tracker.SetStartAndGoal(TeamA, TeamB));
        PackedCoordinate at = TeamA, next;
        int steps = 0;
        // WhereDoIGoNext is called before the counter is tested. The loop stops after 100 moves,
        // so a tracker that never arrives fails the goal assert below instead of hanging.
        while (tracker.WhereDoIGoNext(at, out next) == PathTrackerResult.NewCoordinate && steps++ < 100)
        {
            Assert.True(Mathf.Abs(next.x - at.x) <= 1 && Mathf.Abs(next.z - at.z) <= 1 && ledges.LocationIsLedge(next), at + " -> " + next);
            at = next;
        }
        Assert.Equal(TeamB, at);
        Assert.Equal(PathTrackerResult.Arrived, tracker.WhereDoIGoNext(at, out next));

        // One agent per step may search: asking queues the agent.
        PathRequestCop cop = controller.sim.pathRequestCop;
        // Trace: agent 7 asks while the queue is empty and gets this step. Agent 3 then has 1 step
        // to wait, and agent 5, asking after it, is refused.
        Assert.True(cop.IsItMyTurnToCalculateAPath(7));
        Assert.Equal(1, cop.HowManyStepsUntilIMayCalculateAPath(3));
        Assert.False(cop.IsItMyTurnToCalculateAPath(5));
        // After one Step, agent 3 is at the front and agent 5, queued behind it, is one step away.
        cop.Step(1, 0.05f);
        Assert.True(cop.IsItMyTurnToCalculateAPath(3));
        Assert.Equal(1, cop.HowManyStepsUntilIMayCalculateAPath(5));
    }

    [Fact]
    public void LedgesNeedTwoFreeBlocksAndNeighboursStepUpOneDropThreeCutNoCorners()
    {
        MapKit.Reset();
        // Centre (1,1) is 5 high: west 6 (up 1), east 7 (up 2), south 2 (down 3), north 1 (down 4); corners 5.
        MapModel model = MapKit.Heights("525", "657", "515");
        LedgeFinder ledges = new LedgeFinder(model);
        // The buffer holds up to 16 entries and NeighboursFor sets count, so only the first count
        // entries are read below.
        ManagedArray<NeighbouringNode> found = new ManagedArray<NeighbouringNode>(16);
        // From the ledge at y 5 over the centre, each neighbour's ledge sits at its column height:
        // y 6 to the west and y 2 to the south, while east (y 7) and north (y 1) lie outside the
        // allowed step.
        ledges.NeighboursFor(MapKit.P(1, 5, 1), found);
        IEnumerable<PackedCoordinate> neighbours = found.buffer.Take(found.count).Select(n => n.location);
        // SW counts (S and W are open); SE and NW do not (E, N closed) though both are level.
        Assert.Equal(new[] { MapKit.P(0, 5, 0), MapKit.P(0, 6, 1), MapKit.P(1, 2, 0) }, neighbours.OrderBy(p => p.x).ThenBy(p => p.z));

        // Heights loaded one over the other (top blocks only): x 0 holds y 0 and 2, one free block between, so no
        // ledge at 1; x 1 holds y 0 and 3: ledges at 1 and 4.
        ledges = new LedgeFinder(MapLoader.CreateMapFromHeightString(MapKit.TestPalette, 1, new[] { "11", "34" }, 2, 1, false).model);
        Assert.Equal(new[] { 3 }, ledges.columns[0, 0].Select(l => l.y));
        Assert.Equal(new[] { 1, 4 }, ledges.columns[1, 0].Select(l => l.y));
    }

    [Fact]
    public void BordersSplitAtObstaclesAndIntoNodesByRunLength()
    {
        MapKit.Reset();
        string[] open = Enumerable.Repeat("1111111111111111", 8).ToArray();
        // Sixteen columns by eight rows at height 1, cut into 8 by 8 clusters, give two clusters
        // side by side. Cluster 0's east border faces cluster 1's west border.
        ClusterManager clusters = new ClusterManager(new LedgeFinder(MapKit.Heights(open)), 8, 8);
        Assert.Equal(1, clusters.GetNumberOfBorders(0, 0, BorderSide.East));
        Assert.Equal(2, clusters.GetNumberOfBorderNodes(0, 0));   // a run of 8 gets two crossing points
        Assert.Equal(1, clusters.GetNumberOfBorders(1, 0, BorderSide.West));

        string[] walled = (string[])open.Clone();
        walled[3] = "1111111911111111";   // a pillar at x 7, z 3 on the border
        clusters = new ClusterManager(new LedgeFinder(MapKit.Heights(walled)), 8, 8);
        Assert.Equal(2, clusters.GetNumberOfBorders(0, 0, BorderSide.East));
        Assert.Equal(2, clusters.GetNumberOfBorderNodes(0, 0));   // runs of 3 and 4: one point each

        Assert.Equal(new[] { 2 }, BorderSplitter.GetSplitPoints(5));
        Assert.Equal(new[] { 2, 7, 13 }, BorderSplitter.GetSplitPoints(16));
    }

    [Fact]
    public void EnclosedGoalHasNoPathAtAnyLevel()
    {
        MapKit.Reset();
        string[] rows = Enumerable.Repeat("1111111111111111", 16).ToArray();
        // The walls stand at height 9, eight above the floor. That is beyond both the step up of
        // one and the drop of three, so the goal's ledge has no neighbours.
        rows[9] = "1111111111999111";
        rows[10] = "1111111111919111";
        rows[11] = "1111111111999111";
        LedgeFinder ledges = new LedgeFinder(MapKit.Heights(rows));
        ClusterManager clusters = new ClusterManager(ledges, 8, 8);
        PackedCoordinate goal = MapKit.P(11, 1, 10);
        foreach (PackedCoordinate start in new[] { MapKit.P(9, 1, 12), MapKit.P(1, 1, 1) })   // same cluster, other cluster
        {
            Assert.Equal(VoxelPath.SearchResult.NoPathFound, new VoxelPathFinder(ledges).DoSearchFromStartToGoal(start, goal).result);
            Assert.Equal(VoxelPath.SearchResult.NoPathFound, new ClusterPathFinder(ledges, clusters).DoSearchFromStartToGoal(start, goal).result);
            PathTracker tracker = new PathTracker(ledges, clusters);
            PackedCoordinate next;
            // SetStartAndGoal returns false when no path exists, and the tracker then answers
            // Impossible instead of a move.
            Assert.False(tracker.SetStartAndGoal(start, goal));
            Assert.Equal(PathTrackerResult.Impossible, tracker.WhereDoIGoNext(start, out next));
        }
    }

    [Fact]
    public void TrackerAndCopResumeFromTheirSnapshots()
    {
        MapKit.Reset();
        MapModel model = MapKit.Load().model;
        LedgeFinder ledges = new LedgeFinder(model);
        ClusterManager clusters = new ClusterManager(ledges, 8, 8);
        PathTracker tracker = new PathTracker(ledges, clusters);
        tracker.SetStartAndGoal(TeamA, TeamB);
        PackedCoordinate at = TeamA;
        for (int i = 0; i < 5; i++)
            tracker.WhereDoIGoNext(at, out at);
        Snapshot snapshot = tracker.CreateSnapshot();
        int checksum = tracker.CreateChecksum();
        // Follow drives the tracker to the end. The later comparison can only pass if
        // RestoreSnapshot brings back the mid-path state rather than the finished one.
        List<PackedCoordinate> rest = Follow(tracker, at);

        // Aiming the tracker elsewhere must change its checksum, or the equality after the restore
        // would prove nothing.
        tracker.SetStartAndGoal(TeamB, TeamA);
        Assert.NotEqual(checksum, tracker.CreateChecksum());
        tracker.RestoreSnapshot(snapshot, 0);
        Assert.Equal(checksum, tracker.CreateChecksum());
        Assert.Equal(rest, Follow(tracker, at));

        PathRequestCop cop = new PathRequestCop(4);
        cop.IsItMyTurnToCalculateAPath(1);
        cop.IsItMyTurnToCalculateAPath(2);
        Snapshot copSnapshot = cop.CreateSnapshot();
        int copChecksum = cop.CreateChecksum();
        cop.Step(1, 0.05f);
        cop.IsItMyTurnToCalculateAPath(3);
        cop.RestoreSnapshot(copSnapshot, 0);
        Assert.Equal(copChecksum, cop.CreateChecksum());
        // After the restore, agent 1 still holds the turn and agent 3 lands behind agent 2, two
        // steps away. This shows the Step and agent 3's earlier request were undone.
        Assert.True(cop.IsItMyTurnToCalculateAPath(1));
        Assert.Equal(2, cop.HowManyStepsUntilIMayCalculateAPath(3));
    }

    /// <summary>
    /// Collects each coordinate the tracker hands out after at, not including at itself. It stops
    /// when the result is no longer NewCoordinate or after 100 moves.
    /// </summary>
    static List<PackedCoordinate> Follow(PathTracker tracker, PackedCoordinate at)
    {
        List<PackedCoordinate> steps = new List<PackedCoordinate>();
        PackedCoordinate next;
        while (tracker.WhereDoIGoNext(at, out next) == PathTrackerResult.NewCoordinate && steps.Count < 100)
        {
            steps.Add(next);
            at = next;
        }
        return steps;
    }
}
