/*
 * Runs the same start and goal pairs through the shared PathFinderMultiTester with each technique
 * in turn, first low level, then cluster level, then hierarchical, waiting for each callback
 * before the next search starts. Results are filed by query index. At the end, result 2 of each
 * technique is compared for equivalence with result 0, so the check only holds when the third
 * anchor pair reproduces the first query's route.
 */
using FluentAssertions;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityTest;

public class RecalculatingPathsAtAnyLevelShouldYieldTheSameResults : MonoBehaviour
{
	private PathFinderMultiTester prepper;
	private bool isDoingTest = false;
	public PathAnchors[] pathAnchors;
	/// <summary>
	/// Index of the query in flight; the callbacks use it to file their result.
	/// </summary>
	private int count;
	/// <summary>
	/// Its length of 3 bounds all three loops in DoTests, so pathAnchors needs at least three
	/// entries.
	/// </summary>
	public VoxelPath[] lowLevelFinalPaths = new VoxelPath[3];
	public VoxelPath[] highLevelFinalPaths = new VoxelPath[3];
	/// <summary>
	/// Appended in completion order, which matches loop order because each search finishes before
	/// the next one starts.
	/// </summary>
	public List<VoxelPath[]> hierarchicalLevelFinalPaths = new List<VoxelPath[]>();

	[System.Serializable]
	public class PathAnchors
	{
		public byte startX;
		public byte startZ;

		public byte endX;
		public byte endZ;
	}


	void OnEnable()
	{		
		prepper = FindObjectOfType<PathFinderMultiTester>();        
		StartCoroutine( "DoTests" );
	}

	void OnDisable()
	{
		StopAllCoroutines();
	}

	IEnumerator DoTests()
	{		
		// Each search is armed, then the coroutine waits until the callback clears isDoingTest.
		for ( int i = 0; i < lowLevelFinalPaths.Length; ++i )
		{
			count = i;

			isDoingTest = true;
			Debug.LogFormat( "<color=#0000FF><b>Starting Low Level search {0}</b></color>", count );
			prepper.SetRequest( pathAnchors[count].startX, pathAnchors[count].startZ, pathAnchors[count].endX, pathAnchors[count].endZ );
			prepper.FindPathAndCallMeBack( OnLowLevelSearchFinished, PathfindingTechnique.LowLevel );
			yield return StartCoroutine( "WaitForTest" );
		}

		for ( int i = 0; i < lowLevelFinalPaths.Length; ++i )
		{
			count = i;

			isDoingTest = true;
			Debug.LogFormat( "<color=#0000FF><b>Starting High Level search {0}</b></color>", count );
			prepper.SetRequest( pathAnchors[count].startX, pathAnchors[count].startZ, pathAnchors[count].endX, pathAnchors[count].endZ );
			prepper.FindPathAndCallMeBack( OnHighLevelSearchFinished, PathfindingTechnique.HighLevel );
			yield return StartCoroutine( "WaitForTest" );
		}

		for ( int i = 0; i < lowLevelFinalPaths.Length; ++i )
		{
			count = i;

			isDoingTest = true;
			Debug.LogFormat( "<color=#0000FF><b>Starting Hierarchical Level search {0}</b></color>", count );
			prepper.SetRequest( pathAnchors[count].startX, pathAnchors[count].startZ, pathAnchors[count].endX, pathAnchors[count].endZ );
			prepper.FindPathAndCallMeBack( OnHierarchicalSearchFinished, PathfindingTechnique.HighAndLow );
			yield return StartCoroutine( "WaitForTest" );
		}

		VerifySuccess();
	}

	private void VerifySuccess()
	{
		// Compared by FluentAssertions' structural equivalence, not by reference.
		lowLevelFinalPaths[2].ShouldBeEquivalentTo( lowLevelFinalPaths[0], "the pathing details should be the same both times we calculate the low level path" );
		highLevelFinalPaths[2].ShouldBeEquivalentTo( highLevelFinalPaths[0], "the pathing details should be the same both times we calculate the high level path" );
		// Array lengths are compared first, then the entries one by one.
		hierarchicalLevelFinalPaths[2].Length.ShouldBeEquivalentTo( hierarchicalLevelFinalPaths[0].Length, "the pathing details should be the same both times we calculate the hierarchical level path" );

		for ( int i = 0; i < hierarchicalLevelFinalPaths[2].Length; ++i )
		{
			hierarchicalLevelFinalPaths[2][i].ShouldBeEquivalentTo( hierarchicalLevelFinalPaths[0][i], "the pathing details should be the same both times we calculate the hierarchical level path" );
		}
		IntegrationTest.Pass( gameObject );
	}

	IEnumerator WaitForTest()
	{
		while ( isDoingTest )
		{
			// Yielding 0 resumes on the next frame.
			yield return 0;
		}
	}

	protected void OnLowLevelSearchFinished( PathFinderMultiTester.Results pathResults )
	{
		isDoingTest = false;
		var result = pathResults.lowLevelPath;
		Debug.LogFormat( "<color=#0000FF><b>Finished search {0}\n{1}</b></color>", count, result );
		lowLevelFinalPaths[count] = result;
	}


	protected void OnHighLevelSearchFinished( PathFinderMultiTester.Results pathResults )
	{
		isDoingTest = false;
		var result = pathResults.highLevelPath;
		Debug.LogFormat( "<color=#0000FF><b>Finished search {0}\n{1}</b></color>", count, result );
		highLevelFinalPaths[count] = result;
	}

	protected void OnHierarchicalSearchFinished( PathFinderMultiTester.Results pathResults )
	{
		isDoingTest = false;
		// Only slot 0 is logged; the whole array is kept for comparison.
		var result = pathResults.hierarchicalPaths[0];
		Debug.LogFormat( "<color=#0000FF><b>Finished search {0}\n{1}</b></color>", count, result );
		hierarchicalLevelFinalPaths.Add( pathResults.hierarchicalPaths );
	}
}
