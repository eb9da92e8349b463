/*
 * Splits a voxel map into a grid of rectangular clusters and works out where paths can cross the
 * border between each pair of neighbouring clusters, so a search can hop from border to border
 * instead of voxel to voxel. At build time each eastern and northern border is scanned: ledges on
 * both sides of the border line become ledge graphs, these are paired into one-way or two-way
 * crossings, and the crossings are chained into combined borders whose chosen crossings become
 * border nodes. The clusters then collect their nodes from the surrounding border sets. For each
 * search, PrepForPathfinding adds the start and goal to their clusters, filling cost tables with
 * Dijkstra runs confined to one cluster's voxel rectangle, and FindNeighbours reads those tables
 * to hand out edges. Scratch buffers and ledgeGraphsMap are shared between calls, so the border
 * steps must run in order, one border at a time.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Text;

public class ClusterManager
{
	/// <summary>
	/// Capacity given to each of the three scratch ManagedArrays created in
	/// InitializeBorderStructures.
	/// </summary>
	public const int MANAGED_ARRAY_SIZE = 200;
	private int voxelsPerClusterX, voxelsPerClusterZ; // The number of voxels along the x and z dimensions of a cluster.
	private int numberOfClustersInX, numberOfClustersInZ; // the number of clusters along each direction
	/// <summary>
	/// Highest voxel index along each axis; the edge helpers clip the last cluster to it, so a
	/// partial last cluster is narrower than voxelsPerCluster.
	/// </summary>
	private int mapMaxX, mapMaxZ;
	/// <summary>
	/// Indexed [cx, cz], with cx counting eastward and cz counting northward.
	/// </summary>
	private Cluster[,] clusters;
	/// <summary>
	/// Each border set belongs to the lower-index cluster: westEastBorders[cx, cz] is the east side
	/// of cluster cx and the west side of cx+1. This is why the x length is one less than the
	/// cluster count, and likewise z for southNorthBorders.
	/// </summary>
	public BorderSet[,] westEastBorders, southNorthBorders; // arrays of borders for East,North and the implied opposite directions of West and South

	/// <summary>
	/// Keyed by ledge coordinates on either side of the border being scanned. It is filled by
	/// FindLedgeGraphsForBorderSide and read by the two steps after it, so it only describes the
	/// most recent border.
	/// </summary>
	private Dictionary<PackedCoordinate, LedgeGraph> ledgeGraphsMap = new Dictionary<PackedCoordinate, LedgeGraph> ();
	public readonly LedgeFinder ledgeFinder;
	private VoxelDjikstraPathFinder djikstraPathFinder;
	/// <summary>
	/// Ledge coordinates on the near line (inside the cluster) and far line (inside the neighbour)
	/// of the border being scanned; overwritten for every border.
	/// </summary>
	private ManagedArray<PackedCoordinate> originBorderCoords, destinationBorderCoords;
	private ManagedArray<BorderCrossing> borderCrossingsBuffer; // Memory for holding ledge-ledge crossings
	private BorderCrossing[] workingCrossingArea; // A work area for holding BorderCrossings as they are being analyzed
	/// <summary>
	/// Stays InvalidCoordinate until the first PrepForPathfinding; CleanupForPathfinding uses the
	/// pair to find which clusters still hold temporary start and goal nodes.
	/// </summary>
	private PackedCoordinate lastSearchStartNodeLocation = PackedCoordinate.InvalidCoordinate;
	private PackedCoordinate lastSearchGoalNodeLocation = PackedCoordinate.InvalidCoordinate;
	/// <summary>
	/// Set only when start and goal share a cluster and a direct path is found; cleared on every
	/// cleanup.
	/// </summary>
	private VoxelPath lastIntraClusterPathFound = null;
	/// <summary>
	/// The saved data's checksum when it was loaded, or 0 when the data was rebuilt here.
	/// </summary>
	private uint currentDataCheckSum;
	
	/// <summary>
	/// Builds all cluster data from scratch. Order matters: border sets must exist and be filled
	/// before FillClusters, because each cluster reads its nodes back through this manager.
	/// </summary>
	public ClusterManager (LedgeFinder _ledgeFinder, int _voxelsPerClusterX, int _voxelsPerClusterZ)
	{
		voxelsPerClusterX = _voxelsPerClusterX;
		voxelsPerClusterZ = _voxelsPerClusterZ;
		ledgeFinder = _ledgeFinder;

		// Example: if the ledge finder reports 100 along x, mapMaxX is 99. With 8-voxel clusters
		// that gives (99 + 8) / 8 = 13 clusters, the last one covering x 96..99.
		mapMaxX = _ledgeFinder.GetMaxXLedgeAvailable () - 1;
		mapMaxZ = _ledgeFinder.GetMaxZLedgeAvailable () - 1;
		numberOfClustersInX = (mapMaxX + voxelsPerClusterX) / voxelsPerClusterX; // as if using ceil() without having to type cast
		numberOfClustersInZ = (mapMaxZ + voxelsPerClusterZ) / voxelsPerClusterZ; 
		djikstraPathFinder = new VoxelDjikstraPathFinder (NodeBank.NODE_BANK_SIZE, _ledgeFinder);
		InitializeBorderStructures ();
		
		FindClustersBorders ();
		InitializeClusterStructures ();
		FillClusters ();
	}

	/// <summary>
	/// Loads cluster data from saved data when its checksum matches and it reports itself valid;
	/// otherwise it rebuilds the data with 8×8 clusters, as the first constructor does.
	/// </summary>
	public ClusterManager(LedgeFinder _ledgeFinder, MapClusterData data)
	{
        // For version 1 and 8×8 clusters this is 8*15 + 8*21 + 1*3 + 2479 = 2770. Saved data
        // holding any other value is rebuilt.
        uint checksum = CalculateChecksum(1, 8, 8);
		ledgeFinder = _ledgeFinder;
		mapMaxX = _ledgeFinder.GetMaxXLedgeAvailable () - 1;
		mapMaxZ = _ledgeFinder.GetMaxZLedgeAvailable () - 1;
		djikstraPathFinder = new VoxelDjikstraPathFinder (NodeBank.NODE_BANK_SIZE, _ledgeFinder);

		if (data != null && checksum == data.versionChecksum && data.IsValid())
		{
			currentDataCheckSum = data.versionChecksum;

			voxelsPerClusterX = data.clusterSizeX;
			voxelsPerClusterZ = data.clusterSizeZ;
			
			
			numberOfClustersInX = data.clusterGridX; 
			numberOfClustersInZ = data.clusterGridZ; 
			// The grid sizes come from the data rather than from the map extent, so they must
			// match the copied arrays.
			clusters = data.GetClustersCopy ();
			westEastBorders = data.GetWestEastBordersCopy ();
			southNorthBorders = data.GetSouthNorthBordersCopy ();
		} else {
			// regenerate cluster data
            currentDataCheckSum = 0;

			// The rebuild uses the same 8×8 size that the checksum above was computed for.
			voxelsPerClusterX = 8;
            voxelsPerClusterZ = 8;
			
			
			numberOfClustersInX = (mapMaxX + voxelsPerClusterX) / voxelsPerClusterX; // as if using ceil() without having to type cast
			numberOfClustersInZ = (mapMaxZ + voxelsPerClusterZ) / voxelsPerClusterZ; 
			
			InitializeBorderStructures ();			
			FindClustersBorders ();
			InitializeClusterStructures ();
			FillClusters ();
		}
	}

	/// <summary>
	/// Grid-only setup: sizes come straight from the arguments, and mapMax is size times count with
	/// no minus one. Only empty border sets and an unfilled cluster array are made; no ledge finder
	/// is set and nothing is scanned.
	/// </summary>
	public ClusterManager (int _numberOfClustersInX, int _numberOfClustersInZ, int _clusterSizeX, int _clusterSizeZ)
	{
		numberOfClustersInX = _numberOfClustersInX;
		numberOfClustersInZ = _numberOfClustersInZ;
		voxelsPerClusterX = _clusterSizeX;
		voxelsPerClusterZ = _clusterSizeZ;
		mapMaxX = _clusterSizeX * _numberOfClustersInX;
		mapMaxZ = _clusterSizeZ * _numberOfClustersInZ;
		
		InitializeBorderStructures ();
	}

    public uint CurrentDataCheckSum
    {
        get { return currentDataCheckSum; }
    }
	
	private void InitializeBorderStructures ()
	{
		// Holds the crossings chained into one combined border while it is being built, and is
		// reused for each one; it is sized to the longer cluster side.
		workingCrossingArea =  new BorderCrossing[Mathf.Max (voxelsPerClusterX, voxelsPerClusterZ)];
		originBorderCoords = new ManagedArray<PackedCoordinate> (MANAGED_ARRAY_SIZE);
		destinationBorderCoords = new ManagedArray<PackedCoordinate> (MANAGED_ARRAY_SIZE);
		borderCrossingsBuffer = new ManagedArray<BorderCrossing> (MANAGED_ARRAY_SIZE);
		
		// One set between each pair of horizontally or vertically adjacent clusters.
		westEastBorders = new BorderSet[numberOfClustersInX - 1, numberOfClustersInZ];
		southNorthBorders = new BorderSet[numberOfClustersInX, numberOfClustersInZ - 1];
		clusters = new Cluster[numberOfClustersInX, numberOfClustersInZ];
		
		CreateEmptyBorderSets (westEastBorders);
		CreateEmptyBorderSets (southNorthBorders);
	}
	
	/// <summary>
	/// Puts an empty set in every slot, so GetBorderSet never returns a null element for an
	/// in-range index.
	/// </summary>
	private void CreateEmptyBorderSets (BorderSet[,] borderSetArray)
	{
		int sizeX = borderSetArray.GetLength (0);
		int sizeZ = borderSetArray.GetLength (1);
		for (int x = 0; x < sizeX; x++) {
			for (int z = 0; z < sizeZ; z++) {
				borderSetArray [x, z] = new BorderSet ();
			}
		}
	}
	
	/// <summary>
	/// Only East and North are scanned, because a cluster's West and South borders are its
	/// neighbours' East and North ones, so each shared border is processed once. Clusters in the
	/// last column or row have no such set and are skipped inside FindBorderCrossings.
	/// </summary>
	private void FindClustersBorders ()
	{
		for (int cx = 0; cx < numberOfClustersInX; cx++) {
			for (int cz = 0; cz < numberOfClustersInZ; cz++) {
				FindBordersForCluster (cx, cz, BorderSide.East);
				FindBordersForCluster (cx, cz, BorderSide.North);
			}
		}
	}
	
	/// <summary>
	/// Sides on the map edge have no set and count as 0 borders.
	/// </summary>
	public int GetNumberOfBorders (int clusterX, int clusterZ, BorderSide side)
	{
		BorderSet set = GetBorderSet (clusterX, clusterZ, side);
		if (set == null) {
			return 0;
		}
		return set.Count;
	}
	
	/// <summary>
	/// Maps a side of cluster (cx, cz) to the index of the shared set. Example: the West side of
	/// (3, 2) maps to (2, 2), the same entry as the East side of (2, 2). East and North leave the
	/// index unchanged.
	/// </summary>
	public Vector2i GetBorderSetIndices (int _cx, int _cz, BorderSide _direction)
	{
		switch (_direction) {
		case(BorderSide.West):
			_cx--;
			break;
		case(BorderSide.South):
			_cz--;	
			break;
		}
		return new Vector2i (_cx, _cz);
	}
	
	/// <summary>
	/// The side must have a border set; for a map-edge side GetBorderSet returns null and this call
	/// dereferences it.
	/// </summary>
	public void AddBorder (int _cx, int _cz, BorderSide _direction, CompactBorder _border)
	{
		BorderSet set = GetBorderSet (_cx, _cz, _direction);
		set.AddBorder (_border);
	}
	
	/// <summary>
	/// Returns null for a side on the map edge. The Has* checks run before the array is indexed, so
	/// an edge side never reaches an out-of-range index.
	/// </summary>
	public BorderSet GetBorderSet (int _cx, int _cz, BorderSide _direction)
	{
		Vector2i indices = GetBorderSetIndices (_cx, _cz, _direction);
		BorderSet[,] targetbordersSetArray = null;
		switch (_direction) {
		case(BorderSide.East):
			if (ClusterHasEasternBorderSet (_cx)) {
				targetbordersSetArray = westEastBorders;
			}
			break;
		case(BorderSide.West):
			if (ClusterHasWesternBorderSet (_cx)) {
				targetbordersSetArray = westEastBorders;
			}
			break;
		case(BorderSide.North):
			if (ClusterHasNorthernBorderSet (_cz)) {
				targetbordersSetArray = southNorthBorders;
			}
			break;
		case(BorderSide.South):
			if (ClusterHasSouthernBorderSet (_cz)) {
				targetbordersSetArray = southNorthBorders;
			}
			break;
		}
		if (targetbordersSetArray != null) {
			return targetbordersSetArray [indices.x, indices.y];
		}
		return null;				
	}
	
	/// <summary>
	/// Scans one border into the shared buffer and then compresses it into the set. When there are
	/// no crossings the set stays empty, because FindBorderCrossings has already cleared it.
	/// </summary>
	private void FindBordersForCluster (int _cx, int _cz, BorderSide _direction)
	{
		bool success = FindBorderCrossings (_cx, _cz, _direction, borderCrossingsBuffer);
		if (success && borderCrossingsBuffer.count > 0) {
			CombineBorderCrossings (borderCrossingsBuffer, GetBorderSet (_cx, _cz, _direction), _direction);
		}
	}
	
	/// <summary>
	/// Sets up two parallel voxel lines: the origin line is the cluster's last column or row, and
	/// the destination line is the neighbour's first column or row. The across offset points over
	/// the border and the down offset runs along it. Returns false for a border on the map edge;
	/// sides other than East and North throw.
	/// </summary>
	public bool FindBorderCrossings (int _cx, int _cz, BorderSide _direction, ManagedArray<BorderCrossing> crossingsBuffer)
	{
		BorderSet set = null;
		int originStartX = -1;
		int originStartZ = -1;
		int stopX = -1;
		int stopZ = -1;
		int acrossBorderOffsetX = -1;
		int acrossBorderOffsetZ = -1;
		int downBorderOffsetX = -1;
		int downBorderOffsetZ = -1;
		switch (_direction) {
		default:
			throw new System.ArgumentOutOfRangeException ("FindBordersForCluster is only implemented for eastern and northern borders");
		case(BorderSide.East):
			if (!ClusterHasEasternBorderSet (_cx)) {
				return false;
			}
			set = GetBorderSet (_cx, _cz, BorderSide.East);
			// Example: cluster cx = 1, cz = 0 with 8-voxel clusters gives origin x 15, destination
			// x 16, and z running from 0 to 7.
			originStartX = EasternmostVoxelXForCluster (_cx);
			originStartZ = SouthernmostVoxelForCluster (_cz);
			stopX = originStartX + 1;
			stopZ = NorthernmostVoxelForCluster (_cz);
			acrossBorderOffsetX = 1;
			acrossBorderOffsetZ = 0;
			downBorderOffsetX = 0;
			downBorderOffsetZ = 1;		
			break;
		case(BorderSide.North):
			if (!ClusterHasNorthernBorderSet (_cz)) {
				return false;
			}
			set = GetBorderSet (_cx, _cz, BorderSide.North);
			originStartZ = NorthernmostVoxelForCluster (_cz);
			originStartX = WesternmostVoxelXForCluster (_cx);
			stopZ = originStartZ + 1;
			stopX = EasternmostVoxelXForCluster (_cx);
			acrossBorderOffsetX = 0;
			acrossBorderOffsetZ = 1;
			downBorderOffsetX = 1;
			downBorderOffsetZ = 0;
			break;
		}
		// Existing borders are dropped, so rescanning a border replaces its contents rather than
		// adding to them.
		set.Clear ();
		FindLedgeGraphsForBorderSide (originStartX, stopX, originStartZ, stopZ, 
		                             acrossBorderOffsetX, acrossBorderOffsetZ, downBorderOffsetX, downBorderOffsetZ);
		CreateBorderCrossingsForLedgeGraphs (crossingsBuffer);
		return true;
	}
	
	/// <summary>
	/// Adds result data to ledgeGraphsMap. The origin side is keyed, the destination is just in the values.
	/// </summary>
	/// <param name="startX">Start x.</param>
	/// <param name="stopX">Stop x.</param>
	/// <param name="startZ">Start z.</param>
	/// <param name="stopZ">Stop z.</param>
	/// <param name="acrossBorderOffsetX">Across border offset x.</param>
	/// <param name="acrossBorderOffsetZ">Across border offset z.</param>
	/// <param name="downBorderOffsetX">Down border offset x.</param>
	/// <param name="downBorderOffsetZ">Down border offset z.</param>
	private void FindLedgeGraphsForBorderSide (int startX, int stopX, int startZ, int stopZ, 
	                                           int acrossBorderOffsetX, int acrossBorderOffsetZ, int downBorderOffsetX, int downBorderOffsetZ)
	{
		// Cleared so that lookups only ever see the graphs of this border.
		ledgeGraphsMap.Clear ();
		// Collect all ledges on each flat side of the cluster
		// Create:
			// A running list of origin ledges from which to start hugging
			// A running list of destination ledges to find potential inconsistancies in hugging results 
				// (the opposite surface which crosses this surface)
		if (acrossBorderOffsetX == 1) {
			// East and West surfaces
			ledgeFinder.GetAllCoordinatesInLine (startX, startZ, startX, stopZ, originBorderCoords);
			ledgeFinder.GetAllCoordinatesInLine (stopX, startZ, stopX, stopZ, destinationBorderCoords);
		} else {
			// North and South surfaces
			ledgeFinder.GetAllCoordinatesInLine (startX, startZ, stopX, startZ, originBorderCoords);
			ledgeFinder.GetAllCoordinatesInLine (startX, stopZ, stopX, stopZ, destinationBorderCoords);
		}
		// Create a dictionary of ledges to examine, key=origin value=LedgeGraph result containing destination
		for (int i = 0; i < originBorderCoords.count; i++) {
			// Origin-side graphs are queried with isOriginSide true;
			// CreateBorderCrossingsForLedgeGraphs later reads their destination field.
			LedgeGraph g = ledgeFinder.GetLedgeGraphForLedgeAt (isOriginSide: true, 
			                                                   ledgeCoord: originBorderCoords.buffer [i], 
			                                                   acrossBorderOffsetX: acrossBorderOffsetX, 
			                                                   acrossBorderOffsetZ: acrossBorderOffsetZ, 
			                                                   downBorderOffsetX: downBorderOffsetX, 
			                                                   downBorderOffsetZ: downBorderOffsetZ);
			ledgeGraphsMap.Add (originBorderCoords.buffer [i], g);
		}

		for (int i = 0; i < destinationBorderCoords.count; i++) {
			LedgeGraph g = ledgeFinder.GetLedgeGraphForLedgeAt (isOriginSide: false, 
			                                                   ledgeCoord: destinationBorderCoords.buffer [i], 
			                                                   acrossBorderOffsetX: acrossBorderOffsetX, 
			                                                   acrossBorderOffsetZ: acrossBorderOffsetZ, 
			                                                   downBorderOffsetX: downBorderOffsetX, 
			                                                   downBorderOffsetZ: downBorderOffsetZ);
			// Dictionary.Add throws if the same coordinate comes back twice from the two lines.
			ledgeGraphsMap.Add (destinationBorderCoords.buffer [i], g);
		}
	}
	
	/// <summary>
	/// Combines the data in the ledgeGraphs buffer into simple BorderCrossings.
	/// </summary>
	/// <param name="allBorderCrossings">All border crossings.</param>
	private void CreateBorderCrossingsForLedgeGraphs (ManagedArray<BorderCrossing> allBorderCrossings)
	{
		// The buffer ends up holding forward crossings first, in origin-line order, followed by
		// the destination-side crossings that did not merge.
		allBorderCrossings.Clear ();
		Dictionary<PackedCoordinate,BorderCrossing> crossingsByOriginOnly = new Dictionary<PackedCoordinate, BorderCrossing> ();
		// First we need to create all of the forward crossings
		// We will populate our buffer array with all valid origin graphs, pointing toward their destinations
		// We will populate our dictionary and make it easy to find matches on the next step
		// Next we need to create all possible backward crossings
			// any time one of these matches an existing valid crossing (identical origin and destination)
				// the existing crossing will then become bidirectional
		for (int i = 0; i < originBorderCoords.count; i++) {
			LedgeGraph g = ledgeGraphsMap [originBorderCoords.buffer [i]];
			// Only origin ledges whose graph reaches a valid destination across the border become
			// crossings.
			if (g.destination.IsValid ()) {
				BorderCrossing bborder = new BorderCrossing ();
				bborder.origin = originBorderCoords.buffer [i];
				bborder.destination = g.destination;
				bborder.directionality = Directionality.Origin2Destination;
				allBorderCrossings.Add (bborder);
				crossingsByOriginOnly.Add (bborder.origin, bborder);
			}
		}
		for (int i = 0; i < destinationBorderCoords.count; i++) {
			LedgeGraph g = ledgeGraphsMap [destinationBorderCoords.buffer [i]];
			// A destination ledge whose graph leads back to a valid origin is a way across in the
			// reverse direction.
			if (g.origin.IsValid ()) {
				BorderCrossing existingCrossing = null;
				bool validOverlap = false;
				if (crossingsByOriginOnly.TryGetValue (g.origin, out existingCrossing)) {
					// The two directions merge only when the forward crossing from that origin
					// ends at the same destination recorded in this graph. A matching origin with
					// a different destination still gets its own reverse crossing.
					validOverlap = existingCrossing.destination == g.destination;
				}
				if (validOverlap) {
					// update bordercrossing to be bidirectional
					existingCrossing.directionality = Directionality.Bidirectional;
				} else {
					// The reverse crossing is stored with the same origin and destination roles as
					// a forward one, and only directionality marks which way it is walked.
					BorderCrossing bew = new BorderCrossing ();
					bew.destination = destinationBorderCoords.buffer [i];
					bew.origin = g.origin;
					bew.directionality = Directionality.Destination2Origin;
					allBorderCrossings.Add (bew);
				}
			}
		}
	}
	
	/// <summary>
	/// Interpret the data in the borderCrossings buffer, remove row after row forming blocks as we go.
	/// </summary>
	/// <param name="borderCrossings">Border crossings.</param>
	/// <param name="destinationBorderSet">Destination border set.</param>
	public void CombineBorderCrossings (ManagedArray<BorderCrossing> borderCrossings, BorderSet destinationBorderSet, BorderSide _direction)
	{
		// Greedily chains adjacent crossings into combined borders. Each pass of the outer loop
		// starts from the first unused crossing and builds one combined border, and the loop ends
		// once every crossing has been used exactly once.
		destinationBorderSet.Clear ();
		CombinedBorder combinedBorder = null;
		BorderCrossing[] crossingsBuffer = borderCrossings.buffer;
		int totalCrossingsToCheck = borderCrossings.count;
		while (totalCrossingsToCheck > 0) {
			// Should only be looking through half of these, but I'm prioritizing readability over speed because map generation isn't per-frame
			int bufferIndex;
			// Because totalCrossingsToCheck is still above zero, at least one crossing is still
			// available, so this search always stops on a real entry.
			for (bufferIndex = 0; bufferIndex < borderCrossings.count; bufferIndex++) {
				if (crossingsBuffer [bufferIndex].availableFlag) {
					break;
				}
			}
			BorderCrossing startCrossing = crossingsBuffer [bufferIndex];
			startCrossing.availableFlag = false;
			totalCrossingsToCheck--;
			// Workbuffer is being used to quickly determine when we have covered an entire 8fold area along the border
			// It is being filled with crossings, started in order when we construct a new set,
			// But progressively placed in order during our traverse below
			int workBufferPlacer = 1;
			// The chain's crossings are recorded in the order they are accepted, which is the
			// order along the border.
			workingCrossingArea [0] = startCrossing;
			
			// init combined border
			combinedBorder = new CombinedBorder ();
			combinedBorder.startOrigin = startCrossing.origin;
			combinedBorder.workingOrigin = ledgeGraphsMap [startCrossing.origin];
			combinedBorder.workingDestination = ledgeGraphsMap [startCrossing.destination];
			combinedBorder.nextOriginScan = combinedBorder.workingOrigin.scan;
			combinedBorder.nextDestinationScan = combinedBorder.workingDestination.scan;
			
			combinedBorder.directionality = startCrossing.directionality;
			// Each direction's cost is taken from the first crossing only; a direction the
			// crossing does not allow is infinite.
			if (startCrossing.directionality == Directionality.Bidirectional ||
			   startCrossing.directionality == Directionality.Origin2Destination) {
				combinedBorder.originToDestinationCost = ledgeFinder.CostBetweenNeighbours (combinedBorder.startOrigin, combinedBorder.workingOrigin.destination);								
			} else {
				combinedBorder.originToDestinationCost = float.PositiveInfinity;
			}
			if (startCrossing.directionality == Directionality.Bidirectional ||
			   startCrossing.directionality == Directionality.Destination2Origin) {
				combinedBorder.destinationToOriginCost = ledgeFinder.CostBetweenNeighbours (startCrossing.destination, combinedBorder.startOrigin);
								
			} else {
				combinedBorder.destinationToOriginCost = float.PositiveInfinity;
			}
						
			int searchedIndex;
			// The scan only moves forward through the buffer, so a chain can only be extended by
			// crossings stored after the one it currently ends at.
			for (searchedIndex = bufferIndex + 1; searchedIndex < borderCrossings.count; searchedIndex++) { // already checked the starting crossing
                BorderCrossing workBuffer = crossingsBuffer [searchedIndex];
				if (!workBuffer.availableFlag) {
                    continue; 
				}
				// A crossing joins the chain only if it has the same directionality and its origin
				// and destination are exactly the next ledges scanned from the chain's current
				// ends.
				if (workBuffer.directionality != combinedBorder.directionality) {
                    continue; 
				}
				if (workBuffer.origin != combinedBorder.nextOriginScan) {
                    continue; 
				}
				if (workBuffer.destination != combinedBorder.nextDestinationScan) {
                    continue; 
				}
				LedgeGraph nextOriginLedge = ledgeGraphsMap [workBuffer.origin];

                // It must also link back: the candidate's antiscan has to point at the current end
                // on both sides, so two ledges that only scan one way do not merge.
                if (nextOriginLedge.antiscan != combinedBorder.workingOrigin.origin) {
                    continue; 
				}
				LedgeGraph nextDestinationLedge = ledgeGraphsMap [workBuffer.destination];
				if (nextDestinationLedge.antiscan != combinedBorder.workingDestination.destination) {
                    continue; 
				}

				// Congrats, everything matches, we will now replace stuff
				workBuffer.availableFlag = false;
				totalCrossingsToCheck--;
				workingCrossingArea [workBufferPlacer++] = workBuffer;
				combinedBorder.workingOrigin = nextOriginLedge;
				combinedBorder.nextOriginScan = nextOriginLedge.scan;
				combinedBorder.workingDestination = nextDestinationLedge;
				combinedBorder.nextDestinationScan = nextDestinationLedge.scan;
			}
			// The for loop has no break, so this holds after every scan and each outer pass closes
			// its combined border here.
			if (searchedIndex == borderCrossings.count) {
				// inner loop completed, meaning it is time terminate this combined border
				int[] splitPoints = BorderSplitter.GetSplitPoints (workBufferPlacer);
				combinedBorder.numBorderNodes = splitPoints.Length;
				for (int i = 0; i < combinedBorder.numBorderNodes; i++) {
					BorderCrossing crossing = workingCrossingArea [splitPoints [i]];
					// default crossing cost to 1
					BorderNode node = new BorderNode ();
					node.insideCluster = crossing.origin;
					node.outsideCluster = crossing.destination;
					// Stepping across the border always costs 1 here; GetIntraPathCosts and
					// FindNeighbours add this value on top of the walking costs.
					node.crossingCost = 1;
					
					combinedBorder.borderNodes [i] = node;						
				}
				// The combined border is stored in compact form, tagged with the side it was
				// scanned from.
				destinationBorderSet.AddBorder (combinedBorder.ToCompactBorder (_direction));
				combinedBorder = null;
			}
		}		
	}

	public bool ClusterIsInBounds (int _cx, int _cz)
	{
		return !(_cx < 0 ||
		         _cz < 0 ||
		         _cx >= numberOfClustersInX ||
		         _cz >= numberOfClustersInZ);
	}
	
	
	/// <summary>
	/// Visits the BorderSide values 1 through 4 and skips sides on the map edge. writerIndex is
	/// passed through, so each set appends after the previous one, and the final value is the node
	/// count.
	/// </summary>
	public int FillAndGetBorderNodes (int cx, int cz, ManagedArray<BorderNode> array)
	{
		int writerIndex = 0;
        for (int i = 1; i <= 4; i++)
        {
            BorderSide side = (BorderSide)i;

			BorderSet set = GetBorderSet (cx, cz, side);
			if (set != null) {
				writerIndex = set.FillAndGetBorderNodes (array, writerIndex, side);
			}
		}
		return writerIndex;
	}
	
	/// <summary>
	/// Sums the same four sides in the same way as FillAndGetBorderNodes; DrawCluster uses it to
	/// size its buffer.
	/// </summary>
	public int GetNumberOfBorderNodes (int cx, int cz)
	{
		int nodes = 0;
        for (int i = 1; i <= 4; i++)
        {
            BorderSide side = (BorderSide)i;

			BorderSet set = GetBorderSet (cx, cz, side);
			if (set != null) {
				nodes += set.BorderNodesCount;
			}
		}
		return nodes;
	}

	/// <summary>
	/// Builds an (n+1)×(n+1) table for a cluster's n border nodes. Cell [i, j] is the walk from
	/// node i's inside voxel to node j's inside voxel, staying inside the cluster, plus j's
	/// crossing cost. Example: a 5-step walk from node 0 to node 1 gives [0, 1] = 6. The diagonal
	/// is infinite, and the extra row and column for the goal start out fully infinite.
	/// </summary>
	public float[,] GetIntraPathCosts (int cx, int cz, ManagedArray<BorderNode> nodes)
	{
		int numberOfNodes = nodes.count;
		float[,] tableCosts = new float[numberOfNodes + 1, numberOfNodes + 1];
		int westBound = WesternmostVoxelXForCluster (cx);
		int eastBound = EasternmostVoxelXForCluster (cx);
		int southBound = SouthernmostVoxelForCluster (cz);
		int northBound = NorthernmostVoxelForCluster (cz);
		for (int i = 0; i < numberOfNodes; i++) {
			// One Dijkstra run per source node; every lookup in the inner loop reads from that
			// run.
			djikstraPathFinder.FindCostToEveryPointInArea (nodes [i].insideCluster, westBound, southBound, eastBound, northBound);
			for (int j = 0; j < numberOfNodes; j++) {
				if (i == j) {
					tableCosts [i, j] = float.PositiveInfinity;
				} else {
					float cost = djikstraPathFinder.LookupCostTo (nodes [j].insideCluster);
					cost += nodes [j].crossingCost; // should always be 1 == crossing the border
					tableCosts [i, j] = cost;
				}
			}
		}
		// terminate the graph without any connections
		for (int i = 0; i < numberOfNodes + 1; i++) {
			tableCosts [numberOfNodes, i] = float.PositiveInfinity;
		}
		for (int i = 0; i < numberOfNodes + 1; i++) {
			tableCosts [i, numberOfNodes] = float.PositiveInfinity;
		}
		return tableCosts;
	}

	/// <summary>
	/// Fills row n (the start row) of the cluster's cost table with the cost from the start to each
	/// border node. If the goal is valid and reachable inside the same cluster, the voxel path is
	/// stored and LowLevelPathFound is returned before the row is touched.
	/// </summary>
	public PathPrepResult GetIntraPathCostsFromStartToBordersAndGoal (int cx, int cz, ManagedArray<BorderNode> nodes, FloatFlat2DArray clusterCosts, PackedCoordinate start, PackedCoordinate goal)
	{
		int numberOfNodes = nodes.count;
		int westBound = WesternmostVoxelXForCluster (cx);
		int eastBound = EasternmostVoxelXForCluster (cx);
		int southBound = SouthernmostVoxelForCluster (cz);
		int northBound = NorthernmostVoxelForCluster (cz);		
		int startRow = numberOfNodes;
		djikstraPathFinder.FindCostToEveryPointInArea (start, westBound, southBound, eastBound, northBound);		
		if (goal.IsValid()) {
			// An infinite cost means the goal cannot be reached without leaving the cluster, so
			// the search falls through to the border nodes.
			float realTargetCost = djikstraPathFinder.LookupCostTo (goal);
			if (!float.IsPositiveInfinity (realTargetCost)) {
				lastIntraClusterPathFound = djikstraPathFinder.ConstructPathToGoal (goal);
				return PathPrepResult.LowLevelPathFound;
			}
		}

        int successfulConnections = 0;
		for (int i = 0; i < numberOfNodes; i++) {
			if (startRow == i) {
				clusterCosts [startRow, i] = float.PositiveInfinity;
			} else {
				float cost = djikstraPathFinder.LookupCostTo (nodes [i].insideCluster);
				cost += nodes [i].crossingCost; // should always be 1 == crossing the border
				clusterCosts [startRow, i] = cost;
                if (!float.IsPositiveInfinity(cost))
                {
                    successfulConnections++;
                } 
			}
		}

		// If the start reaches no border node, no higher-level search can leave this cluster.
		if (successfulConnections == 0) {
			// no connection from start
			return PathPrepResult.NoConnectionFromStart;
		}
        return PathPrepResult.ReadyForSearch;			
	}
	
	/// <summary>
	/// Runs Dijkstra backwards from the goal, so each lookup is the cost from a border node to the
	/// goal. The results fill column n, which FindNeighbours reads as the edge to the goal node.
	/// </summary>
	public PathPrepResult GetIntraPathCostsFromBordersToGoal (int cx, int cz, ManagedArray<BorderNode> nodes, FloatFlat2DArray clusterCosts, PackedCoordinate start, PackedCoordinate goal)
	{
		int numberOfNodes = nodes.count;
		int westBound = WesternmostVoxelXForCluster (cx);
		int eastBound = EasternmostVoxelXForCluster (cx);
		int southBound = SouthernmostVoxelForCluster (cz);
		int northBound = NorthernmostVoxelForCluster (cz);		
		djikstraPathFinder.FindInverseCostToEveryPointInArea (goal, westBound, southBound, eastBound, northBound);		
		int targetColumn = numberOfNodes;
		int successfulConnections = 0;
		for (int i = 0; i < numberOfNodes; i++) {
			if (i == targetColumn) {
				clusterCosts [i, targetColumn] = float.PositiveInfinity;
			} else {
				float cost = djikstraPathFinder.LookupCostTo (nodes [i].insideCluster);
				cost += nodes [i].crossingCost; // should always be 1 == crossing the border
				clusterCosts [i, targetColumn] = cost;
				if (!float.IsPositiveInfinity (cost)) {
					successfulConnections++;
				}
			}
		}
		if (successfulConnections == 0) {
			// no connection to goal
			return PathPrepResult.NoConnectionToGoal;
		}
		return PathPrepResult.ReadyForSearch;
	}

	/// <summary>
	/// Example: cx = 2 with 8-voxel clusters gives 3*8 - 1 = 23, lowered to mapMaxX for the last
	/// partial cluster.
	/// </summary>
	public int EasternmostVoxelXForCluster (int _cx)
	{
		int result = (_cx + 1) * voxelsPerClusterX - 1;
		return result < mapMaxX ? result : mapMaxX;
	}
	
	/// <summary>
	/// The western and southern edges need no clip because clusters start at multiples of the
	/// cluster size.
	/// </summary>
	public int WesternmostVoxelXForCluster (int _cx)
	{
		return _cx * voxelsPerClusterX;
	}
	
	public int SouthernmostVoxelForCluster (int _cz)
	{
		return _cz * voxelsPerClusterZ;
	}
	
	public int NorthernmostVoxelForCluster (int _cz)
	{
		int result = (_cz + 1) * voxelsPerClusterZ - 1;
		return result < mapMaxZ ? result : mapMaxZ;
	}
	
	/// <summary>
	/// East and North exist for indices 0..count-2, and West and South for 1..count-1, matching the
	/// border array sizes.
	/// </summary>
	public bool ClusterHasEasternBorderSet (int _cx)
	{
		return _cx >= 0 && _cx < numberOfClustersInX - 1;
	}
	
	public bool ClusterHasWesternBorderSet (int _cx)
	{
		return _cx > 0 && _cx <= numberOfClustersInX - 1;
	}
	
	public bool ClusterHasSouthernBorderSet (int _cz)
	{
		return _cz > 0 && _cz <= numberOfClustersInZ - 1;
	}
	
	public bool ClusterHasNorthernBorderSet (int _cz)
	{
		return _cz >= 0 && _cz < numberOfClustersInZ - 1;
	}
	
	/// <summary>
	/// Integer division: x = 17 with 8-voxel clusters is cluster 2. There is no bounds check here.
	/// </summary>
	public int GetClusterXForLocation (PackedCoordinate _coordinate)
	{
		return _coordinate.x / voxelsPerClusterX;
	}
	
	public int GetClusterZForLocation (PackedCoordinate _coordinate)
	{
		return _coordinate.z / voxelsPerClusterZ;
	}
	
	public Cluster GetClusterThatContainsLocation (PackedCoordinate _coordinate)
	{
		return GetCluster (GetClusterXForLocation (_coordinate), GetClusterZForLocation (_coordinate));
	}
	
	/// <summary>
	/// Indices outside the grid throw IndexOutOfRangeException from the array access.
	/// </summary>
	public Cluster GetCluster (int _cx, int _cz)
	{
		return clusters [_cx, _cz];
	}
	
	private void InitializeClusterStructures ()
	{
		for (int i = 0; i < numberOfClustersInX; i++) {
			for (int j = 0; j < numberOfClustersInZ; j++) {
				clusters [i, j] = new Cluster (i, j);
			}
		}
	}
	
	/// <summary>
	/// Each cluster pulls its border nodes through this manager, so the border sets must already be
	/// filled.
	/// </summary>
	public void FillClusters ()
	{
		for (int i = 0; i < numberOfClustersInX; i++) {
			for (int j = 0; j < numberOfClustersInZ; j++) {
				clusters [i, j].FillBorderNodes (this);
			}
		}
	}
	
	/// <summary>
	/// Wrapper for asking the target Cluster for a list of valid neighbouring nodes
	/// </summary>
	/// <param name="_start">The node to find neighbors of</param>
	/// <param name="_neighbourBuffer">(out)Result Buffer in which to store the answer</param>
	public int FindNeighbours (PackedCoordinate _start, ManagedArray<NeighbouringNode> _neighbourBuffer, ConstrainedArea area)
	{
		if (!_start.IsValid ()) {
			return 0;
		}

		int cx = GetClusterXForLocation (_start);
		int cz = GetClusterZForLocation (_start);
		Cluster cluster = GetCluster (cx, cz);
		int nodeIndex = cluster.IndexOfBorderNodeAtLocation (_start);
		if (nodeIndex >= 0) {
			float cost = 0;
			for (int i = 0; i < cluster.NumberOfBorderNodes+1 /* +1 for the goal node */; i++) {
				// The node's own index stands for stepping across the border to its partner
				// outside, so it costs just the crossing. When nodeIndex equals
				// NumberOfBorderNodes, the table row is read instead.
				if (i == nodeIndex && nodeIndex < cluster.NumberOfBorderNodes) {
					cost = cluster.borderNodes [nodeIndex].crossingCost;
				} else {
					cost = cluster.costsToNeighboringNodes [nodeIndex, i];
				} 
				if (!float.IsPositiveInfinity (cost)) {
					NeighbouringNode n;
						n = new NeighbouringNode ();
					n.cost = cost;
					if (i == cluster.NumberOfBorderNodes) {
						//use goalNode instead of index. Goal node initially has been defined with an invalid cost map row, but will have 
						// a column connected to borders if PrepForPathfinding is run on the numbers before finding neighbors
						n.location = cluster.GetGoalNodeLocation ();
					} else {
						// Table costs already include node i's crossing cost, so the neighbour is
						// the voxel outside the cluster, not node i itself.
						n.location = cluster.borderNodes.buffer [i].outsideCluster;
					}
					_neighbourBuffer.Add (n);
				}
			}
            // The buffer is not cleared here, so the count includes any entries it held before the
            // call.
            return _neighbourBuffer.count;
		}
        return 0;
	}
	
	/// <summary>
	/// Extends the clusters to have the start and goal nodes inside them, and update costs to reflect proper findings
	/// </summary>
	/// <returns>The result of preparing the clusters for the search</returns>
	/// <param name="_startNodeLocation">_start node location.</param>
	/// <param name="_goalNodeLocation">_goal node location.</param>
	public PathPrepResult PrepForPathfinding (PackedCoordinate _startNodeLocation, PackedCoordinate _goalNodeLocation)
	{
		// Temporary nodes from the previous search are removed first, and the new locations are
		// recorded so the next call can undo this one.
		CleanupForPathfinding ();
		lastSearchStartNodeLocation = _startNodeLocation;
		lastSearchGoalNodeLocation = _goalNodeLocation;
		
		int cx_start = GetClusterXForLocation (_startNodeLocation);
		int cz_start = GetClusterZForLocation (_startNodeLocation);
		int cx_goal = GetClusterXForLocation (_goalNodeLocation);
		int cz_goal = GetClusterZForLocation (_goalNodeLocation);
		
		// When both points are in one cluster, a single request can find a direct path and still
		// prepare the border costs.
		if (cx_start == cx_goal && cz_start == cz_goal) { // both nodes are in the same Cluster, use LRU
			PathPrepResult prepResult = GetCluster (cx_start, cz_start).PathRequest (_startNodeLocation, _goalNodeLocation, this);
			return prepResult;
		} else {
			// Otherwise the start cluster gets only the start, and the goal cluster is prepared
			// only if the start step succeeded; the first failing result is returned.
			PathPrepResult prepResult = GetCluster (cx_start, cz_start).PathRequest (_startNodeLocation, PackedCoordinate.InvalidCoordinate, this);
			if (prepResult == PathPrepResult.ReadyForSearch) {
				prepResult = GetCluster (cx_goal, cz_goal).PathRequest (PackedCoordinate.InvalidCoordinate, _goalNodeLocation, this);			
			}
			return prepResult;
		}
	}
	
	/// <summary>
	/// Runs only when a previous search left nodes behind. Both locations are invalidated
	/// afterwards, so repeated calls do nothing.
	/// </summary>
	private void CleanupForPathfinding ()
	{
		if (lastSearchStartNodeLocation.IsValid () || lastSearchGoalNodeLocation.IsValid ()) {
			lastIntraClusterPathFound = null;
			Cluster startCluster = GetClusterThatContainsLocation (lastSearchStartNodeLocation);
			startCluster.RemoveStartAndGoalNodes ();
			Cluster goalCluster = GetClusterThatContainsLocation (lastSearchGoalNodeLocation);
			// Avoids removing nodes twice when start and goal were in the same cluster.
			if (!object.ReferenceEquals (startCluster, goalCluster)) {
				goalCluster.RemoveStartAndGoalNodes ();
			}
			lastSearchStartNodeLocation.Invalidate ();
			lastSearchGoalNodeLocation.Invalidate ();
		}
	}
	
	/// <summary>
	/// In a normal A* process, some "midPath" locations will never make it to the neighbors stage, to verify, we pull info from the LRU
	/// </summary>
	/// <returns>The low level path.</returns>
	public VoxelPath GetLowLevelPath ()
	{
		// Null unless the last PrepForPathfinding found a path within one cluster.
		return lastIntraClusterPathFound;
	}

	public Cluster [,] GetClustersClone ()
	{
		Cluster[,] clustersClone = new Cluster[clusters.GetLength(0), clusters.GetLength (1)];
		for (int i = 0; i < clusters.GetLength (0); i++)
		{
			for (int j = 0; j < clusters.GetLength (1); j++)
			{
				// Builds a new Cluster from each entry, so the returned grid does not share
				// Cluster objects with this manager.
				clustersClone[i, j] = new Cluster(clusters[i, j]);
			}
		}
		return clustersClone;
	}

    public static uint CalculateChecksum(int version, int clusterSize_x, int clusterSize_z)
    {
        // Worked value: version 1, 8×8 gives 2770. Different inputs can give the same sum, for
        // example sizes (15, 0) and (0, 0) with versions that differ by 75.
        uint hash = (uint)(clusterSize_x * 15 + clusterSize_z * 21 + version * 3 + 2479);
        return hash;
    }

	public override string ToString ()
	{
		StringBuilder builder = new StringBuilder ();
		builder.Append (string.Format ("Cluster Size ({0},{1}) ", voxelsPerClusterX, voxelsPerClusterZ));
		builder.Append (string.Format ("ClusterGrid Size ({0},{1}) ", clusters.GetLength (0), clusters.GetLength (1)));
		builder.Append (string.Format ("WestEastBorders Size ({0},{1}) ", westEastBorders.GetLength (0), westEastBorders.GetLength (1)));
		builder.Append (string.Format ("SouthNorthBorders Size ({0},{1}) ", southNorthBorders.GetLength (0), southNorthBorders.GetLength (1)));
		return builder.ToString ();
	}

	/// <summary>
	/// Picks a random cluster within maxClustersAway of the centre's cluster (Chebyshev distance)
	/// that has border nodes and is at least minClustersAway from it, then returns a random ledge
	/// inside that cluster's voxel rectangle.
	/// </summary>
	public PackedCoordinate GetRandomLedgeInsideRandomClusterAround(PackedCoordinate centerLocation, int minClustersAway, int maxClustersAway)
	{
		int cx = GetClusterXForLocation(centerLocation);
		int cz = GetClusterZForLocation(centerLocation);
		int startX = Mathf.Max(0, cx - maxClustersAway);
		// The upper bounds are exclusive, as Random.Range's integer overload expects, and are
		// clamped to the grid size.
		int stopX = Mathf.Min(cx + maxClustersAway, numberOfClustersInX);
		int startZ = Mathf.Max(0, cz - maxClustersAway);
		int stopZ = Mathf.Min(cz + maxClustersAway, numberOfClustersInZ);

		Cluster cluster = null;
		// Loops until it finds a cluster with border nodes at least minClustersAway from the centre;
		// returns an invalid coordinate if none in range qualifies.
		if (!HasClusterWithBorderNodes(startX, stopX, startZ, stopZ, cx, cz, minClustersAway))
		{
			return PackedCoordinate.InvalidCoordinate;
		}
		// Rejection sampling; the pre-check above guarantees at least one cluster qualifies, so
		// the loop ends, though the number of tries is random.
		while (cluster == null)
		{
			int randomClusterIndexX = UnityEngine.Random.Range(startX, stopX);
			int randomClusterIndexZ = UnityEngine.Random.Range(startZ, stopZ);
			cluster = GetCluster(randomClusterIndexX, randomClusterIndexZ);
			if (!IsWanderCluster(randomClusterIndexX, randomClusterIndexZ, cx, cz, minClustersAway))
			{
				cluster = null;
			}
		}

		int west = WesternmostVoxelXForCluster(cluster.cx);
		int east = EasternmostVoxelXForCluster(cluster.cx);
		int south = SouthernmostVoxelForCluster(cluster.cz);
		int north = NorthernmostVoxelForCluster(cluster.cz);
		ConstrainedArea area = new ConstrainedArea(west, south, east, north);
		return ledgeFinder.GetRandomLedgeInsideArea(area);
	}

	private bool HasClusterWithBorderNodes(int startX, int stopX, int startZ, int stopZ, int cx, int cz, int minClustersAway)
	{
		// Walks up to stopX - 1 inclusive to match the exclusive bound used by Random.Range; the
		// Max keeps at least one column and row in the scan.
		for (int x = startX; x <= Mathf.Max(startX, stopX - 1); x++) {
			for (int z = startZ; z <= Mathf.Max(startZ, stopZ - 1); z++) {
				if (IsWanderCluster(x, z, cx, cz, minClustersAway)) {
					return true;
				}
			}
		}
		return false;
	}

	// A cluster with border nodes (the number of ledges is not known, only this) at least minClustersAway from the centre.
	private bool IsWanderCluster(int x, int z, int cx, int cz, int minClustersAway)
	{
		// Example: centre (5, 5) and cluster (7, 4) give max(2, 1) = 2, so the cluster qualifies
		// when minClustersAway is 2 or less.
		return GetCluster(x, z).NumberOfBorderNodes > 0 &&
		       Mathf.Max(Mathf.Abs(x - cx), Mathf.Abs(z - cz)) >= minClustersAway;
	}

    /// <summary>
    /// Draws either one chosen cluster or the whole grid; showOnlyBorderNodes skips the cluster
    /// volumes and border bars.
    /// </summary>
    public void OnDrawGizmos (bool _showOneCluster, bool showOnlyBorderNodes, int _clusterXToSolo, int _clusterZToSolo)
	{
		if (_showOneCluster) {
			DrawCluster (_clusterXToSolo, _clusterZToSolo, showOnlyBorderNodes);
		} else {
			for (int row = 0; row < numberOfClustersInX; row++) {
				for (int col = 0; col < numberOfClustersInZ; col++) {
					DrawCluster (row, col, showOnlyBorderNodes);
				}
			}
		}
	}
	
	private void DrawCluster (int cx, int cz, bool showOnlyBorderNodes)
	{
		if (!showOnlyBorderNodes) {
			// Alternates two tints in a checkerboard so that neighbouring clusters stand apart.
			bool isNotTheColorYellow = (cx + cz) % 2 == 1;
			if (isNotTheColorYellow) {
				Gizmos.color = new Color (0, 0, 1, 0.25f);
			} else {
				Gizmos.color = new Color (Color.yellow.r, Color.yellow.g, Color.yellow.b, 0.25f);
			}
						
			// Example: cx = 0 with 8-voxel clusters centres the box at x = 7 - 4 + 1 = 4, with
			// width 7.
			Gizmos.DrawCube (
				new Vector3 (
					EasternmostVoxelXForCluster (cx) - voxelsPerClusterX * 0.5f + 1, 
					7.5f, 
					NorthernmostVoxelForCluster (cz) - voxelsPerClusterZ * 0.5f + 1)
				, new Vector3 (voxelsPerClusterX - 1, 9, voxelsPerClusterZ - 1));
						
			if (isNotTheColorYellow) {
				Gizmos.color = new Color (0.2f, 0.8f, 0.4f, 0.8f);
			} else {
				Gizmos.color = new Color (0, 0.3f, 0, 0.8f);
			}
			// East and West bars are offset to opposite sides of the shared border line, so both
			// are visible from either cluster.
			BorderSet eastBorders = GetBorderSet (cx, cz, BorderSide.East);
			if (eastBorders != null) {
				for (int i = 0; i < eastBorders.Count; i++) {
					CompactBorder c = eastBorders.GetBorder (i);
					Vector3 pos = new Vector3 (c.start.x + 0.75f, c.start.y + 1.5f, c.start.z + c.borderLength * 0.5f);
					Vector3 size = new Vector3 (0.5f, 3f, Mathf.Max (0.5f, c.borderLength - 1));
					Gizmos.DrawCube (pos, size);
				}
			}
						
			BorderSet westBorders = GetBorderSet (cx, cz, BorderSide.West);
			if (westBorders != null) {
				for (int i = 0; i < westBorders.Count; i++) {
					CompactBorder c = westBorders.GetBorder (i);
					Vector3 pos = new Vector3 (c.start.x + 1.25f, c.start.y + 1.5f, c.start.z + c.borderLength * 0.5f);
					Vector3 size = new Vector3 (0.5f, 3f, Mathf.Max (0.5f, c.borderLength - 1));
					Gizmos.DrawCube (pos, size);
				}
			}
						
			if (isNotTheColorYellow) {
				Gizmos.color = new Color (0.8f, 0.2f, 0.4f, 0.8f);
			} else {
				Gizmos.color = new Color (0.3f, 0f, 0, 0.8f);
			}
			BorderSet northBorders = GetBorderSet (cx, cz, BorderSide.North);
			if (northBorders != null) {
				for (int i = 0; i < northBorders.Count; i++) {
					CompactBorder c = northBorders.GetBorder (i);
					Vector3 pos = new Vector3 (c.start.x + c.borderLength * 0.5f, c.start.y + 1.5f, c.start.z + 0.75f);
					Vector3 size = new Vector3 (Mathf.Max (0.5f, c.borderLength - 1), 3f, 0.5f);
					Gizmos.DrawCube (pos, size);
				}
			}
						
			BorderSet southBorders = GetBorderSet (cx, cz, BorderSide.South);
			if (southBorders != null) {
				for (int i = 0; i < southBorders.Count; i++) {
					CompactBorder c = southBorders.GetBorder (i);
					Vector3 pos = new Vector3 (c.start.x + c.borderLength * 0.5f, c.start.y + 1.5f, c.start.z + 1.25f);
					Vector3 size = new Vector3 (Mathf.Max (0.5f, c.borderLength - 1), 3f, 0.5f);
					Gizmos.DrawCube (pos, size);
				}
			}
		}
		Color red = new Color (255, 0f, 0f, 255);
		Color transparentRed = new Color (50, 0f, 0f, 255);
		Color green = new Color (0, 255, 118, 255);
		Color darkGreen = new Color (0, 50, 20, 255);		
		// Sized to the exact node count so FillAndGetBorderNodes has room for every side's nodes.
		ManagedArray<BorderNode> borders = new ManagedArray<BorderNode>(GetNumberOfBorderNodes (cx, cz));
		int count = FillAndGetBorderNodes (cx, cz, borders);
		for (int i = 0; i < count; i++) {
			// An infinite crossing cost marks a node that cannot be crossed; it is drawn in red,
			// and usable ones are drawn in green.
			if (float.IsPositiveInfinity (borders [i].crossingCost)) {
				Gizmos.color = transparentRed;
				Gizmos.DrawLine (borders [i].insideCluster.ToVector3 () + Vector3.one * 0.5f, borders [i].outsideCluster.ToVector3 () + Vector3.one * 0.5f);
				Gizmos.color = red;
			}else {
				Gizmos.color = darkGreen;
				Gizmos.DrawLine (borders [i].insideCluster.ToVector3 () + Vector3.one * 0.5f, borders [i].outsideCluster.ToVector3 () + Vector3.one * 0.5f);
				Gizmos.color = green;
			}
			Vector3 pos = borders [i].insideCluster.ToVector3 () + Vector3.one * 0.5f;
			Vector3 size = Vector3.one;
			Gizmos.DrawCube (pos, size);
		}
	}
}
