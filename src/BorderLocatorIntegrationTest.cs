using FluentAssertions;
using UnityEngine;


/// <summary>
/// Loads the map, counts borders per side for one cluster, and asserts each count against the
/// expected value set in the inspector.
/// </summary>
public class BorderLocatorIntegrationTest : MonoBehaviour
{
    /// <summary>
    /// This class will check how many borders should exist on each side of the cluster, and compare it
    /// against the actual number of borders.
    /// </summary>
    /*
     *
     * Instructions for writing this test:
     *
     *  - Make sure this GameObject has the following scripts:
     *      - IntegrationTestComponent
     *      - BorderLocatorIntegrationTest.cs
     *
     *  - Make sure you load a block array
     *
     *  - For each cluster you test, you will need to set the values properly.
     *      - For example, clusterXToTest -> the cluster x that we want to test.
     *      - expectedNorthBorders -> the amount of borders we expect for our 'North' side.
     *
     */

    [Header("Map Setup")]
    public MapObject    mapToLoad;   // The map you want to load, pick from the drop-down list.
    public BlockPalette palette;      // The color palette associated with the map

    public int unknownBlockId = 1;    // A block id to replace all block ids our from map that we don't have in our blockpalette


    [Header("Cluster Setup")]
    public int clusterWidth   = 16; // How wide we want our cluster
    public int clusterHeight  = 16; // How long we want our cluster

    public int clusterXToTest = 1; // The x coordinate of our cluster to test
    public int clusterZToTest = 1; // The z coordinate of our cluster to test

    // Expected Borders
    [Header("Expected Results")]
    public int expectedNorthBorders = 0; // Expected number of north borders, on the cluster chosen.
    public int expectedEastBorders  = 0; // Expected number of east  borders, on the cluster chosen.
    public int expectedSouthBorders = 0; // Expected number of south borders, on the cluster chosen.
    public int expectedWestBorders  = 0; // Expected number of west  borders, on the cluster chosen.

    // Retrieved Borders
    [Header("Actual Results")]
    [ReadOnly] public int actualNorthBorders = 0; // Actual number of north borders, on the cluster chosen.
    [ReadOnly] public int actualEastBorders  = 0; // Actual number of east  borders, on the cluster chosen.
    [ReadOnly] public int actualSouthBorders = 0; // Actual number of south borders, on the cluster chosen.
    [ReadOnly] public int actualWestBorders  = 0; // Actual number of west  borders, on the cluster chosen.

    [Header("Exploration")]
    public int clusterXToShow = -1; // The x coordinate that we want to explore
    public int clusterZToShow = -1; // The z coordinate that we want to explore

    public BorderSide directionToShow;

    [Header("Exploration Results")]
    [ReadOnly] public BorderSet borderSetToShow;

    private Map           map;          // The map we'll be using to load.
    private LedgeFinder   ledgeFinder;  // The map we will get the border lines from
    private ClusterManager clusterManager; // The cluster we'll be looking at

    
    private void OnEnable()
    {
        // Load the map as one step,  so that way we don't need to wait for the map to load, to check to see
        // if we're able to grab the data from it.
        MapLoader.SetLoadAlgorithm(LoadingMapAlgorithm.OneStep);

        // This depends on the one-step algorithm having been set just before, so the model is
        // complete here.
        map              = MapLoader.ImportFromObject(mapToLoad, palette.blockSet, unknownBlockId);
        ledgeFinder      = new LedgeFinder(map.model);
        clusterManager   = new ClusterManager(ledgeFinder, clusterWidth, clusterHeight);

        // The ledge finder is published to the service locator so other code can read it while the
        // test runs; OnDisable clears it again.
        ServiceLocator.ledgeFinder = ledgeFinder;
        
        // Hands the cluster manager to the visualizer so the borders can be seen in the scene.
        ClusterBordersVisualizer.WorkingCluster = clusterManager;

        // Grab the border values from the cluster
        actualNorthBorders = clusterManager.GetNumberOfBorders(clusterXToTest, clusterZToTest, BorderSide.North);
        actualEastBorders  = clusterManager.GetNumberOfBorders(clusterXToTest, clusterZToTest, BorderSide.East);
        actualSouthBorders = clusterManager.GetNumberOfBorders(clusterXToTest, clusterZToTest, BorderSide.South);
        actualWestBorders  = clusterManager.GetNumberOfBorders(clusterXToTest, clusterZToTest, BorderSide.West);


        // Do the checks for correctness
        actualNorthBorders.Should().Be(expectedNorthBorders);
        actualEastBorders .Should().Be(expectedEastBorders);
        actualSouthBorders.Should().Be(expectedSouthBorders);
        actualWestBorders .Should().Be(expectedWestBorders);

        IntegrationTest.Pass();
    }

    /// <summary>
    /// Clears the references and the service locator entry so a later test does not pick up this
    /// map's ledge finder.
    /// </summary>
    void OnDisable()
    {
        clusterManager = null;
        ledgeFinder    = null;
        map            = null;

        ServiceLocator.ledgeFinder = null;
    }

    void OnValidate()
    {
        // Works only while the test is enabled, because the cluster manager exists only between
        // OnEnable and OnDisable.
        if (clusterManager != null)
        {
            if (clusterXToShow == -1)
            {
                clusterXToShow = clusterXToTest;
            }

            if (clusterZToShow == -1)
            {
                clusterZToShow = clusterZToTest;
            }

            borderSetToShow = clusterManager.GetBorderSet(clusterXToShow, clusterZToShow, directionToShow);
        }
    }
}
