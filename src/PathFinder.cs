using UnityEngine;
using System;
using System.Text;
using System.Linq;
using System.Collections.Generic;

/// <summary>
///     Voxel path finder base class.
/// </summary>
public abstract class PathFinder
{
    /// <summary>
    /// Fills the buffer with neighbours of the coordinate that lie within the area and returns how
    /// many entries are valid; the search reads only that many.
    /// </summary>
    protected delegate int FindNeighborsFn(PackedCoordinate coordinate, ManagedArray<NeighbouringNode> buffer,
                                           ConstrainedArea area);

    /// <summary>
    /// Decides when a popped node ends the search, so subclasses can stop at the goal or never
    /// stop.
    /// </summary>
    protected delegate bool IsSearchDoneFn(PackedCoordinate currentNode, PackedCoordinate goal);

    public NodeBank nodeBank;

    public readonly VoxelPathNode[] nodes;

    public PairingHeap openList;

    public VoxelPath currentPath;

    protected int lastStepWhereWeAskedPath = -1;

    private ManagedArray<NeighbouringNode> neighbourBuffer;

    /// <summary>
    /// A cheaper route to an already seen node only replaces its parent when it saves more than
    /// this, so near-equal routes do not keep rewriting parents.
    /// </summary>
    private const float minimumDifferenceToChangePathOver = 0.15f;

    private ConstrainedArea constraints;

    protected ConstrainedArea fullMapArea;

    protected FindNeighborsFn findNeighboursFunction;

    protected IsSearchDoneFn isSearchDoneFunction;

    private int id;

    private static int nextId = 0;

    /// <summary>
    /// The node bank, its node array and its heap are shared, so nodes and openList always view the
    /// same storage as nodeBank.
    /// </summary>
    public PathFinder(ushort bufferCapacity = NodeBank.NODE_BANK_SIZE)
    {
        nodeBank = new NodeBank(bufferCapacity);
        nodes = nodeBank.nodes;
        openList = nodeBank.pairingHeap;
        neighbourBuffer = new ManagedArray<NeighbouringNode>(30);
        currentPath = new VoxelPath();
        isSearchDoneFunction = DefaultIsSearchDoneFunction;

        // Each instance takes the next number from a static counter, so the id depends on
        // construction order.
        id = ++nextId;

        lastStepWhereWeAskedPath = -1;
    }

    /// <summary>
    /// Copies the searcher so a clone can carry on the same search; the id is kept so diagnostics
    /// match.
    /// </summary>
    public PathFinder(PathFinder _other)
    {
        nodeBank = NodeBank.CloneFrom(_other.nodeBank);
        nodes = nodeBank.nodes;
        openList = nodeBank.pairingHeap;
        neighbourBuffer = _other.neighbourBuffer.Clone();
        currentPath = VoxelPath.CloneFrom(_other.currentPath);
        isSearchDoneFunction = _other.isSearchDoneFunction;
        findNeighboursFunction = _other.findNeighboursFunction;
        fullMapArea = _other.fullMapArea;
        constraints = _other.constraints;

        id = _other.id;

        lastStepWhereWeAskedPath = _other.lastStepWhereWeAskedPath;
    }

    /// <summary>
    ///     Does A* pathfinding between two nodes entirely across the reachable map
    /// </summary>
    /// <param name="start"> Location we are starting at </param>
    /// <param name="goal"> Location we want to end up </param>
    /// <returns> a constrained prep result that indicates whether these points are really reachable </returns>
    public virtual PathPrepResult NewPathRequest(PackedCoordinate start, PackedCoordinate goal)
    {
        return NewPathRequest(start, goal, fullMapArea);
    }

