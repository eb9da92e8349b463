using System;
using System.Collections.Generic;
using System.Linq;

// NodeBank Is used to keep track of nodes that have been visited.
public class NodeBank
{
    /// <summary>
    /// NodeBank holds node ids as UInt16, so a size must fit below 65536; GetNodeId uses
    /// UInt16.MaxValue to mean full.
    /// </summary>
    public const int NODE_BANK_SIZE = 5535;

    // Each visited location gets one node in this array; locationMap maps the location to its index
    public readonly VoxelPathNode[] nodes;

    public readonly PairingHeap pairingHeap;

    public readonly Dictionary<PackedCoordinate, UInt16> locationMap;

    public NodeBank(UInt16 size = NODE_BANK_SIZE)
    {
        nodes = new VoxelPathNode[size];
        // The heap gets the same capacity as the node array, so heap and node indices share one
        // range.
        pairingHeap = new PairingHeap(size);

        Count = 0;

        // Reserve room for as many locations as there are nodes
        locationMap = new Dictionary<PackedCoordinate, UInt16>(size);
    }

    public NodeBank(NodeBank _other)
    {
        nodes = (VoxelPathNode[])_other.nodes.Clone();
        pairingHeap = new PairingHeap(_other.pairingHeap);
        Count = _other.Count;
        // The clone copies the node array, the heap buffers and the location map, so searches on
        // the copy leave the source untouched.
        locationMap = new Dictionary<PackedCoordinate, UInt16>(_other.locationMap);
    }

    public UInt16 Count { get; private set; }

    public void Clear()
    {
        // Node entries stay in memory; GetNodeId overwrites each one when its id is handed out
        // again.
        Count = 0;
        pairingHeap.Clear();
        locationMap.Clear();
    }

    public UInt16 GetNodeId(PackedCoordinate coordinate)
    {
        UInt16 nodeId;

        // Cost of GetHashCode and Equals no matter if it exists or not.
        // if it exists then we just return it

        if (locationMap.TryGetValue(coordinate, out nodeId))
            return nodeId;

        // Count is raised even when the bank is full, so every later miss also returns
        // UInt16.MaxValue.
        nodeId = Count++;

        // in the case it overflowed we need to return unmatched value

        if (Count >= nodes.Length)
        {
            return UInt16.MaxValue;
        }

        // Default the found on status to need to be evaluated
        nodes[nodeId].foundOn = VoxelPathNode.FoundOn.NoList;

        // Set the location
        nodes[nodeId].pc = coordinate;
        // Map this location to its node
        locationMap[coordinate] = nodeId;

        return nodeId;
    }

    public override bool Equals(object obj)
    {
        NodeBank otherAsNode = obj as NodeBank;
        return Equals(otherAsNode, true);
    }

    public bool Equals(NodeBank other, bool explain)
    {
        if (other == null)
        {
            return false;
        }

        // Equality compares node contents, count and the mapping in dictionary enumeration order;
        // the heap is not compared.
        bool element1Matches = nodes.SequenceEqual(other.nodes);
        bool element2Matches = this.Count.Equals(other.Count);
        bool element4Matches = locationMap.SequenceEqual(other.locationMap);

        bool equals = element1Matches && 
                      element2Matches && 
                      element4Matches;

        return equals;
    }

    public override int GetHashCode()
    {
        return QuickChecksum();
    }

    public int CreateChecksum()
    {
        return QuickChecksum();
    }

    public int CreateSlowChecksum()
    {
        int checksum = 1913;
        for (int i = 0; i < nodes.Length; i++)
        {
            checksum += (i + 23) * (nodes[i].GetHashCode() * 47);
        }

        foreach (KeyValuePair<PackedCoordinate, UInt16> item in locationMap)
        {
            checksum += item.GetHashCode() * 37;
        }

        checksum += Count.GetHashCode() * 20;


        return checksum;
    }

    public int QuickChecksum()
    {
        // A cheap hash built from two counts only; banks with different contents can collide, e.g.
        // Count 5 with 5 entries gives 120.
        return Count + locationMap.Count * 23;
    }

    public static NodeBank CloneFrom(NodeBank _other)
    {
        if (_other == null)
        {
            return null;
        }

        return new NodeBank(_other);
    }
}
