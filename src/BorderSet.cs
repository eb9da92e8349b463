/*
 * Keeps a list of compact borders plus a running total of their border nodes, so the total is
 * known without walking the list. AddBorder adds each border's node count to the total, and Clear
 * resets both. FillAndGetBorderNodes writes every border's nodes into a managed array in list
 * order and returns the index after the last one written.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class BorderSet
    : ICloneable, ManagedArrayElement<BorderSet>
{
    [SerializeField] int borderNodesCount;
    [SerializeField] List<CompactBorder> borders = new List<CompactBorder>();

    public BorderSet()
    {
        borderNodesCount = 0;
        borders = new List<CompactBorder>();
    }

    public BorderSet(BorderSet _other)
    {
        borderNodesCount = _other.borderNodesCount;
        borders = _other.borders.CloneList();
    }

    public void Clear()
    {
        borders.Clear();
        borderNodesCount = 0;
    }

    public void AddBorder(CompactBorder newCompactBorder)
    {
        borderNodesCount += newCompactBorder.numBorderNodes;
        borders.Add(newCompactBorder);
    }

    public CompactBorder GetBorder(int index)
    {
        return borders[index];
    }

    public int Count { get { return borders.Count; } }
    public int BorderNodesCount { get { return borderNodesCount; } }

    public int FillAndGetBorderNodes(ManagedArray<BorderNode> _array, int _startIndex, BorderSide _direction)
    {
        int nextIndex = _startIndex;

        for (int i = 0; i < borders.Count; i++)
        { 
            // Each border returns the next free index, which becomes the start for the following
            // border; with no borders, _startIndex comes back unchanged.
            nextIndex = borders[i].FillBorderNodes(_array, nextIndex, _direction);
        }

        return nextIndex;
    }

    public object Clone()
    {
        BorderSet newBorderSet = new BorderSet(this);
        return newBorderSet;
    }

    /// <summary>
    /// Equals is not overridden here, so this is reference equality.
    /// </summary>
    public bool ManagedArrayEquals(BorderSet _other)
    {
        return this.Equals(_other);
    }
}