    /// <summary>
    ///     Does A* pathfinding between two nodes constrained to the passed ConstrainedArea
    /// </summary>
    /// <param name="start"> Location we are starting at </param>
    /// <param name="goal"> Location we want to end up </param>
    /// <param name="area"> The area of the map we should confine our search to </param>
    /// <returns> a constrained prep result that indicates whether these points are really reachable </returns>
    public virtual PathPrepResult NewPathRequest(PackedCoordinate start, PackedCoordinate goal, ConstrainedArea area)
    {
        // Records the simulation step of the request for checksum diagnostics; without a
        // simulation the old value stays.
        if (ServiceLocator.HasSimulation())
        {
            lastStepWhereWeAskedPath = ServiceLocator.simulation.currentStep;
        }

        // A subclass may reject the pair here, and then the node bank, constraints and current
        // path are left untouched.
        var prepResult = PrepareForPathRequest(start, goal);
        if (prepResult == PathPrepResult.ReadyForSearch)
        {
            constraints = area;
            nodeBank.Clear();
            currentPath = new VoxelPath()
                          {
                              start = start, end = goal, result = VoxelPath.SearchResult.Searching
                          };
            // The start node is the first id taken after Clear, so it is assumed to be index 0;
            // ConstructPathToGoal stops walking parents at index 0.
            ushort index = nodeBank.GetNodeId(start);
            nodes[index].costFromStart = 0;
            // Parent 0 on the start node ends the walk back from the goal.
            nodes[index].parentIndex = 0; //It is our own parent.
            nodes[index].foundOn = VoxelPathNode.FoundOn.OpenList;
            nodes[index].estimatedCostToGoal = EstimateCostToGoal(start, goal);
            // The heap is keyed by estimated total cost, here 0 plus the straight line distance to
            // the goal.
            openList.Insert(nodes[index].estimatedTotalCost);
        }
        return prepResult;
    }

    public abstract PathPrepResult PrepareForPathRequest(PackedCoordinate start, PackedCoordinate goal);

    /// <summary>
    ///     Searches for a path to the goal
    /// </summary>
    /// <param name="nodesToSearch"> Maximum number of nodes to search </param>
    /// <returns> returns a result when done </returns>
    public virtual VoxelPath SearchForPath(int nodesToSearch)
    {
        // Covers a path that was set to null, for example by cloning a null path.
        if (currentPath == null)
        {
            currentPath = new VoxelPath()
                          {
                              result = VoxelPath.SearchResult.NoPathRequested
                          };
        }
        // Only a Searching path continues; a finished or rejected path is returned as it stands.
        if (currentPath.result != VoxelPath.SearchResult.Searching)
        {
            return currentPath;
        }
        var goal = currentPath.end;
        int searched = 0;
        bool ranOutOfNodes = false;
        // searched is incremented in the test, so a batch of nodesToSearch pops at most that many
        // nodes before stopping.
        while (!openList.IsEmpty() && !ranOutOfNodes && searched++ < nodesToSearch)
        {
            ushort currentIndex = openList.DeleteMin();
            // The heap returns ushort.MaxValue when it has nothing usable, which is treated as
            // exhaustion.
            if (currentIndex == ushort.MaxValue)
            {
                ranOutOfNodes = true;
                break;
            }
            PackedCoordinate currentNodePC = nodes[currentIndex].pc;
            if (isSearchDoneFunction(currentNodePC, goal))
            {
                return ConstructPathToGoal(currentIndex, searched);
            }
            nodes[currentIndex].foundOn = VoxelPathNode.FoundOn.ClosedList;
            float currentCost = nodes[currentIndex].costFromStart;
            neighbourBuffer.Clear();
            int numNeighbours = findNeighboursFunction(currentNodePC, neighbourBuffer, constraints);
            for (int i = 0; i < numNeighbours; i++)
            {
                float transitionCost = neighbourBuffer[i].cost;
                float neighbourCost = currentCost + transitionCost;
                // GetNodeId yields ushort.MaxValue when the bank is full, which ends the search as
                // no path found.
                ushort nextIndex = nodeBank.GetNodeId(neighbourBuffer[i].location);
                if (nextIndex == ushort.MaxValue)
                {
                    ranOutOfNodes = true;
                    break;
                }
                bool shouldUpdate = false;
                VoxelPathNode.FoundOn foundOn = nodes[nextIndex].foundOn;
                // A fresh node needs its heuristic set once; its coordinate never changes
                // afterwards, so the estimate stays valid.
                if (foundOn == VoxelPathNode.FoundOn.NoList)
                {
                    shouldUpdate = true;
                    nodes[nextIndex].estimatedCostToGoal = EstimateCostToGoal(nodes[nextIndex].pc, goal);
                }
                else
                {
                    // Example: with a stored cost of 10.0, a new cost of 9.9 is ignored and 9.8
                    // replaces it.
                    shouldUpdate = (neighbourCost + minimumDifferenceToChangePathOver) <
                                   nodes[nextIndex].costFromStart;
                }
                if (shouldUpdate)
                {
                    nodes[nextIndex].costFromStart = neighbourCost;
                    nodes[nextIndex].parentIndex = currentIndex;
                    // A node already on the open list is re-keyed in place; a closed node that
                    // improves is reopened by a fresh insert.
                    if (foundOn == VoxelPathNode.FoundOn.OpenList)
                    {
                        openList.UpdateNodeCostAtIndex(nodes[nextIndex].estimatedTotalCost, nextIndex);
                    }
                    else
                    {
                        nodes[nextIndex].foundOn = VoxelPathNode.FoundOn.OpenList;
                        ushort insertResult = openList.Insert(nodes[nextIndex].estimatedTotalCost);
                        if (insertResult == ushort.MaxValue)
                        {
                            ranOutOfNodes = true;
                            break;
                        }
                    }
                }
            }
        }
        UpdateCountsInPath(searched);
        // A batch that stops only on the node budget leaves the result as Searching so the next
        // call can continue.
        if (openList.IsEmpty() || ranOutOfNodes)
        {
            currentPath.result = VoxelPath.SearchResult.NoPathFound;
        }
        return currentPath;
    }

