/*
 * Loads a voxel map once on Awake and runs path searches on it by one of three techniques: a
 * low-level voxel search, a cluster-level search, or a hierarchical search that finds a cluster
 * route and then fills each hop with a voxel search. Callers set start and goal columns with
 * SetRequest, then arm a search with FindPathAndCallMeBack. The next Update starts that search,
 * and each Update advances it by a node budget. When a search settles, its path is written into
 * the shared Results object and the armed callback fires once. Cluster lookups for voxel
 * coordinates are exposed for tests to check routes.
 */
using FluentAssertions;
using GameSparks.Core;
using UnityEngine;
using UnityTest;

public class PathFinderMultiTester : MonoBehaviour
{
	/// <summary>
	/// Selects which finder RequestSearch and DoSearch use; FindPathAndCallMeBack overwrites it on
	/// every call.
	/// </summary>
	public PathfindingTechnique currentTechnique = PathfindingTechnique.LowLevel;
	public bool tryPathfinding;
	public Request request;
	/// <summary>
	/// Last start and end columns seen, so UpdateCoordinates looks up a column's height only when
	/// that column changes.
	/// </summary>
	private Vector2 prevStart2d;
	private Vector2 prevEnd2d;
	public MapDetails mapDetails;
	public Results results;
	public delegate void OnPathFinished( Results pathResutls );
	/// <summary>
	/// The single pending callback; a new FindPathAndCallMeBack replaces one that has not fired
	/// yet.
	/// </summary>
	private OnPathFinished onPathFinished;

	private Map map;
	public LedgeFinder ledgeFinder;
	public ClusterManager clusterManager;
	private VoxelPathFinder lowPathFinder;
	private ClusterPathFinder highPathFinder;
	/// <summary>
	/// Separate finder instances used only by the HighAndLow technique, so hierarchical searches
	/// keep their own state apart from lowPathFinder and highPathFinder.
	/// </summary>
	private VoxelPathFinder hLowPathFinder;
	private ClusterPathFinder hHighPathFinder;
	/// <summary>
	/// Set by FindPathAndCallMeBack and consumed by the next Update, which starts the search.
	/// </summary>
	private bool startFinding = false;
	private int hierarchicalStep = 0;
	private float currentWaitBetweenSteps = 0f;

	public DrawingSettings drawingSettings;
	/// <summary>
	/// 65530, passed to the constructor of each of the four finders.
	/// </summary>
	private ushort pathfindersCapacity = ushort.MaxValue - 5;

	/// <summary>
	/// Stores only the columns; the 3D start and end are resolved later by UpdateCoordinates when a
	/// search is requested.
	/// </summary>
	public void SetRequest( byte _startx, byte _startz, byte _endx, byte _endz )
	{
		request.startX = _startx;
		request.endX = _endx;
		request.startZ = _startz;
		request.endZ = _endz;
	}

	/// <summary>
	/// Does not search immediately: the request starts on the next Update, and the callback fires
	/// once DoSearch sees a finished result.
	/// </summary>
	public void FindPathAndCallMeBack( OnPathFinished callback, PathfindingTechnique technique )
	{
		currentTechnique = technique;
		onPathFinished = callback;
		startFinding = true;
	}

	void Awake()
	{
		LoadMap();
	}

	void Update()
	{
		// The request is started before DoSearch in the same frame, so a new search takes its
		// first step in the frame it begins.
		if (startFinding)
		{
			RequestSearch();
			startFinding = false;
		}

		// Runs every frame, even with no new request, using the per-frame budget (default 1); the
		// hierarchical branch ignores this budget.
		DoSearch( request.nodesToSearchPerUpdate );
	}

	/// <summary>
	/// Resolves the request's heights, packs start and end, and hands them to the finder for the
	/// current technique.
	/// </summary>
	public void RequestSearch()
	{
		UpdateCoordinates();
		PackedCoordinate start = new PackedCoordinate( request.start );
		PackedCoordinate end = new PackedCoordinate( request.end );

		if (currentTechnique != PathfindingTechnique.HighAndLow )
		{
			PathFinder pathFinder = GetPathFinder();
			pathFinder.NewPathRequest( start, end );
		}
		else
		{
			// Clearing the array is what lets DoSearch's hierarchical branch run; while a result
			// is stored, that branch is skipped.
			results.hierarchicalPaths = null;
			hHighPathFinder.NewPathRequest( start, end );
		}
	}

