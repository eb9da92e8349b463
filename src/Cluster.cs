using FluentAssertions;
using System;
using UnityEngine;

[Serializable]
public class Cluster
    : ICloneable, ManagedArrayElement<Cluster>
{
    public const int VERSION = 1;
    public const int SIZE_X = 8;
    public const int SIZE_Z = 8;

    public int cx, cz;
    /// <summary>
    /// Filled by FillBorderNodes; costsToNeighboringNodes stays null until then.
    /// </summary>
    public BorderNodeManagedArray borderNodes;
    public FloatFlat2DArray costsToNeighboringNodes;

    //These used to be persistent data that we would store. Not anymore,
    //however it feels bad to destroy them since they are very useful nodes
    //to visualize if we are debugging an issue.
    PackedCoordinate insertedStartNode;
    PackedCoordinate insertedGoalNode;

    public Cluster(int _cx, int _cz)
    {
        cx = _cx;
        cz = _cz;

        // Starting capacity of 50; FillBorderNodes reallocates if a cluster needs more.
        borderNodes = new BorderNodeManagedArray(50);

        insertedStartNode = PackedCoordinate.InvalidCoordinate;
        insertedGoalNode = PackedCoordinate.InvalidCoordinate;
    }

    public Cluster(Cluster _other)
    {
        cx = _other.cx;
        cz = _other.cz;

        borderNodes = new BorderNodeManagedArray(_other.borderNodes);
        // This copy does not carry the inserted start and goal nodes, so they stay at their
        // default values.
        costsToNeighboringNodes = new FloatFlat2DArray(_other.costsToNeighboringNodes);
    }

    public void FillBorderNodes(ClusterManager clusterManager)
    {
        if (borderNodes.capacity < clusterManager.GetNumberOfBorderNodes(cx, cz))
        {
            int borderNodessToAllocate = clusterManager.GetNumberOfBorderNodes(cx, cz);

            // A quarter of spare room is kept, e.g. 40 needed allocates 50.
            borderNodes = new BorderNodeManagedArray((borderNodessToAllocate * 5) / 4);
        }

        // The array is reused when it is large enough, so old nodes must be cleared first.
        borderNodes.Clear();
     
        clusterManager.FillAndGetBorderNodes(cx, cz, borderNodes);
        // Costs are worked out against the nodes just filled, so this call has to come after the
        // fill.
        costsToNeighboringNodes = new FloatFlat2DArray(clusterManager.GetIntraPathCosts(cx, cz, borderNodes));
    }

    public int NumberOfBorderNodes
    {
        get
        {
            return borderNodes.count;
        }
    }

    public int IndexOfBorderNodeAtLocation(PackedCoordinate _coordinate)
    {
        for (int i = 0; i < borderNodes.count; i++)
        {
            if (borderNodes.buffer[i].insideCluster == _coordinate)
            {
                return i;
            }
        }

        //if we didn't find a match, check to see if the coordinate matches the inserted coordinate.
        //If it does, then return an index that is just past the border nodes.
        if (insertedStartNode == _coordinate || insertedGoalNode == _coordinate)
        {
            return borderNodes.count;
        }

        return -1;
    }

    /// <summary>
    /// Records the start and goal before searching, since both searches and
    /// IndexOfBorderNodeAtLocation read them.
    /// </summary>
    public PathPrepResult PathRequest(PackedCoordinate startNode, PackedCoordinate goalNode, ClusterManager clusterManager)
    {
        insertedStartNode = startNode;
        insertedGoalNode = goalNode;

        PathPrepResult prepResult = SearchFromStartNode(clusterManager);

        // The goal pass runs only when the start pass finished or had no start to search from.
        if (prepResult == PathPrepResult.NotApplicable || prepResult == PathPrepResult.ReadyForSearch || prepResult == PathPrepResult.Complete)
        {
            if (insertedGoalNode.IsValid())
            {
                prepResult = SearchToGoalNode(clusterManager);
            }
        }

        return prepResult;
    }

    public void RemoveStartAndGoalNodes()
    {
        insertedStartNode.Invalidate();
        insertedGoalNode.Invalidate();

        // Start and goal share one index, borderNodes.count, just past the border nodes.
        var readOnlyGoal = borderNodes.count;
        var readOnlyStart = borderNodes.count;

        //This is kind of tricky. Sine we only preserve the buffer of nodes, and the rest are read only
        //we can simply go up to the read only start and goal nodes, invalidate any transitions to them,
        //and then they will effectively disappear in future searches.
        for (int i = 0; i < readOnlyGoal + 1; ++i)
        {
            costsToNeighboringNodes[readOnlyStart, i] = float.PositiveInfinity;
        }

        for (int i = 0; i < readOnlyStart + 1; ++i)
        {
            costsToNeighboringNodes[i, readOnlyGoal] = float.PositiveInfinity;
        }
    }

    PathPrepResult SearchFromStartNode(ClusterManager clusterManager)
    {
        if (!insertedStartNode.IsValid()) return PathPrepResult.NotApplicable;

        var result = clusterManager.GetIntraPathCostsFromStartToBordersAndGoal(
            this.cx,
            this.cz,
            this.borderNodes,
            costsToNeighboringNodes,
            insertedStartNode,
            insertedGoalNode);

        return result;
    }

    PathPrepResult SearchToGoalNode(ClusterManager clusterManager)
    {
        if (!insertedGoalNode.IsValid()) return PathPrepResult.NotApplicable;

        var result = clusterManager.GetIntraPathCostsFromBordersToGoal(
            this.cx,
            this.cz,
            this.borderNodes,
            costsToNeighboringNodes,
            insertedStartNode,
            insertedGoalNode);

        return result;
    }

    public PackedCoordinate GetGoalNodeLocation()
    {
        return insertedGoalNode;
    }

    public object Clone()
    {
        Cluster newCluster = new Cluster(this);

        return newCluster;
    }

    public bool ManagedArrayEquals(Cluster _other)
    {
        return this.Equals(_other);
    }
}