    /// <summary>
    ///     Requests a new path and searches it in one go
    /// </summary>
    /// <param name="start"> Location we are starting at </param>
    /// <param name="goal"> Location we want to end up </param>
    /// <param name="nodesToSearch"> Maximum number of nodes to search </param>
    /// <returns> the resulting path; an unfinished search counts as no path found </returns>
    public virtual VoxelPath DoSearchFromStartToGoal(PackedCoordinate start, PackedCoordinate goal,
                                                     int nodesToSearch = ushort.MaxValue)
    {
        var prepResult = NewPathRequest(start, goal);
        if (prepResult == PathPrepResult.ReadyForSearch)
        {
            VoxelPath foundPath = SearchForPath(nodesToSearch);
            // With a single call there is no later batch, so a search still running counts as a
            // failure.
            if (foundPath.result == VoxelPath.SearchResult.Searching)
            {
                foundPath.result = VoxelPath.SearchResult.NoPathFound;
            }
            return foundPath;
        }
        // A subclass may report a ready low level path, in which case SearchForPath returns it
        // unchanged.
        if (prepResult == PathPrepResult.LowLevelPathFound)
        {
            return SearchForPath(nodesToSearch);
        }
        return new VoxelPath()
               {
                   result = VoxelPath.SearchResult.NoPathFound
               };
    }

    /// <summary>
    ///     Primarily for Unit Test purpose.  Checks whether PathFinders are identical
    /// </summary>
    /// <param name="obj"> item to compare </param>
    /// <returns> whether the two are identical or not </returns>
    public override bool Equals(object obj)
    {
        var other = obj as PathFinder;
        return Equals(other);
    }

    /// <summary>
    ///     Primarily for Unit Test purpose.  Checks whether PathFinders are identical
    /// </summary>
    /// <param name="other"> item to compare </param>
    /// <returns> whether the two are identical or not </returns>
    public bool Equals(PathFinder other, bool explain = false)
    {
        if (other == null)
        {
            return false;
        }
        // The node bank is compared without a null check, so both instances need one.
        bool nodeBankEqual = nodeBank.Equals(other.nodeBank);

        bool thisOLisNull = openList == null;
        bool otherOLisNull = other.openList == null;
        bool bothNOlAreNull = thisOLisNull && otherOLisNull;

        bool openListEqual = bothNOlAreNull || openList.Equals(other.openList);

        bool thisCPisNull = currentPath == null;
        bool otherCPisNull = other.currentPath == null;
        bool bothNCpAreNull = thisCPisNull && otherCPisNull;

        bool currentPathEqual = bothNCpAreNull || currentPath.Equals(other.currentPath);

        bool isEqual = nodeBankEqual &&
                       openListEqual &&
                       currentPathEqual;

        return isEqual;
    }

    /// <summary>
    /// Path finder ids and the step of the last request are not part of the checksum.
    /// </summary>
    public int CreateChecksum()
    {
        int check = 1913 +
                    2239 * nodeBank.CreateChecksum() +
                    2531 * currentPath.CreateChecksum();
        return check;
    }

    public override int GetHashCode()
    {
        return CreateChecksum();
    }

    protected static bool DefaultIsSearchDoneFunction(PackedCoordinate currentNode, PackedCoordinate goal)
    {
        return currentNode == goal;
    }

