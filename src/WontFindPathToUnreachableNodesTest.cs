/*
 * Requests a path between columns that are not connected, through the shared
 * PathFinderMultiTester, first at cluster level and then hierarchically, and passes after both
 * callbacks. Both searches must report NoPathFound, and the hierarchical result must be the single
 * entry that DoSearch stores when the cluster search fails.
 */
using FluentAssertions;
using System.Collections;
using UnityEngine;
using UnityTest;

public class WontFindPathToUnreachableNodesTest : MonoBehaviour
{
	private PathFinderMultiTester prepper;
	public byte startX;
	public byte startZ;

	public byte endX;
	public byte endZ;

	private bool isDoingTest = false;

	void OnEnable()
	{
		prepper = FindObjectOfType<PathFinderMultiTester>();
		prepper.SetRequest( startX, startZ, endX, endZ );
		StartCoroutine( "DoTests" );
	}

	void OnDisable()
	{
		StopAllCoroutines();
	}

	IEnumerator DoTests()
	{
		isDoingTest = true;
		// The low-level technique is not run in this test.
		prepper.FindPathAndCallMeBack( OnHighLevelSearchFinished, PathfindingTechnique.HighLevel );
		yield return StartCoroutine( "WaitForTest" );

		isDoingTest = true;
		prepper.FindPathAndCallMeBack( OnHierarchicalSearchFinished, PathfindingTechnique.HighAndLow );
		yield return StartCoroutine( "WaitForTest" );


		IntegrationTest.Pass( gameObject );
	}

	IEnumerator WaitForTest()
	{
		while ( isDoingTest )
		{
			yield return 0;
		}
	}

	protected void OnHighLevelSearchFinished( PathFinderMultiTester.Results pathResults )
	{
		isDoingTest = false;
		var result = pathResults.highLevelPath;
		result.result.Should().Be( VoxelPath.SearchResult.NoPathFound );
	}

	protected void OnHierarchicalSearchFinished( PathFinderMultiTester.Results pathResults )
	{
		isDoingTest = false;
		pathResults.hierarchicalPaths.Length.Should().Be( 1 );
		pathResults.hierarchicalPaths[0].result.Should().Be( VoxelPath.SearchResult.NoPathFound );
	}
}
