/*
 * Stores a finished border between clusters: its start, length, side, costs in each direction and
 * up to three border nodes. CostToCross picks a cost by comparing a requested direction with the
 * stored side. FillBorderNodes uses that cost to write the nodes into a shared ManagedArray,
 * swapping their inside and outside clusters when the border is crossed against its stored side.
 */
using System;
using UnityEngine;

[Serializable]
public class CompactBorder : System.ICloneable
{
    public const int MAX_BORDER_NODES = 3;

    public PackedCoordinate start;
    public int borderLength;
    public float traversalCost;
    public float reverseCost;
    public BorderSide side;
    public Directionality directionality;
    public int numBorderNodes;
    public BorderNode[] borderNodes = new BorderNode[MAX_BORDER_NODES];

    // default constructor
    public CompactBorder()
    {
        // A new border has no valid start and an unknown side; numBorderNodes stays 0, so its node
        // array holds only default nodes.
        start = PackedCoordinate.InvalidCoordinate;
        borderLength = 0;
        traversalCost = 0;
        reverseCost = 0;
        side = BorderSide.Unknown;
        directionality = Directionality.None;
    }

    // copy constructor
    public CompactBorder(CompactBorder _other)
    {
        start = _other.start;
        borderLength = _other.borderLength;
        traversalCost = _other.traversalCost;
        reverseCost = _other.reverseCost;
        side = _other.side;
        directionality = _other.directionality;
        numBorderNodes = _other.numBorderNodes;

        // Cloning gives the copy its own node array, so later writes to one border's slots don't
        // reach the other.
        borderNodes = _other.borderNodes.Clone() as BorderNode[];
    }

    public object Clone()
    {
        CompactBorder result = new CompactBorder(this);

        return result;
    }

    /// <summary>
    /// Any direction other than the stored side gets the reverse cost, even one that is not its
    /// opposite.
    /// </summary>
    public float CostToCross(BorderSide _direction)
    {
        if (_direction == side)
        {
            return traversalCost;
        }
        return reverseCost;
    }
    
    /// <summary>
    /// Writes start at _startIndex and stop early at the array's capacity, adding one to count for
    /// each node written. The returned index always adds numBorderNodes, even when capacity cut the
    /// loop short.
    /// </summary>
    public int FillBorderNodes(ManagedArray<BorderNode> _array, int _startIndex, BorderSide _direction)
    {
        int capacity = _array.capacity;
        float crossCost = CostToCross(_direction);

        bool reverseCluster = _direction != side;

        for (int i = 0; i < numBorderNodes && (_startIndex + i) < capacity; i++)
        {
            BorderNode arrayNode;
            if (reverseCluster)
            {
                // The reverse branch copies the border's node and swaps the two cluster fields.
                arrayNode = borderNodes[i];
                arrayNode.insideCluster = borderNodes[i].outsideCluster;
                arrayNode.outsideCluster = borderNodes[i].insideCluster;
                _array.buffer[_startIndex + i] = arrayNode;
            }
            else
            {
                _array.buffer[_startIndex + i] = borderNodes[i];

                arrayNode = _array.buffer[_startIndex + i];
                arrayNode.crossingCost = crossCost;
                _array.buffer[_startIndex + i] = arrayNode;
            }

            // Both branches end here with the requested direction's crossing cost stored on the
            // node just written.
            arrayNode = _array.buffer[_startIndex + i];
            arrayNode.crossingCost = crossCost;
            _array.buffer[_startIndex + i] = arrayNode;

            _array.count++;
        }

        return (_startIndex + numBorderNodes);
    }
}
