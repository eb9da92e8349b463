/*
 * Builds the active map, either from a 7z archive on disk or from a serialized map asset. Each
 * import first replaces the map, then registers the block set, then reads the map data into
 * ServiceLocator.map. The asset path also logs unknown blocks, can compute light, adds a
 * WorldBuilder and checks precomputed cluster data. Test helpers build maps from resources or
 * height strings through the same asset path.
 */
using System.IO;
using System.Linq;
using UnityEngine;

public static class MapLoader
{
    /// <summary>
    /// The chosen algorithm is copied to each WorldBuilder created by ImportFromObject, so it must
    /// be set before importing.
    /// </summary>
    private static LoadingMapAlgorithm loadingType = LoadingMapAlgorithm.Original_Coroutine;

    public static void SetLoadAlgorithm(LoadingMapAlgorithm newLoadType)
    {
        loadingType = newLoadType;
    }

    public static void Import7zMap(string path)
    {
        Map.Create();//replace map

        //decompress map folder
        string folder = SaveUtils.GetMapFolder(path);
        // Decompression waits for 7z to exit, so the extracted files exist before they are opened
        // below.
        SaveUtils.Decompression(path, folder);

        //read blockset and map
        string blockSetPath = Path.Combine(folder, "BlockSet.bytes");
        string mapPath = Path.Combine(folder, "Map.bytes");
        // The block set is read and registered before the map data is read.
        using (FileStream fileStream = File.Open(blockSetPath, FileMode.Open))
        {
            using (BinaryReader reader = new BinaryReader(fileStream))
            {
                BlockSet[] blockSet = BlockSetImporter.ReadBlockSet(reader);
                ServiceLocator.mapManager.SetBlockSet(blockSet, -1);
            }
        }
        using (FileStream fileStream = File.Open(mapPath, FileMode.Open))
        {
            using (BinaryReader reader = new BinaryReader(fileStream))
            {
                // Without the remap flag, block ids go through BlockSetImporter.newIndices. The
                // success result is ignored here.
                MapImporter.ReadMap(reader, ServiceLocator.map);
            }
        }

        //cleanup
        Directory.Delete(folder, true);
    }

    public static Map ImportFromObject(MapObject mapAsset, BlockSet[] blockSet, int unknownBlockId, bool light = true)
    {
        Map.Create();//replace map
        MapManager mapManager = ServiceLocator.mapManager;
        // unknownBlockId is handed to the manager along with the block set.
        mapManager.SetBlockSet(blockSet, unknownBlockId);

        //read map
        bool remappingNeeded = false;
        // A null asset leaves the new map empty and remappingNeeded false.
        if (mapAsset != null) {
            using (MemoryStream stream = new MemoryStream(mapAsset.data))
            {
                using (BinaryReader reader = new BinaryReader(stream))
                {
                    // remappingNeeded is true only when the version and chunk size check passed
                    // and the chunks were read.
                    remappingNeeded = MapImporter.ReadMap(reader, ServiceLocator.map, true);
                }
            }
        }

        //print unknown minecraft blocks since some maps uses custom blockset, for debug only
        System.Collections.Generic.List<UnknownBlock> unknownBlocks = mapManager.blockMapper.GetListOfRequestedButUnknownBlocks();
        if (unknownBlocks.Count > 0) {
            // The unknown blocks the block mapper was asked about are joined one per line into a
            // single warning.
            string infoWarning = string.Format("The following {0} minecraft blocks could not be found in the mapping:\n" + string.Join("\n", unknownBlocks.Select(x => x.ToString()).ToArray()), unknownBlocks.Count);
            Debug.LogWarning(infoWarning);
        }

        //process it
        Map map = ServiceLocator.map;
        if (light)
        {
            mapManager.ComputeLight();
        }
        // A WorldBuilder is added to the map object for every import, using the load algorithm set
        // earlier.
        WorldBuilder builder = map.gameObject.AddComponent<WorldBuilder>();
        builder.loadMapType = loadingType;
        if (mapAsset != null)
        {
            map.model.maxBlockPosition = mapAsset.numBlocks;
        }

        // The cluster checks only run after a successful remapped read, which also means mapAsset
        // is not null here.
        if (remappingNeeded)
        {
            //Checking checksum of cluster pre-calculated clusters faces to avoid unnecessary generation.
            uint valid = ClusterManager.CalculateChecksum(1, 8, 8);
            // When there is no cluster data, the text "none" is logged in place of the checksum.
            object mapChecksum = mapAsset.mapClusterData != null ? (object)mapAsset.mapClusterData.versionChecksum : "none";
            Debug.LogFormat("Checking mapObject[{0}] checksums: Map: {1} vs Valid: {2}", mapAsset.name, mapChecksum, valid);
            if (mapAsset.mapClusterData != null)
            {
                // A warning is logged if the stored checksum differs from the computed one or if
                // IsValid fails.
                if (mapAsset.mapClusterData.versionChecksum != valid || !mapAsset.mapClusterData.IsValid())
                {
                    Debug.LogWarning("This mapObj old cluster data, please reimport!.");
                }
            }
            else
            {
                Debug.LogWarning("This mapObj contains cluster checksum but no data.");
            }
        }

        // This returns ServiceLocator.map, which is the map created at the start of this method.
        return map;
    }

    //used by tests
    public static Map CreateTestMap(string _mapResourceName, string _blockPaletteResourceName, int _unknownBlockId = 1)
    {
        MapObject mapAsset = Resources.Load<MapObject>(_mapResourceName);
        BlockPalette blockPalette = Resources.Load<BlockPalette>(_blockPaletteResourceName);
        return ImportFromObject(mapAsset, blockPalette.blockSet, _unknownBlockId, false);
    }
    //used by tests
    public static Map CreateBlankMap(string _blockPaletteResourceName, int unknownBlockId)
    {
        // The empty resource name stands for a map with no content, and test maps skip light
        // computation.
        return CreateTestMap(string.Empty,_blockPaletteResourceName, unknownBlockId);
    }
    //used by tests
    public static Map CreateMapFromHeightString(string _blockPaletteResourceName, int unknownBlockId, 
        string[] _heights, int _sizeX, int _sizeZ, bool fillColumns, int _solidBlockId = 1)
    {
        Map map = CreateTestMap(string.Empty, _blockPaletteResourceName, unknownBlockId);
        // Each height string is loaded in turn onto the same model.
        for (int i = 0; i < _heights.Length; i++)
        {
            map.model.LoadFromHeightString(_heights[i], _sizeX, _sizeZ, fillColumns, _solidBlockId);
        }
        return map;
    }
}
