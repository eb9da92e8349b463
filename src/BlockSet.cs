using System;

/// <summary>
/// A group of blocks of a palette. minecraftBlocks[i], when given, is the imported block code
/// (id, data and how its data is read) that MapManager.SetBlockSet maps onto blocks[i].
/// </summary>
[Serializable]
public class BlockSet
{
    public Block[] blocks;
    public SimpleBlockData[] minecraftBlocks;
}