	/// <summary>
	/// Always returns the shared Results object, whether or not a search finished during this call.
	/// </summary>
	public Results DoSearch( int nodesToSearch = int.MaxValue )
	{
		if (currentTechnique != PathfindingTechnique.HighAndLow)
		{
			PathFinder pathFinder = GetPathFinder();
			VoxelPath path = pathFinder.SearchForPath( nodesToSearch );
			// Any state other than Searching counts as finished, so NoPathFound is also stored and
			// reported to the callback.
			if(path.result != VoxelPath.SearchResult.Searching)
			{
				StorePath( path );
				if (onPathFinished != null)
				{
					// The callback is copied and cleared before it is invoked, so a callback that
					// arms a new search through FindPathAndCallMeBack keeps its new callback.
					OnPathFinished callback = onPathFinished;
					onPathFinished = null;
					callback( results );
				}
			}
		}
		else if( results.hierarchicalPaths == null || results.hierarchicalPaths.Length == 0 )
		{
			// Given unlimited nodes, the cluster search finishes within this call, so the
			// hierarchical result and its callback come in a single Update.
			VoxelPath path = hHighPathFinder.SearchForPath( int.MaxValue );
			if ( path.result == VoxelPath.SearchResult.PathFound )
			{
				// The cluster finder already returned a voxel-level route, so it is stored alone
				// as a one-entry result.
				if ( path.isLowLevelPath )
				{
					//Small route doesn't need more processing, pathFinder's done its job!
					results.hierarchicalPaths = new VoxelPath[1];
					results.hierarchicalPaths[ 0 ] = path;
				}
				else
				{
					//Armed with a high level path we now can search the low level clusters. We request a path for each node individually
					results.hierarchicalPaths = new VoxelPath[ path.path.Length ];

					//The high and low level coordinates are the same for the cluster heads (the upper left corner of each cluster)
					results.hierarchicalPaths[ 0 ] = path;
					// Worked example: a cluster route of 4 nodes gives 4 slots, with slot 0
					// holding the cluster path and slots 1 to 3 holding voxel searches for the
					// hops 0→1, 1→2 and 2→3, each run to completion.
					for ( int i = 1; i < path.path.Length; ++i )
					{
						hLowPathFinder.NewPathRequest( path.path[ i - 1 ], path.path[ i ] );
						results.hierarchicalPaths[ i ] = hLowPathFinder.SearchForPath( int.MaxValue );
					}
				}
			}
			else
			{
				// Any result other than PathFound is stored as a one-entry array holding the
				// cluster result, for example NoPathFound.
				results.hierarchicalPaths = new VoxelPath[ 1 ];
				results.hierarchicalPaths[ 0 ] = path;
			}
			if ( onPathFinished != null )
			{
				OnPathFinished callback = onPathFinished;
				onPathFinished = null;
				callback( results );
			}
		}

		return results;
	}

	/// <summary>
	/// Order matters here: ClusterManager needs the ledge finder, and every path finder needs the
	/// ledge finder, with the cluster finders also needing the cluster manager. Each stage is timed
	/// with realtimeSinceStartup and logged once at the end.
	/// </summary>
	private void LoadMap()
	{
		double startTime = Time.realtimeSinceStartup;
		MapLoader.SetLoadAlgorithm( LoadingMapAlgorithm.OneStep );
		map = MapLoader.ImportFromObject(
			mapDetails.mapToLoad,
			mapDetails.palette.blockSet,
			mapDetails.unknownBlockId,
			true );
		double mapLoadTime = Time.realtimeSinceStartup;
		double loadingMapIn = mapLoadTime - startTime;

		ledgeFinder = new LedgeFinder( map.model );
		double ledgeTime = Time.realtimeSinceStartup;
		double findingLedgesIn = ledgeTime - mapLoadTime;

		clusterManager = new ClusterManager( ledgeFinder, mapDetails.mapToLoad.mapClusterData );
		double clusterTime = Time.realtimeSinceStartup;
		double fillingClustersIn = clusterTime - ledgeTime;
		
		lowPathFinder  = new VoxelPathFinder(   ledgeFinder, pathfindersCapacity );
		highPathFinder = new ClusterPathFinder( ledgeFinder, clusterManager, pathfindersCapacity );
		hLowPathFinder  = new VoxelPathFinder(   ledgeFinder, pathfindersCapacity );
		hHighPathFinder = new ClusterPathFinder( ledgeFinder, clusterManager, pathfindersCapacity );
		// Publishes the cluster manager through a static property of the visualizer.
		ClusterBordersVisualizer.WorkingCluster = clusterManager;

		double otherTime = Time.realtimeSinceStartup;
		double miscTime = otherTime - clusterTime;
		double totalTime = otherTime - startTime;
		Debug.LogFormat( "Init time: {0:N4}s; {1:N4}s loading map; {2:N4}s finding ledges; {3:N4}s filling clusters; {4:N4}s misc", totalTime, loadingMapIn, findingLedgesIn, fillingClustersIn, miscTime );
	}

