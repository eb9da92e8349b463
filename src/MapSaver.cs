/*
 * Writes a block set and a map model either to a 7z archive or into a map asset's byte array. The
 * archive path writes two files into a folder, hands it to 7z and deletes the folder only once 7z
 * has exited.
 */
using System.IO;
using System;

public static class MapSaver
{
    public static void Export7z(string path, BlockSet[] blockSet, MapModel map)
    {
        //create folder
        string folder = SaveUtils.GetMapFolder(path);
        // GetMapFolder yields a dot-prefixed sibling of the archive path, which is also where
        // MapLoader extracts it.
        Directory.CreateDirectory(folder);

        //write blockSet and map in it
        string blockSetPath = Path.Combine(folder, "BlockSet.bytes");
        string mapPath = Path.Combine(folder, "Map.bytes");
        using (FileStream stream = File.Create(blockSetPath))
        {
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                BlockSetExporter.WriteBlockSet(writer, blockSet);
            }
        }
        using (FileStream stream = File.Create(mapPath))
        {
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                MapExporter.WriteMap(writer, map);
            }
        }

        //save 7z;add cleanup callback
        EventHandler cleanup = (object sender, EventArgs e) =>
            {
                Directory.Delete(folder, true);
            };
        // This returns before the archive is finished.
        SaveUtils.Compress(folder, path, cleanup);
    }

    public static void ExportToObject(MapObject mapAsset, MapModel map)
    {
        using (MemoryStream stream = new MemoryStream())
        {
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                MapExporter.WriteMap(writer, map);
            }
            // ToArray runs after the writer is disposed, so every write has already reached the
            // stream; MemoryStream.ToArray still works once the stream is closed.
            mapAsset.data = stream.ToArray();
        }
    }
}
