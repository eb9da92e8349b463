/*
 * Runs one start and goal pair through the shared PathFinderMultiTester with each technique in
 * turn and passes after all three callbacks. The low-level path must be found, fit within
 * maxPathLength and contain every waypoint in pathMustPassThrough. The cluster path must meet the
 * same length limit and visit each waypoint's cluster. Every hierarchical segment must be non-null
 * and found.
 */
using FluentAssertions;
using System.Collections;
using UnityEngine;
using UnityTest;

public class WillFindMultiLevelPath : MonoBehaviour
{
	private PathFinderMultiTester prepper;
	public byte startX;
	public byte startZ;

	public byte endX;
	public byte endZ;

	/// <summary>
	/// Used twice: as exact voxels for the low-level check and, converted to clusters, for the
	/// cluster-level check.
	/// </summary>
	public Vector3[] pathMustPassThrough;
	private bool isDoingTest = false;
	public int maxPathLength = 100;

	void OnEnable()
	{
		prepper = FindObjectOfType<PathFinderMultiTester>();
		prepper.SetRequest(startX, startZ, endX, endZ);
		StartCoroutine("DoTests");
	}

	void OnDisable()
	{
		StopAllCoroutines();
	}

	IEnumerator DoTests()
	{
		isDoingTest = true;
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
		result.path.Length.Should().BeLessOrEqualTo( maxPathLength );

		foreach ( Vector3 wayPointV3 in pathMustPassThrough )
		{
			PackedCoordinate wayPoint = new PackedCoordinate( wayPointV3 );
			// Searches by equality of PackedCoordinate, so a waypoint must match a path node
			// exactly.
			int indexFound = System.Array.IndexOf( result.path, wayPoint );
			indexFound.Should().NotBe( -1, "Path did not pass through expected waypoint", wayPoint );
		}
	}

	protected void OnHighLevelSearchFinished( PathFinderMultiTester.Results pathResults )
	{
		isDoingTest = false;
		var result = pathResults.highLevelPath;

		// Built from the request columns with zero for the second and fourth arguments, and used
		// only to log the start and end clusters.
		PackedCoordinate start = new PackedCoordinate( prepper.request.startX, 0, prepper.request.startZ, 0 );
		PackedCoordinate end = new PackedCoordinate( prepper.request.endX, 0, prepper.request.endZ, 0 );
		PackedCoordinate[] testCoords = new PackedCoordinate[2] { start, end };

		Vector2i[] clusterCoords = prepper.ClusterCoordinatesForVoxelCoordinates( testCoords );
		Debug.LogFormat( "<b> Start cluster(x, z): {0}</b>", clusterCoords[0] );
		Debug.LogFormat( "<b> End   cluster(x, z): {0}</b>", clusterCoords[1] );

		Debug.LogFormat( "PathResult: {0}", result.result.ToString() );
		result.result.Should().Be( VoxelPath.SearchResult.PathFound );
		result.path.Length.Should().BeLessOrEqualTo( maxPathLength );

		Vector2i[] expectedClusters = prepper.ClusterCoordinatesForV3ClusterCoordinates( pathMustPassThrough );
		// Maps every node of the cluster path to its cluster, so each expected cluster only has to
		// appear somewhere in that list.
		Vector2i[] actualClusters = prepper.ClusterCoordinatesForVoxelCoordinates( result.path );
		UnityEngine.Debug.LogFormat( "ClustersToPassThrough: {0}\nActualClustersPassedThrough: {1}", 
			ExtensionMethods.ArrayToString(expectedClusters),
			ExtensionMethods.ArrayToString( actualClusters ) );

		foreach ( Vector2i clusterLocation in expectedClusters )
		{
			int indexFound = System.Array.IndexOf( actualClusters, clusterLocation );
			if ( indexFound >= 0 )
			{
				UnityEngine.Debug.LogFormat( "IndexFound: {0}. ClusterLocation: {1} vs ActualCluster: {2}",
					indexFound, clusterLocation, actualClusters[indexFound] );
			}
			indexFound.Should().NotBe( -1, "Path did not pass through expected cluster", clusterLocation );
		}
	}

	protected void OnHierarchicalSearchFinished( PathFinderMultiTester.Results pathResults )
	{
		isDoingTest = false;
		// At least one entry is required; with several entries, slot 0 is the cluster route and
		// the later slots are voxel hops.
		pathResults.hierarchicalPaths.Length.Should().BeGreaterThan( 0 );
		for( int i = 0; i < pathResults.hierarchicalPaths.Length; ++i)
		{
			pathResults.hierarchicalPaths[i].Should().NotBeNull();
			pathResults.hierarchicalPaths[i].result.Should().Be( VoxelPath.SearchResult.PathFound );
		}
	}
}