	private void UpdateCoordinates()
	{
		Vector2 newStart = new Vector2( request.startX, request.startZ );
		if( prevStart2d != newStart )
		{
			prevStart2d = newStart;
			request.start = FindLocation( request.startX, request.startZ );
		}

		// newStart is reused here to hold the end column.
		newStart = new Vector2( request.endX, request.endZ );
		if ( prevEnd2d != newStart)
		{
			prevEnd2d = newStart;
			request.end = FindLocation( request.endX, request.endZ );
		}
	}

	/// <summary>
	/// Takes the largest Y that ledgeFinder reports for the column, or -10 if the ledge finder has
	/// not been built yet.
	/// </summary>
	private Vector3 FindLocation( int x, int z )
	{
		int y = -10;
		if ( ledgeFinder != null )
		{
			y = ledgeFinder.GetLargestYForColumn( x, z );
		}

		return new Vector3( x, y, z );
	}

	/// <summary>
	/// Any technique other than LowLevel returns highPathFinder, but callers use this only outside
	/// the HighAndLow case.
	/// </summary>
	private PathFinder GetPathFinder()
	{
		PathFinder pathFinder;
		if ( currentTechnique == PathfindingTechnique.LowLevel )
			pathFinder = lowPathFinder;
		else
			pathFinder = highPathFinder;

		return pathFinder;
	}

	/// <summary>
	/// Only LowLevel and HighLevel are accepted; HighAndLow throws, and DoSearch calls this only
	/// outside its hierarchical branch.
	/// </summary>
	private void StorePath( VoxelPath path )
	{
		switch ( currentTechnique )
		{
			case PathfindingTechnique.LowLevel:
				results.lowLevelPath = path;
				break;
			case PathfindingTechnique.HighLevel:
				results.highLevelPath = path;
				break;
			default:
				throw new System.InvalidOperationException();
		}
	}

	#region HighLevelPathFinderQueries
	/// <summary>
	/// Packs each Vector3 and asks the cluster manager for its cluster; the y field of each result
	/// holds the cluster's Z index.
	/// </summary>
	public Vector2i[] ClusterCoordinatesForV3ClusterCoordinates( Vector3[] voxelCoordinates )
	{
		Vector2i[] coords = new Vector2i[voxelCoordinates.Length];
		for ( int i = 0; i < voxelCoordinates.Length; i++ )
		{
			PackedCoordinate packed = new PackedCoordinate( voxelCoordinates[i] );
			coords[i].x = clusterManager.GetClusterXForLocation( packed );
			coords[i].y = clusterManager.GetClusterZForLocation( packed );
		}

		return coords;
	}

	/// <summary>
	/// Same as the method above, but for coordinates that are already packed.
	/// </summary>
	public Vector2i[] ClusterCoordinatesForVoxelCoordinates( PackedCoordinate[] voxelCoordinates )
	{
		Vector2i[] coords = new Vector2i[voxelCoordinates.Length];
		for ( int i = 0; i < voxelCoordinates.Length; i++ )
		{
			coords[i].x = clusterManager.GetClusterXForLocation( voxelCoordinates[i] );
			coords[i].y = clusterManager.GetClusterZForLocation( voxelCoordinates[i] );
		}

		return coords;
	}

	#endregion HighLevelPathFinderQueries

	/// <summary>
	/// start and end are filled by UpdateCoordinates from the byte columns; nodesToSearchPerUpdate
	/// sets how far each Update advances a single-level search.
	/// </summary>
	[System.Serializable]
	public class Request
	{
		public byte startX;
		public byte startZ;
		public Vector3 start;

		public byte endX;
		public byte endZ;
		public Vector3 end;

		public int nodesToSearchPerUpdate = 1;
	}

	[System.Serializable]
	public class MapDetails
	{
		public MapObject mapToLoad;
		public BlockPalette palette;
		public int unknownBlockId = 1;
	}

	/// <summary>
	/// Shared and reused between searches: each technique writes only its own field, so results
	/// from other techniques remain until they are overwritten.
	/// </summary>
	[System.Serializable]
	public class Results
	{
		public VoxelPath lowLevelPath;
		public VoxelPath highLevelPath;
		public VoxelPath[] hierarchicalPaths;
	}

