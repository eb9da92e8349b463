/*
 * Runs one start/end request through low-level, high-level and hierarchical pathfinding in turn,
 * and expects each to report no path. OnEnable registers the request with the scene's
 * PathFinderMultiTester and starts DoTests. DoTests issues each search with a callback, then waits
 * in WaitForTest until that callback clears the shared isDoingTest flag. Each callback checks the
 * result type, an empty open list and a closed-list size within errorTolerance of its expected
 * value. The test passes only after all three searches have been checked.
 */
using FluentAssertions;
using System.Collections;
using UnityEngine;

public class EnclosedAreaShouldFindNoPathAtAnyLevel : MonoBehaviour
{
    private PathFinderMultiTester prepper;

    // Set by instantiation of test scene
    public byte startX;
    public byte startZ;
    public byte endX;
    public byte endZ;

    // Test tuning parameters
    private bool isDoingTest = false;
    public int errorTolerance = 0;
    public int expectedLowLevelClosedListSize = 300;
    public int expectedHighLevelClosedListSize = 25;

    private void OnEnable()
    {
        prepper = FindObjectOfType<PathFinderMultiTester>();
        prepper.SetRequest(startX, startZ, endX, endZ);
        StartCoroutine("DoTests");        
    }

    private void OnDisable()
    {
        StopAllCoroutines();
    }

    private IEnumerator DoTests()
    {
        // The flag is raised before the request. A callback that runs synchronously inside
        // FindPathAndCallMeBack can then clear it, and WaitForTest returns at once instead of
        // waiting forever.
        isDoingTest = true;
        prepper.FindPathAndCallMeBack(new PathFinderMultiTester.OnPathFinished(OnLowLevelSearchFinished), PathfindingTechnique.LowLevel);
        yield return StartCoroutine("WaitForTest");

        isDoingTest = true;
        prepper.FindPathAndCallMeBack(new PathFinderMultiTester.OnPathFinished(OnHighLevelSearchFinished), PathfindingTechnique.HighLevel);
        yield return StartCoroutine("WaitForTest");

        isDoingTest = true;
        prepper.FindPathAndCallMeBack(new PathFinderMultiTester.OnPathFinished(OnHierarchicalSearchFinished), PathfindingTechnique.HighAndLow);
        yield return StartCoroutine("WaitForTest");

        IntegrationTest.Pass(gameObject);        
    }

    private IEnumerator WaitForTest()
    {
        while(isDoingTest)
        {
            yield return 0;         // Skip until next frame
        }
    }

    protected void OnLowLevelSearchFinished(PathFinderMultiTester.Results pathResults)
    {
        // Cleared before the assertions, so a failing assertion, which throws, still lets
        // WaitForTest finish.
        isDoingTest = false;

        VoxelPath path = pathResults.lowLevelPath;
        path.result.Should().Be(VoxelPath.SearchResult.NoPathFound);
        // With expected 300 and tolerance 0, only exactly 300 passes; with tolerance 5, anything
        // from 295 to 305 passes.
        path.closedListSize.Should().BeInRange(expectedLowLevelClosedListSize - errorTolerance, expectedLowLevelClosedListSize + errorTolerance);
        path.openListSize.Should().Be(0);
    }

    protected void OnHighLevelSearchFinished(PathFinderMultiTester.Results pathResults)
    {
        isDoingTest = false;

        VoxelPath path = pathResults.highLevelPath;
        path.result.Should().Be(VoxelPath.SearchResult.NoPathFound);
        path.closedListSize.Should().BeInRange(expectedHighLevelClosedListSize - errorTolerance, expectedHighLevelClosedListSize + errorTolerance);
        path.openListSize.Should().Be(0);
    }

    protected void OnHierarchicalSearchFinished(PathFinderMultiTester.Results pathResults)
    {
        isDoingTest = false;
        // The hierarchical search must return exactly one path, and that path is checked against
        // the high-level bounds.
        pathResults.hierarchicalPaths.Length.Should().Be(1);
        
        VoxelPath path = pathResults.hierarchicalPaths[0];
        path.result.Should().Be(VoxelPath.SearchResult.NoPathFound);
        path.closedListSize.Should().BeInRange(expectedHighLevelClosedListSize - errorTolerance, expectedHighLevelClosedListSize + errorTolerance);
        path.openListSize.Should().Be(0);
    }
}
