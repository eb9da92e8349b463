/*
 * Times the same start/end request at low, high and hierarchical level, running each search
 * synchronously through PathFinderMultiTester.DoSearch. Each search must fail to find a path,
 * leave an empty open list and close at least a minimum number of nodes. Each timing and the
 * path's own text are logged and added to a report, which replaces the status in resultOutput once
 * all three searches pass. Start runs as a coroutine so the status text can be set before the
 * blocking searches begin.
 */
using DarkTonic.MasterAudio;
using FluentAssertions;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class MultiLevelTimeStressTest : MonoBehaviour
{
    // Components
    public UnityEngine.UI.Text resultOutput;

    private PathFinderMultiTester prepper;

    // Set by instantiation of test scene
    public byte startX;
    public byte startZ;
    public byte endX;
    public byte endZ;

    // Test tuning parameters
    public int minNodesOnLowLevelClosedList = 50000;
    public int minNodesOnHighLevelClosedList = 50000;

    /// <summary>
    /// Places a result in the Text component resultOutput. Reports time to do the same task
    /// at all three pathfinding levels.
    /// </summary>
    IEnumerator Start()
    {
        prepper = FindObjectOfType<PathFinderMultiTester>();
        prepper.SetRequest(startX, startZ, endX, endZ);

        if (resultOutput != null) resultOutput.text = "Running stress test";
        // Yields so that a frame showing the status text can be drawn before the searches block.
        yield return new WaitForSeconds(0.2f);

        StringBuilder sb = new StringBuilder();
        sb.Append("Stress Tests Results:");

        // Low level test
        float startTime = Time.realtimeSinceStartup;
        prepper.currentTechnique = PathfindingTechnique.LowLevel;
        // Each run sets the technique, then calls RequestSearch, then calls DoSearch, which
        // returns the results directly.
        prepper.RequestSearch();
        PathFinderMultiTester.Results results = prepper.DoSearch();
        VoxelPath path = results.lowLevelPath;
        float endTime = Time.realtimeSinceStartup;

        string result = string.Format("<color=#0000FF>Low Level Stress test search took {0} seconds. {1}</color>",
            endTime - startTime,
            path);
        sb.Append("\n" + result);
        Debug.Log(result);
        path.result.Should().Be(VoxelPath.SearchResult.NoPathFound);
        path.openListSize.Should().Be(0);
        path.closedListSize.Should().BeGreaterOrEqualTo(minNodesOnLowLevelClosedList);

        // High level test
        startTime = Time.realtimeSinceStartup;
        prepper.currentTechnique = PathfindingTechnique.HighLevel;
        prepper.RequestSearch();
        results = prepper.DoSearch();
        path = results.highLevelPath;
        endTime = Time.realtimeSinceStartup;

        result = string.Format("<color=#FF0000>High Level Stress test search took {0} seconds. {1}</color>",
            endTime - startTime,
            path);
        sb.Append("\n" + result);
        Debug.Log(result);
        path.result.Should().Be(VoxelPath.SearchResult.NoPathFound);
        path.openListSize.Should().Be(0);
        path.closedListSize.Should().BeGreaterOrEqualTo(minNodesOnHighLevelClosedList);
        
        // Hierarchical level test
        startTime = Time.realtimeSinceStartup;
        prepper.currentTechnique = PathfindingTechnique.HighAndLow;
        prepper.RequestSearch();
        results = prepper.DoSearch();
        path = results.hierarchicalPaths[0];
        endTime = Time.realtimeSinceStartup;

        result = string.Format("<color=#00FF00>Hierarchical Level Stress test search took {0} seconds. {1}</color>",
            endTime - startTime,
            path);
        sb.Append("\n" + result);
        Debug.Log(result);
        path.result.Should().Be(VoxelPath.SearchResult.NoPathFound);
        path.openListSize.Should().Be(0);
        // The hierarchical run reads only the first of its paths and is held to the high-level
        // minimum.
        path.closedListSize.Should().BeGreaterOrEqualTo(minNodesOnHighLevelClosedList);

        // Neatly print results
        if (resultOutput != null) resultOutput.text = sb.ToString();

        IntegrationTest.Pass(gameObject);
    }    
}
