/*
 * Rebuilds the block sets field by field in the exact order BlockSetExporter writes them, choosing
 * each Block class from the stored class name. A read that falls out of step shifts every later
 * field.
 */
using System.IO;
using UnityEngine;

/// <summary>
/// Reads block sets written by BlockSetExporter. newIndices turns a block id of a map saved with
/// them into the id the block has in the tables (its blockID); ids of no block read become 0.
/// </summary>
public static class BlockSetImporter
{
    public static int[] newIndices = new int[256];

    public static BlockSet[] ReadBlockSet(BinaryReader reader)
    {
        // Reset on every call, so entries from an earlier file do not survive. Each block read
        // then maps its own id to itself.
        newIndices = new int[256];
        // A negative count from the stream makes the array creation throw OverflowException.
        BlockSet[] sets = new BlockSet[reader.ReadInt32()];
        for (int s = 0; s < sets.Length; s++)
        {
            int count = reader.ReadInt32();
            BlockSet set = new BlockSet();
            set.blocks = new Block[count];
            set.minecraftBlocks = new SimpleBlockData[count];
            for (int i = 0; i < count; i++)
            {
                Block block = CreateBlock(reader.ReadString());
                block.name = reader.ReadString();
                block.blockID = reader.ReadInt32();
                block.glow = reader.ReadInt32();
                block.solid = reader.ReadBoolean();
                block.transparent = reader.ReadBoolean();

                // Bounds are read only for a MeshBlock, matching the writer's own check. A
                // MeshBlock kind that CreateBlock does not list would therefore leave its six
                // floats unread.
                MeshBlock mesh = block as MeshBlock;
                if (mesh != null)
                {
                    Vector3 min = new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
                    Vector3 max = new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
                    mesh.bounds = Box.MinMax(min, max);
                }

                if (reader.ReadBoolean())
                {
                    // C# evaluates arguments left to right, so the id, data byte and
                    // interpretation are read in the order they were written.
                    set.minecraftBlocks[i] = new SimpleBlockData(reader.ReadInt32(), reader.ReadByte(), (DataInterpretation)reader.ReadInt32());
                }
                else
                {
                    set.minecraftBlocks[i] = BlockMapper.InvalidBlock;
                }

                set.blocks[i] = block;
                // blockID must lie in 0..255. Block 12 sets newIndices[12] = 12, while an id of
                // 300 throws IndexOutOfRangeException.
                newIndices[block.blockID] = block.blockID;
            }
            sets[s] = set;
        }
        return sets;
    }

    static Block CreateBlock(string kind)
    {
        switch (kind)
        {
            case "DoorBlock": return new DoorBlock();
            case "MeshBlock": return new MeshBlock();
            case "FenceBlock": return new FenceBlock();
            case "StairBlock": return new StairBlock();
            case "FluidBlock": return new FluidBlock();
        }
        return new Block();
    }
}
