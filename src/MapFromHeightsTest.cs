/*
 * Builds a map from height strings with the one-step loader, asserts that it has a model, installs
 * a LedgeFinder over it and passes the test. The grid, model and chunk figures it logs are fixed
 * literals, not values read from the map.
 */
using DarkTonic.MasterAudio;
using FluentAssertions;
using UnityEngine;

public class MapFromHeightsTest : MonoBehaviour
{
    public int mapWidth = 6;
    public int mapHeight = 3;
    public bool fillColumns = true;

    [Multiline(10)]
    public string[] heights = new string[] { "000 002\n001 100\n500 000" };

    private void OnEnable()
    {
        MapLoader.SetLoadAlgorithm(LoadingMapAlgorithm.OneStep);
        Map currentMap = MapLoader.CreateMapFromHeightString("Test Block Palette", 1, heights, mapWidth, mapHeight, fillColumns);

        currentMap.model.Should().NotBeNull();
        // Stored on the ServiceLocator, replacing any LedgeFinder set there before.
        ServiceLocator.ledgeFinder = new LedgeFinder(currentMap.model);
        Debug.LogFormat("ChunkGrid Values: BITS({0},{1},{2}) SIZE:({3},{4},{5}) ARRAY_SIZE:{6}",
            5, 2, 5,
            32, 4,
            32, 4096);
        Debug.LogFormat("MapModel Values: BITS({0},{1},{2}) SIZE:({3},{4},{5})",
            8, 7, 8,
            256, 128, 256);
        Debug.LogFormat("Chunk Values: BITS({0},{1},{2}) SIZE:({3},{4},{5}) ARRAY_SIZE:{6}",
            3, 5, 3,
            8, 32, 8,  2048);

        IntegrationTest.Pass();
    }
}
