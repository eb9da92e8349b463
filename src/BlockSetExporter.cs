using System.IO;

/// <summary>
/// Writes block sets in the layout BlockSetImporter reads: the number of sets, then per set the
/// number of blocks and per block its kind (class name), name, blockID, glow, solid and
/// transparent flags, a MeshBlock's bounds, and its imported block code if it has one.
/// </summary>
public static class BlockSetExporter
{
    public static void WriteBlockSet(BinaryWriter writer, BlockSet[] blockSet)
    {
        writer.Write(blockSet.Length);
        foreach (BlockSet set in blockSet)
        {
            writer.Write(set.blocks.Length);
            for (int i = 0; i < set.blocks.Length; i++)
            {
                Block block = set.blocks[i];
                writer.Write(block.GetType().Name);
                writer.Write(block.name ?? string.Empty);
                writer.Write(block.blockID);
                writer.Write(block.glow);
                writer.Write(block.solid);
                writer.Write(block.transparent);

                MeshBlock mesh = block as MeshBlock;
                if (mesh != null)
                {
                    writer.Write(mesh.bounds.min.x);
                    writer.Write(mesh.bounds.min.y);
                    writer.Write(mesh.bounds.min.z);
                    writer.Write(mesh.bounds.max.x);
                    writer.Write(mesh.bounds.max.y);
                    writer.Write(mesh.bounds.max.z);
                }

                bool hasCode = set.minecraftBlocks != null && i < set.minecraftBlocks.Length;
                writer.Write(hasCode);
                if (hasCode)
                {
                    SimpleBlockData code = set.minecraftBlocks[i];
                    writer.Write(code.id);
                    writer.Write(code.data);
                    writer.Write((int)code.interpretation);
                }
            }
        }
    }
}
