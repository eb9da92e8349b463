using System.IO;

/// <summary>
/// Writes a map in the layout MapImporter reads: version 2, the chunk bit sizes 3, 5, 3, the
/// number of chunks, then per existing chunk its coordinates, 2048 block ids, whether data
/// follows and, if any block has data, 2048 data bytes.
/// </summary>
public static class MapExporter
{
    //warning: the version number must be the same as the one in MapImporter!
    const int VERSION = 2;

    public static void WriteMap(BinaryWriter writer, MapModel map)
    {
        writer.Write(VERSION);
        writer.Write(Chunk.X_BITS);
        writer.Write(Chunk.Y_BITS);
        writer.Write(Chunk.Z_BITS);

        int count = 0;
        foreach (Chunk chunk in map.chunks)
        {
            if (chunk != null)
            {
                count++;
            }
        }
        writer.Write(count);

        foreach (Chunk chunk in map.chunks)
        {
            if (chunk != null)
            {
                WriteChunk(writer, chunk);
            }
        }
    }

    static void WriteChunk(BinaryWriter writer, Chunk chunk)
    {
        writer.Write(chunk.position.x);
        writer.Write(chunk.position.y);
        writer.Write(chunk.position.z);

        bool containsData = false;
        for (int i = 0; i < Chunk.NUM_BLOCKS; i++)
        {
            writer.Write(chunk.blocks[i].blockID);
            containsData |= chunk.blocks[i].data != 0;
        }

        writer.Write(containsData);
        if (containsData)
        {
            for (int i = 0; i < Chunk.NUM_BLOCKS; i++)
            {
                writer.Write(chunk.blocks[i].data);
            }
        }
    }
}
