using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>
/// 
/// Node of the Pairing Heap
///  The index of the node in the heap's buffer - index
///  The child is the first node of the subtree below this node
///  Next and Prev link the node to its siblings; the first child's Prev is its parent
/// </summary>
public struct HeapNode
{
    /// <summary>
    /// A node index can never be 65535, because that value marks a missing link.
    /// </summary>
    public const ushort NullArrayIndex = 65535;

    public float totalCost;

    public ushort index;

    public ushort child;

    public ushort next;

    public ushort prev;

    /// <summary>
    /// A new node has no child and no siblings; links are set only by merging.
    /// </summary>
    public HeapNode(float _data,ushort _index)
    {
        totalCost = _data;
        index = _index;
        child = NullArrayIndex;
        next = NullArrayIndex;
        prev = NullArrayIndex;
    }

    public HeapNode(HeapNode other)
    {
        totalCost = other.totalCost;
        index = other.index;
        child = other.child;
        next = other.next;
        prev = other.prev;
    }
    
    public void Set(float _totalCost, ushort _child, ushort _prev, ushort _next)
    {
        totalCost = _totalCost;
        child = _child;
        prev = _prev;
        next = _next;
    }
}

/// <summary>
/// 
/// An implementation of the pairing heap
/// It allows efficient management of path nodes
/// 
/// Heaps are represented as trees.
/// Each node has a total cost and all nodes children have a greater or equal cost
/// 
/// A Pairing heap does not totally sort all of the items and saves time by doing this only when the root is removed
/// 
/// The root always has the smallest cost
/// 
/// To lower the cost of a node its index is passed to UpdateNodeCostAtIndex, which cuts it out and merges it with the root
/// </summary>
public class PairingHeap
{
    // Index of the next node that's available  
    private ushort nextAvailableIndex;
    private ushort removedCount;
    // Buffer to contain nodes in
    private HeapNode[] allHeapNodes;

    // Buffer used for deletion of min node
    private List<ushort> treeArray;

    // This is the index to the root node, set to null until it gets a node
    private ushort rootNodeIndex = HeapNode.NullArrayIndex;

    public PairingHeap(ushort bufferStartingCapacity = 200)
    {
        // Allocate and empty heap
        allHeapNodes = new HeapNode[bufferStartingCapacity];
        // Starting capacity is a quarter of the buffer; the list grows if a root ever has more
        // children than that.
        treeArray = new List<ushort>(bufferStartingCapacity / 4);
    }

    public PairingHeap(PairingHeap _otherPairingHeap)
    {
        // Copy the other heap
        allHeapNodes = (HeapNode[])_otherPairingHeap.nodes.Clone();
        treeArray = new List<ushort>(_otherPairingHeap.treeArray);

        nextAvailableIndex = _otherPairingHeap.nextAvailableIndex;
        rootNodeIndex = _otherPairingHeap.rootNodeIndex;
        removedCount = _otherPairingHeap.removedCount;
    }

    public HeapNode[] nodes
    {
        get { return allHeapNodes; }
    }

    public int _numNodes
    {
        // Live node count: every insert raises nextAvailableIndex and every DeleteMin raises
        // removedCount.
        get { return nextAvailableIndex-removedCount; }
    }

    public ushort RemovedCount
    {
        get { return removedCount; }
    }

    public void GetNode(ushort index, out HeapNode node)
    {
        node = allHeapNodes[index];
    }

    public HeapNode GetNode(ushort index)
    {
        return allHeapNodes[index];
    }

    public void GetMin(out HeapNode? _result)
    {        
        if (rootNodeIndex != HeapNode.NullArrayIndex)
        {                
            _result = allHeapNodes[rootNodeIndex];
        }
        else
        {
            _result = null;
        }        
    }