	/// <summary>
	/// Opacity sliders are copied into the alpha of their colour groups, and the private prev
	/// fields remember the last applied values so only changed groups are rewritten.
	/// </summary>
	[System.Serializable]
	public class DrawingSettings
	{
		[Header( "Hierarchical Level Pathfinder Colors" )]
		public bool drawOneStepOnly;
		private bool prevOneStepOnly;

		private bool needUpdate;

		[Header( "Draw Settings" )]
		[Range( 1f, 5f )]
		public float pathThickness = 1f;

		[Header( "Low Level Pathfinder Colors" )]
		[Range( 0f, 1f )]
		public float lowOpacity = 1f;
		private float prevLowOpacity = 1f;
		public Color lowLevelPathColor = Color.red;
		public Color lowOpenListColor = Color.cyan;
		public Color lowClosedListColor = Color.yellow;

		[Header( "High Level Pathfinder Colors" )]
		[Range( 0f, 1f )]
		public float highOpacity = 1f;
		private float prevHighOpacity = 1f;
		public Color highLevelPathColor = Color.green;
		public Color highOpenListColor = Color.blue;
		public Color highClosedListColor = Color.magenta;

		public int lowLevelPathToDraw = 1;
		private int prevLowLevelPathToDraw = 1;

		public bool NeedUpdate { get { return needUpdate; } set { needUpdate = value; } }

		public float waitBetweenDrawSteps = 1f;

		[Range( 0f, 1f )]
		public float hierOpacity = 1f;
		private float prevHierOpacity = 1f;
		public Color hLowLevelPathColor = Color.red;
		public Color hLowOpenListColor = Color.cyan;
		public Color hLowClosedListColor = Color.yellow;
		public Color hHighLevelPathColor = Color.green;
		public Color hHighOpenListColor = Color.blue;
		public Color hHighClosedListColor = Color.magenta;
		public Color partialPathStartColor = Color.white;
		public Color partialPathGoalColor = Color.black;
		[Range(1,20)]
		public float partialPathEndHeight = 4f;

		[Header( "Start/Goal Nodes" )]
		[Range( 0f, 1f )]
		public float pathEndOpacity = 1f;
		private float prevPathEndOpacity = 1f;
		public Color fullPathStartColor = Color.white;
		public Color fullPathGoalColor = Color.black;
		[Range( 1, 20 )]
		public float fullPathEndHeight = 10f;

		/// <summary>
		/// Example: moving lowOpacity to 0.5 sets the alpha of the three low-level colours to 0.5
		/// and leaves their RGB unchanged.
		/// </summary>
		public void OnValidate()
		{
			if(prevLowOpacity != lowOpacity )
			{
				prevLowOpacity = lowOpacity;
				lowLevelPathColor.a = lowOpacity;
				lowOpenListColor.a = lowOpacity;
				lowClosedListColor.a = lowOpacity;
			}

			if ( prevHighOpacity != highOpacity )
			{
				prevHighOpacity = highOpacity;
				highLevelPathColor.a = highOpacity;
				highOpenListColor.a = highOpacity;
				highClosedListColor.a = highOpacity;
			}

			if ( prevHierOpacity != hierOpacity )
			{
				prevHierOpacity = hierOpacity;
				hLowLevelPathColor.a = hierOpacity;
				hLowOpenListColor.a = hierOpacity;
				hLowClosedListColor.a = hierOpacity;
				hHighLevelPathColor.a = hierOpacity;
				hHighOpenListColor.a = hierOpacity;
				hHighClosedListColor.a = hierOpacity;
				partialPathStartColor.a = hierOpacity;
				partialPathGoalColor.a = hierOpacity;
			}

			if ( prevPathEndOpacity != pathEndOpacity  )
			{
				prevPathEndOpacity = pathEndOpacity;
				fullPathStartColor.a = pathEndOpacity;
				fullPathGoalColor.a = pathEndOpacity;
			}
		}

		/// <summary>
		/// Raises NeedUpdate when drawOneStepOnly or lowLevelPathToDraw change; it never clears the
		/// flag, so whatever reads it has to reset it through the property.
		/// </summary>
		public void OnValidateRunTime()
		{
			if( prevOneStepOnly != drawOneStepOnly )
			{
				prevOneStepOnly = drawOneStepOnly;
				NeedUpdate = true;
			}

			if( prevLowLevelPathToDraw != lowLevelPathToDraw )
			{
				prevLowLevelPathToDraw = lowLevelPathToDraw;
				NeedUpdate = true;
			}
		}
	}
}
