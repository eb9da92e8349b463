/*
 * Reads a binary map stream into a Map. The stream starts with a version and the chunk bit sizes,
 * then a chunk count, then for each chunk its index, one block id byte per block, a flag, and
 * optionally one data byte per block. Ids are either translated straight away through
 * BlockSetImporter.newIndices or, in remap mode, stored raw and later converted by the block
 * mapper. That conversion uses the id, the data and, for some blocks, the data of the block above.
 */
using System.IO;
using UnityEngine;

public static class MapImporter
{
    //warning: the version number must be the same as the one in MapExporter!
    const int VERSION = 2;

    public static bool ReadMap(BinaryReader reader, Map map, bool remapValues = false)
    {
        //ensure the version is the same
        int version = reader.ReadInt32();
        // Both the version and the chunk bit sizes must match before any chunk is read. On a
        // mismatch an error is logged and nothing is loaded.
        bool sameVersion = version == VERSION;
        if (sameVersion)
        {
            int chunkSX = reader.ReadInt32();
            int chunkSY = reader.ReadInt32();
            int chunkSZ = reader.ReadInt32();
            //ensure the chunk size is the same
            bool sameSize = chunkSX == Chunk.X_BITS && chunkSY == Chunk.Y_BITS && Chunk.Z_BITS == chunkSZ;
            if (sameSize)
            {
                int numberOfChunks = reader.ReadInt32();
                // Chunks are read one after another, in the order they were written.
                for (int i = 0; i < numberOfChunks; i++)
                {
                    ReadChunk(reader, map, remapValues);
                }
                return true;
            }
            else
            {
                Debug.LogErrorFormat("Please reimport the map!! [ WRONG CHUNKS[{0},{1},{2}] SIZE ]", chunkSX, chunkSY, chunkSZ);
            }
        }
        else
        {
            Debug.LogErrorFormat("Please reimport the map!! [ WRONG CHUNKS VERSION[{0}] ]", version);
        }
        // false covers both mismatches. MapLoader treats true as meaning the map needs remapping.
        return false;
    }

    static void ReadChunk(BinaryReader reader, Map map, bool remapValues)
    {
        int chunkIndexX = reader.ReadInt32();
        int chunkIndexY = reader.ReadInt32();
        int chunkIndexZ = reader.ReadInt32();
        // The chunk instance is fetched from the map by its chunk index and then filled in place.
        Chunk chunk = map.GetChunkInstance(chunkIndexX, chunkIndexY, chunkIndexZ);
        for (int blockIndex = 0; blockIndex < Chunk.NUM_BLOCKS; blockIndex++)
        {
            byte blockID = reader.ReadByte();
            // In remap mode the raw file id is kept for now, because it can only be converted once
            // the data bytes have been read.
            if (remapValues)
            {
                //The read blockId is the id in the file (in the aot version, the MapExporter). It gets remapped below.
                chunk.blocks[blockIndex].blockID = blockID;
            }
            else
            {
                //remap the raw blockSet index to the bocks array index
                chunk.blocks[blockIndex].blockID = (byte)BlockSetImporter.newIndices[blockID];
            }
        }
        bool containsData = reader.ReadBoolean();
        // Without the data section, blocks keep whatever data the chunk instance already held.
        if (containsData)
        {
            for (int blockIndex = 0; blockIndex < Chunk.NUM_BLOCKS; blockIndex++)
            {
                chunk.blocks[blockIndex].data = reader.ReadByte();
            }
        }

        if (remapValues) {     // if this is runtime, remap the block id and data.    
            BlockMapper blockMapper = ServiceLocator.mapManager.blockMapper;
            for (int blockIndex = 0; blockIndex < Chunk.NUM_BLOCKS; blockIndex++)
            {
                int fileBlockId = chunk.blocks[blockIndex].blockID;
                int fileBlockData = chunk.blocks[blockIndex].data;
                // The conversion needs both the file id and the file data, so this pass runs after
                // both arrays are filled.
                SimpleBlockData simpleBlockData = blockMapper.EquivalentTo(fileBlockId, fileBlockData);

                // Some blocks also need the data of the block above. That is read only when the
                // block above lies inside this chunk, and 0 is used otherwise.
                if ((simpleBlockData.interpretation & DataInterpretation.NeedMoreInformation) != 0) {
                    int blockAboveData = 0;
                    int blockX, blockY, blockZ;
                    BlockPosition.FromIndex(blockIndex, out blockX, out blockY, out blockZ);
                    blockY += 1;
                    if (blockY <= Chunk.Y_MAX) {
                        int indexOfBlockAbove = BlockPosition.ToIndex(blockX, blockY, blockZ);
                        blockAboveData = chunk.blocks[indexOfBlockAbove].data;
                    }
                    simpleBlockData = blockMapper.GetDoorBlock(fileBlockId, fileBlockData, blockAboveData);
                }

                byte blockID = (byte)simpleBlockData.id;
                byte data = simpleBlockData.data;
                // The converted id and data replace the file values in place.
                chunk.blocks[blockIndex].blockID = blockID;
                chunk.blocks[blockIndex].data = data;
            }
        }
    }
}