    /// <summary>
    /// Adds a new node into the pairing heap
    /// </summary>
    /// <param name="data">the cost</param>
    /// <returns>The index of the new node</returns>
    public ushort Insert(float data)
    {
        // make the new node, with the correct index etc
        ushort newNodeIndex = nextAvailableIndex;

        // No index is used up on overflow, but once the buffer is full every later insert
        // also fails.
        if (newNodeIndex >= allHeapNodes.Length)
        {
            return HeapNode.NullArrayIndex;
        }

        nextAvailableIndex++;
        allHeapNodes[newNodeIndex]= new HeapNode(data, newNodeIndex);
                
        // if there is no root set the root to be this node
        if (rootNodeIndex == HeapNode.NullArrayIndex)
        {
            rootNodeIndex = newNodeIndex;
        }
        else
        {
            // A new node is linked to the root right away; no sorting happens until DeleteMin.
            rootNodeIndex = MergePairs(rootNodeIndex, newNodeIndex);
        }

        return newNodeIndex;
    }

    public void Insert(float data, out HeapNode? result)
    {
        // make the new node, with the correct index etc
        ushort newNodeIndex = Insert(data);
        if(newNodeIndex == HeapNode.NullArrayIndex)
        {
            result = null;
        }
        else
        {
            result = allHeapNodes[newNodeIndex];
        }
    }

    /// <summary>
    /// This method finds the main tree and adds the other tree via a child link to this
    /// </summary>
    /// <param name="firstNodeIndex">One of the tree roots</param>
    /// <param name="secondNodeIndex">Another of the trees roots</param>
    /// <returns>The resulting root</returns>
    private ushort MergePairs(ushort firstNodeIndex, ushort secondNodeIndex)
    {
        // If the second tree root is missing return the first one
        if(secondNodeIndex == HeapNode.NullArrayIndex)
        {
            return firstNodeIndex;
        }

        // spill out incase debugging needed
        ushort smallerNodeIndex = firstNodeIndex;
        ushort largerNodeIndex = secondNodeIndex;

        HeapNode[] nodes = allHeapNodes;

        // The cost of the second node determines which is lower and will become the new root

        if (nodes[largerNodeIndex].totalCost < nodes[smallerNodeIndex].totalCost)
        {
            // The winner takes over the loser's prev, so the merged root sits in the loser's place
            // in any sibling chain.
            nodes[largerNodeIndex].prev = nodes[smallerNodeIndex].prev;
            nodes[smallerNodeIndex].prev = largerNodeIndex;

            nodes[smallerNodeIndex].next = nodes[largerNodeIndex].child;

            if (nodes[smallerNodeIndex].next != HeapNode.NullArrayIndex)
            {
                nodes[nodes[smallerNodeIndex].next].prev = smallerNodeIndex;
            }
            nodes[largerNodeIndex].child = smallerNodeIndex;

            return largerNodeIndex;
        }
        else
        {
            // The first tree wins: the second takes the first's sibling place, and the old
            // children hang after the second as its siblings.
            nodes[largerNodeIndex].prev = smallerNodeIndex;

            nodes[smallerNodeIndex].next = nodes[largerNodeIndex].next;
            if (nodes[smallerNodeIndex].next != HeapNode.NullArrayIndex)
            {
                nodes[nodes[smallerNodeIndex].next].prev = smallerNodeIndex;
            }

            nodes[largerNodeIndex].next = nodes[smallerNodeIndex].child;
            if (nodes[largerNodeIndex].next != HeapNode.NullArrayIndex)
            {
                nodes[nodes[largerNodeIndex].next].prev = largerNodeIndex;
            }

            nodes[smallerNodeIndex].child = largerNodeIndex;

            return smallerNodeIndex;
        }
    }

    private void MergePairs(ushort firstNodeIndex, ushort secondNodeIndex, out HeapNode result)
    {
        result = allHeapNodes[MergePairs(firstNodeIndex, secondNodeIndex)];
    }

