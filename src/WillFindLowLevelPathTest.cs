/*
 * Requests one path through the shared PathFinderMultiTester with the low-level, cluster-level and
 * hierarchical techniques in turn, waiting for each callback before the next, and passes after all
 * three complete. Each callback asserts that a path was found. For a found path, the hierarchical
 * check of a single entry means the cluster finder returned a voxel-level route directly.
 */
using FluentAssertions;
using System.Collections;
using UnityEngine;
using UnityTest;

public class WillFindLowLevelPathTest : MonoBehaviour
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
		// The request is set once here and reused by all three searches.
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
		// Each callback clears isDoingTest, which releases WaitForTest.
		prepper.FindPathAndCallMeBack( OnLowLevelSearchFinished, PathfindingTechnique.LowLevel );
		yield return StartCoroutine( "WaitForTest" );

		isDoingTest = true;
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

	protected void OnLowLevelSearchFinished( PathFinderMultiTester.Results pathResults )
	{
		isDoingTest = false;
		var result = pathResults.lowLevelPath;
		result.result.Should().Be( VoxelPath.SearchResult.PathFound );
	}


	protected void OnHighLevelSearchFinished( PathFinderMultiTester.Results pathResults )
	{
		isDoingTest = false;
		var result = pathResults.highLevelPath;
		result.result.Should().Be( VoxelPath.SearchResult.PathFound );
	}

	protected void OnHierarchicalSearchFinished( PathFinderMultiTester.Results pathResults )
	{
		isDoingTest = false;
		pathResults.hierarchicalPaths.Length.Should().Be( 1 );
		pathResults.hierarchicalPaths[0].result.Should().Be(VoxelPath.SearchResult.PathFound );
	}
}
