/*
 * Serializable value holding a border node's inside and outside coordinates and its crossing cost;
 * the copy constructor copies all three fields.
 */
using System;

[Serializable]
public struct BorderNode : ManagedArrayElement<BorderNode>
{
    public PackedCoordinate insideCluster;
    public PackedCoordinate outsideCluster;
    public float crossingCost;

    public BorderNode(BorderNode _other)
    {
        insideCluster = _other.insideCluster;
        outsideCluster = _other.outsideCluster;
        crossingCost = _other.crossingCost;
    }

    /// <summary>
    /// Struct Equals compares field values.
    /// </summary>
    public bool ManagedArrayEquals(BorderNode _other)
    {
        return this.Equals(_other);
    }
}