    /// <summary>
    /// Deletes the root node and returns it
    /// 
    /// The children of the root, if any exist, are merged into the new root 
    /// 
    /// </summary>
    /// <returns>
    /// Returns the index of the removed root node
    /// Becomes NullArrayIndex when the heap is empty
    /// </returns>
    public ushort DeleteMin()
    {
        if (rootNodeIndex == HeapNode.NullArrayIndex)
        {
            return HeapNode.NullArrayIndex;
        }

        ushort returnValue = rootNodeIndex;

        // The removed node's slot is never reused until Clear, because indices come only from
        // nextAvailableIndex.
        removedCount++;
        if (allHeapNodes[rootNodeIndex].child == HeapNode.NullArrayIndex)
        {
            rootNodeIndex = HeapNode.NullArrayIndex;
        }
        else
        {
            // The removed node's children are merged into the new root; its own fields are left as
            // they were, so the returned index can still be read.
            rootNodeIndex = MergeSiblings(allHeapNodes[rootNodeIndex].child);
        }

        return returnValue;
    }

    public void DeleteMin(out HeapNode? _result)
    {
        ushort index = DeleteMin();
        if (index != HeapNode.NullArrayIndex)
        {
            _result = allHeapNodes[index];
        }
        else
        {
            _result = null;
        }
    }

    private ushort MergeSiblings(ushort firstSibling)
    {
        // If there is only one child tree then just return that sibling as the new root
        if (allHeapNodes[firstSibling].next == HeapNode.NullArrayIndex)
        {
            // A single child is already a valid heap, so no pairing is needed.
            return firstSibling;
        }

        HeapNode[] nodes = allHeapNodes;

        treeArray.Clear();

        int NumChildren = 0;
        while (firstSibling != HeapNode.NullArrayIndex)
        {
            // add the first sibling
            treeArray.Add(firstSibling);
            //seperate the first sibling of all prior nodes
            nodes[nodes[firstSibling].prev].next = HeapNode.NullArrayIndex;
            nodes[firstSibling].prev = HeapNode.NullArrayIndex;
            //advance the first siblings
            firstSibling = nodes[firstSibling].next;

            NumChildren++;
        }

        // Add this to ensure an even number
        treeArray.Add(HeapNode.NullArrayIndex);

        int NumSiblings = 0;

        //double pass merge step
        for (; NumSiblings + 1 < NumChildren; NumSiblings += 2)
        {
            treeArray[NumSiblings] = MergePairs(treeArray[NumSiblings], treeArray[NumSiblings + 1]);
        }

        int i = NumSiblings - 2;
        // With an odd count, the final unpaired tree is merged into the last pair before the
        // right-to-left pass.
        if (i == NumChildren - 3)
        {
            treeArray[i] = MergePairs(treeArray[i], treeArray[i + 2]);
        }

        // Second pass, right to left: each result is folded into the slot two to its left, ending
        // in slot 0.
        for (; i >= 2; i -= 2)
        {
            treeArray[i - 2] = MergePairs(treeArray[i - 2], treeArray[i]);
        }

        return treeArray[0];
    }
 
    public void UpdateNodeCostAtIndex(float newCost, ushort nodeIndex)
    {
        if (rootNodeIndex == HeapNode.NullArrayIndex)
        {
            return;
        }

        if(nodeIndex >= allHeapNodes.Length)
        {
            return;
        }

        // Only decreases are allowed; raising a cost would need the node pushed down, which this
        // heap never does.
        if(newCost >= allHeapNodes[nodeIndex].totalCost)
        {
            Debug.LogWarningFormat("Trying to update node to a bigger value!!! OldCost:{0} NewCost:{1}", allHeapNodes[nodeIndex].totalCost,newCost);
            return;

        }

        // Always true here, since the length check above already rejected 65535.
        if (nodeIndex != HeapNode.NullArrayIndex)
        {
            allHeapNodes[nodeIndex].totalCost = newCost;

            // can't change links to the root, so just change the cost as the root
            if (nodeIndex != rootNodeIndex)
            {
                // make the sibling links of the next and previous nodes exclude this one

                if (allHeapNodes[nodeIndex].next != HeapNode.NullArrayIndex)
                {
                    allHeapNodes[allHeapNodes[nodeIndex].next].prev = allHeapNodes[nodeIndex].prev;
                }

                if (allHeapNodes[nodeIndex].prev != HeapNode.NullArrayIndex)
                {
                    // prev points to the parent only when this node is the first child; otherwise
                    // it is a left sibling.
                    if(allHeapNodes[allHeapNodes[nodeIndex].prev].child == nodeIndex)
                    {
                        allHeapNodes[allHeapNodes[nodeIndex].prev].child = allHeapNodes[nodeIndex].next;
                    }
                    else
                    {
                        allHeapNodes[allHeapNodes[nodeIndex].prev].next = allHeapNodes[nodeIndex].next;
                    }
                }

                allHeapNodes[nodeIndex].next = HeapNode.NullArrayIndex;
                allHeapNodes[nodeIndex].prev = HeapNode.NullArrayIndex;

                // The detached subtree keeps its children; their costs stay at or above the new
                // lower cost, so the merge keeps heap order.
                rootNodeIndex = MergePairs(rootNodeIndex, nodeIndex);
            }
        }
    }

