using UnityEngine;

/// <summary>
/// Open node in the voxel path list
/// </summary>
public class VoxelPathOpenNode
{
    public ushort IndexInNodeBank;

    /// <summary>
    /// constructor for the open list
    /// </summary>
    /// <param name="index">index of the open node</param>
    public VoxelPathOpenNode(ushort index)
    {
        IndexInNodeBank = index;
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as VoxelPathOpenNode);
    }

    public bool Equals(VoxelPathOpenNode other)
    {
        // Two open nodes are equal when they point at the same bank index.
        return other != null && IndexInNodeBank == other.IndexInNodeBank;
    }

    public override int GetHashCode()
    {
        // Hashes the bank index, consistent with Equals.
        return IndexInNodeBank.GetHashCode();
    }

    public override string ToString()
    {
        return string.Format("i {0}", IndexInNodeBank);
    }
}