    /// <summary>
    ///     Calculates the cost estimate from the current position to the goal
    /// </summary>
    /// <param name="position"> where we currently are </param>
    /// <param name="goal"> where we ultimately want to end up </param>
    /// <returns> an estimated distance to the goal </returns>
    public float EstimateCostToGoal(PackedCoordinate position, PackedCoordinate goal)
    {
        // Straight line distance; for example a difference of (3, 0, 4) gives 5.
        int dX = goal.x - position.x;
        int dY = goal.y - position.y;
        int dZ = goal.z - position.z;
        return Mathf.Sqrt((float) (dX * dX + dY * dY + dZ * dZ));
    }

    /// <summary>
    ///     Constructs the path once we reach the goal node
    /// </summary>
    /// <param name="goalNodeId"> The index to the goal node </param>
    /// <param name="searched"> The number of nodes searched to build the path </param>
    /// <returns> a converted VoxelPath </returns>
    public VoxelPath ConstructPathToGoal(ushort goalNodeId, int searched)
    {
        // Counts are updated first so the finished path reports the work of the final batch.
        UpdateCountsInPath(searched);
        currentPath.result = VoxelPath.SearchResult.PathFound;
        LinkedList<PackedCoordinate> pathBuffer = new LinkedList<PackedCoordinate>();
        LinkedList<float> costBuffer = new LinkedList<float>();
        currentPath.totalCost = nodes[goalNodeId].costFromStart;
        ushort currentIndex = goalNodeId;
        // Walks parent links from the goal back to index 0, adding to the front so the arrays read
        // start to goal.
        while (true)
        {
            pathBuffer.AddFirst(nodes[currentIndex].pc);
            // costs[i] is the cost from the start to path[i], so costs[0] is 0 and the last entry
            // equals totalCost.
            costBuffer.AddFirst(nodes[currentIndex].costFromStart);
            if (currentIndex == 0)
            {
                break;
            }
            currentIndex = nodes[currentIndex].parentIndex;
        }
        currentPath.path = pathBuffer.ToArray();
        currentPath.costs = costBuffer.ToArray();
        return currentPath;
    }

    /// <summary>
    ///     Updates data in the current path
    /// </summary>
    /// <param name="searched"> How many were just searched by the last batch that just happened </param>
    private void UpdateCountsInPath(int searched)
    {
        currentPath.nodesSearched += searched;
        currentPath.openListSize = openList._numNodes;    
        currentPath.nodeBankSize = nodeBank.Count;
        // Nodes in the bank but not on the heap are counted as closed.
        currentPath.closedListSize = currentPath.nodeBankSize - currentPath.openListSize;
    }

    private int GetStep()
    {
        if (!ServiceLocator.HasSimulation())
        {
            // -3 marks that no simulation is present in the stats text.
            return -3;
        }
        return ServiceLocator.simulation.currentStep;
    }

    /// <summary>
    ///     Used to extract instrumented statistics about this particular Voxel Path Finder, useful for debugging
    /// </summary>
    private string GetInstrumentedStats()
    {
        // -2 marks a missing current path in the stats text.
        int nodesSearched = -2;
        if (currentPath != null)
        {
            nodesSearched = currentPath.nodesSearched;
        }
        return string.Format("step {0}; Node count: {1} searched: {2}",
            GetStep(), nodeBank.Count, nodesSearched);
    }

    /// <summary>
    /// Lists the parts that feed CreateChecksum, with their sizes, to help find where two
    /// simulations diverged.
    /// </summary>
    public string ProvideChecksumDiagnostics()
    {
        var buffer = new StringBuilder();
        buffer.AppendFormat("id = {0}  /  last step where we ask a path= {1}\n", id, lastStepWhereWeAskedPath);
        if (nodeBank != null)
        {
            buffer.AppendFormat("              nodeBank: {0} Length: {1}, # in LocMap: {2}\n",
                nodeBank.CreateChecksum(), nodeBank.Count, nodeBank.locationMap.Count);
        }
        if (currentPath != null)
        {
            buffer.AppendFormat(
                "              currentPath Checksum: {0} Start: {1} End: {2} Result: {3} NB: {4}, CL: {5}, OL: {6}, NS: {7} \n",
                currentPath.CreateChecksum(),
                currentPath.start, currentPath.end,
                currentPath.result,
                currentPath.nodeBankSize, currentPath.closedListSize, 
                currentPath.openListSize, currentPath.nodesSearched);
        }
        return buffer.ToString();
    }

    public void EmitOpenListNodeDebuggingInfo(string title)
    {
        var buffer = new StringBuilder();
        buffer.AppendLine(title);
        buffer.AppendFormat("Open List: {0}\n", openList.ToString());
        Debug.Log(buffer);
    }
}