    public void Clear()
    {
        // Old node data stays in the buffer; Insert overwrites each slot before it is used again.
        nextAvailableIndex = 0;
        removedCount = 0;
        rootNodeIndex = HeapNode.NullArrayIndex;        
    }

    public bool IsEmpty()
    {
        return rootNodeIndex == HeapNode.NullArrayIndex;
    }

    public void ValidateNodes()
    {
        for (int i = 0; i < nextAvailableIndex; i++)
        {
            ValidateNode((ushort)i);
        }
    }

    public void ValidateNode(ushort  nodeId)
    {
    }

    public void ValidateHeap()
    {
        if (rootNodeIndex != HeapNode.NullArrayIndex)
        {
            ValidateHeap(rootNodeIndex, 0);
        }
    }

    public void ValidateHeap(ushort start,  int depth = 0)
    {
        ValidateNode(start);

        // Get the child
        ushort childIndex = allHeapNodes[start].child;
        if (childIndex != HeapNode.NullArrayIndex)
        {
            float startCost = allHeapNodes[start].totalCost;

            ushort currentChildIndex = childIndex;

            ushort nextChildIndex = allHeapNodes[currentChildIndex].next;

            // A cost lower than the parent's breaks heap order; the whole heap is logged.
            if (allHeapNodes[currentChildIndex].totalCost < startCost)
            {
                Debug.Log(this.ToString());
            }

            // Validate that child

            ValidateHeap(currentChildIndex, depth + 1);
            // this is the while(child != nullptr) loop        
            while (nextChildIndex != HeapNode.NullArrayIndex)
            {
                currentChildIndex = nextChildIndex;

                nextChildIndex = allHeapNodes[currentChildIndex].next;

                // validate that the same parent has less total costs

                if (allHeapNodes[currentChildIndex].totalCost < startCost)
                {
                    Debug.Log(this.ToString());
                }

                // Validate that child
                ValidateHeap(currentChildIndex, depth + 1);
            }
        }
    }

    public override string ToString()
    {
        StringBuilder AccumString = new StringBuilder();
        AccumString.AppendFormat("TotalNodesUsed : {0} \nRootAt: {1} \n", nextAvailableIndex, rootNodeIndex);

        for (int i = 0; i < nextAvailableIndex; i++)
        {
            AccumString.AppendFormat("Node[{0}]: Cost:{1} Prev:{2} Next:{3} Child:{4} \n", i, allHeapNodes[i].totalCost, allHeapNodes[i].prev, allHeapNodes[i].next, allHeapNodes[i].child  );
        }
        
        return AccumString.ToString();
    }    

    public bool Equals(PairingHeap other)
    {
        if (other == null)
        {
            return false;
        }

        bool AreEqual = nextAvailableIndex == other.nextAvailableIndex &&
                        allHeapNodes.SequenceEqual(other.allHeapNodes) &&
                        rootNodeIndex == other.rootNodeIndex;
        return AreEqual;
    }
}
