/*
 * Turns the map's voxel blocks into per-column lists of standing heights ('ledges') and answers
 * pathfinding and wandering queries over them. The constructor scans every x,z column once into
 * the shared columns grid, bottom to top, so each list is sorted by ascending height. Later
 * queries read those cached lists, and only the headroom checks go back to the map. NeighbourAt
 * decides which ledge of an adjacent column can be reached. The forward, inverse and random
 * neighbour searches build on it and add headroom and corner checks. The border-walking methods
 * set and clear border flags on ledges in place, and one reused scratch buffer serves the
 * random-direction helpers.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Assertions;

public class LedgeFinder
{
    /// <summary>
    /// Half of a 45-degree direction sector, used by the Vector3 overload of
    /// AnalogRotationTo8Direction.
    /// </summary>
    static float directionalAngle = 22.5f;

    MapModel map;
    /// <summary>
    /// Indexed [x, z]. Each list holds that column's ledges in ascending y because
    /// FindLedgesInSlice scans upward, and GetLargestYForColumn and NeighbourAt rely on that order.
    /// </summary>
    public readonly List<Ledge>[,] columns;
    /// <summary>
    /// Column counts along x and z, taken as the ceiling of the map's largest block position; valid
    /// column indices run from 0 to count - 1.
    /// </summary>
    int maxXLedgeAvailable;
    int maxZLedgeAvailable;
    /// <summary>
    /// Reach limit in blocks used by NeighbourAt. A ledge counts only if it lies less than this
    /// many blocks below one block above the current ledge, which allows a step up of one and a
    /// drop of up to three.
    /// </summary>
    const int MaxFallDistance = 5;
    /// <summary>
    /// Inclusive bounds of the whole grid, used by the border-graph and random-neighbour helpers.
    /// </summary>
    public readonly ConstrainedArea FullMapArea;

    /// <summary>
    /// Scratch buffer shared by GetRandomNeighbor and GetNeighborFromDirection. It holds eight
    /// slots, one per direction, and each call refills it, so neither call is reentrant.
    /// </summary>
    ManagedArray<PackedCoordinate> randomNeighboursBuffer = new ManagedArray<PackedCoordinate>(16);

    public LedgeFinder(MapModel _map)
    {
        this.map = _map;

        this.maxXLedgeAvailable = Mathf.CeilToInt(map.maxBlockPosition.x);
        this.maxZLedgeAvailable = Mathf.CeilToInt(map.maxBlockPosition.z);

        this.columns = new List<Ledge>[maxXLedgeAvailable, maxZLedgeAvailable];

        // Every column is scanned here up front. All queries read only this cached grid, so later
        // map edits are seen only if CalculateColumns is run again.
        CalculateColumns(maxXLedgeAvailable, maxZLedgeAvailable);

        FullMapArea = CalculateFullMapArea();
    }

    ConstrainedArea CalculateFullMapArea()
    {
        // End indices are inclusive, so a 64-column map gives 0..63; Max keeps an empty map at 0
        // rather than -1.
        int endX = Mathf.Max(0, maxXLedgeAvailable - 1);
        int endZ = Mathf.Max(0, maxZLedgeAvailable - 1);
        return new ConstrainedArea(0, 0, endX, endZ);
    }

    /// <summary>
    /// Rebuilds the ledge lists for columns 0..ColsX-1 by 0..ColsZ-1 from the map's current blocks.
    /// Both counts must not exceed the array dimensions.
    /// </summary>
    public void CalculateColumns(int ColsX, int ColsZ)
    {
        for (int x = 0; x < ColsX; x++) {
            for (int z = 0; z < ColsZ; z++) {
                columns[x, z] = FindLedgesInSlice(x, z);
            }
        }
    }

    /// <summary>
    /// Returns the ledge found at this column 'x,z' in the world space. In 'height' it stores the highest solid block 
    /// found as it scans the colum from the bottom (y == 0) to the top (32 * 4 - 1). 
    /// 'empty' is the opposhite, it refers to those blocks that are not solid found after reaching a height that has a solid neighbor.
    /// </summary>
    public List<Ledge> FindLedgesInSlice(int x, int z)
    {
        List<Ledge> ledges = new List<Ledge>(8);

        // Index of the column's lowest block inside a chunk's block array, reused for every chunk
        // stacked above. heightIncrement is the array stride from one block to the block directly
        // above it.
        int groundIndex = WorldPosition.ToBlockIndex(x, 0, z);
        int heightIncrement = WorldPosition.ToBlockIndex(x, 1, z) - groundIndex;

        // currentHeight holds a surface not yet committed, or -1 when there is none. empty counts
        // consecutive non-solid blocks and carries across chunk borders, so a gap split between
        // two chunks still counts.
        int currentHeight = -1;
        int empty = 0;

        // ChunkGrid.Y_SIZE chunks are stacked in each column; each is found by the world position
        // of its lowest block.
        for (int chunkCount = 0; chunkCount < ChunkGrid.Y_SIZE; ++chunkCount)
        {
            int chunkGroundBlockHeight = chunkCount << MathUtil.SHIFT_ON_32;
            int chunkIndex = WorldPosition.ToChunkIndex(x, chunkGroundBlockHeight, z);
            Chunk currentChunk = map.chunks[chunkIndex];
            // A null chunk is all air, so its blocks count as empty before moving to the next
            // chunk.
            if (currentChunk == null)
            {
                // A pending surface is committed at once, because a whole chunk of air gives it
                // headroom.
                if (currentHeight != -1)
                {
                    ledges.Add(new Ledge(currentHeight));
                    currentHeight = -1;
                }
                empty += Chunk.CHUNK_DIMENSION;
                continue;
            }

            for (int blockInChunk = 0, currentIndex = groundIndex; blockInChunk < Chunk.CHUNK_DIMENSION;
                ++blockInChunk, currentIndex += heightIncrement)
            {
                if (currentChunk.blocks[currentIndex].IsSolid())
                {
                    // The standing height is one above the solid block, so a solid block at y 12
                    // gives a surface at 13. A solid block directly above, or one block above
                    // that, replaces the surface before it is committed.
                    currentHeight = chunkGroundBlockHeight + blockInChunk + 1;
                    empty = 0;
                }
                else
                {
                    ++empty;
                    // A surface becomes a ledge only after two non-solid blocks above it. Trace:
                    // solid 0..3, air at 4, solid at 5, air at 6 and 7 gives currentHeight 4, then
                    // 6, and the ledge at 6 is added at block 7. The surface at 4 is dropped
                    // because only one block of space covers it. Once currentHeight is -1, further
                    // empty blocks add nothing.
                    if (empty == 2 && currentHeight != -1)
                    {
                        ledges.Add(new Ledge(currentHeight));
                        currentHeight = -1;
                    }
                }
            }
        }
        // A surface still pending at the top of the world is kept, treating the space above it as
        // headroom.
        if (currentHeight != -1)
            ledges.Add(new Ledge(currentHeight));
        return ledges;
    }

    /// <summary>
    /// Same as ConstrainedNeighboursFor over the whole grid, with the area rebuilt from the array
    /// dimensions on every call.
    /// </summary>
    public int NeighboursFor(PackedCoordinate nodeLocation, ManagedArray<NeighbouringNode> managedArray)
    {
        var mapArea = new ConstrainedArea(0, 0, columns.GetLength(0) - 1, columns.GetLength(1) - 1);
        return ConstrainedNeighboursFor(nodeLocation, managedArray, mapArea);
    }

    /// <summary>
    /// Appends the reachable ledges around nodeLocation, with their distance costs, to managedArray
    /// and returns the array's total count, including entries already there; the array is not
    /// cleared here. Returns 0 and adds nothing when nodeLocation is not a ledge. The four sides
    /// are tested first; a diagonal is tested only if both sides it passes between were accepted.
    /// </summary>
    public int ConstrainedNeighboursFor(PackedCoordinate nodeLocation, ManagedArray<NeighbouringNode> managedArray,
        ConstrainedArea area)
    {
        if (!LocationIsLedge(nodeLocation))
            return 0;
        AvailableSpots spots = AvailableSpots.None;

        // NeighbourAt already limits the candidate to one block up or three blocks down.
        var sn = NeighbourAt(nodeLocation, -1, 0, area);
        if (sn.IsValid())
        {
            // A lower ledge needs non-solid blocks above it, up to one above the node's height.
            // For example, node y 8 and neighbour y 5 give a test height of 5, which checks blocks
            // 6 to 9 of the neighbour column. Level or higher neighbours are accepted without this
            // test.
            if (sn.y < nodeLocation.y)
            {
                if (IsSpaceEmptyOnAndOverLocation(sn, 0, 0, nodeLocation.y - sn.y + 2))
                {
                    managedArray.Add(new NeighbouringNode(sn, CostBetweenNeighbours(nodeLocation, sn)));
                    spots |= AvailableSpots.West;
                }
            }
            else
            {
                managedArray.Add(new NeighbouringNode(sn, CostBetweenNeighbours(nodeLocation, sn)));
                spots |= AvailableSpots.West;
            }
        }

        // East, south and north repeat the west test; only the offset and the recorded flag
        // differ.
        sn = NeighbourAt(nodeLocation, 1, 0, area);
        if (sn.IsValid())
        {
            if (sn.y < nodeLocation.y)
            {
                if (IsSpaceEmptyOnAndOverLocation(sn, 0, 0, nodeLocation.y - sn.y + 2))
                {
                    managedArray.Add(new NeighbouringNode(sn, CostBetweenNeighbours(nodeLocation, sn)));
                    spots |= AvailableSpots.East;
                }
            }
            else
            {
                managedArray.Add(new NeighbouringNode(sn, CostBetweenNeighbours(nodeLocation, sn)));
                spots |= AvailableSpots.East;
            }
        }

        sn = NeighbourAt(nodeLocation, 0, -1, area);
        if (sn.IsValid())
        {
            if (sn.y < nodeLocation.y)
            {
                if (IsSpaceEmptyOnAndOverLocation(sn, 0, 0, nodeLocation.y - sn.y + 2))
                {
                    managedArray.Add(new NeighbouringNode(sn, CostBetweenNeighbours(nodeLocation, sn)));
                    spots |= AvailableSpots.South;
                }
            }
            else
            {
                managedArray.Add(new NeighbouringNode(sn, CostBetweenNeighbours(nodeLocation, sn)));
                spots |= AvailableSpots.South;
            }
        }

        sn = NeighbourAt(nodeLocation, 0, 1, area);
        if (sn.IsValid())
        {
            if (sn.y < nodeLocation.y)
            {
                if (IsSpaceEmptyOnAndOverLocation(sn, 0, 0, nodeLocation.y - sn.y + 2))
                {
                    managedArray.Add(new NeighbouringNode(sn, CostBetweenNeighbours(nodeLocation, sn)));
                    spots |= AvailableSpots.North;
                }
            }
            else
            {
                managedArray.Add(new NeighbouringNode(sn, CostBetweenNeighbours(nodeLocation, sn)));
                spots |= AvailableSpots.North;
            }
        }

        // Technique/Optimization from the link below
        // http://aigamedev.com/open/tutorial/clearance-based-pathfinding/
        // We need free N and E to move NE.
        if ((spots & AvailableSpots.NE) == AvailableSpots.NE)
        {
            sn = NeighbourAt(nodeLocation, 1, 1, area);
            if (sn.IsValid())
            {
                if (sn.y < nodeLocation.y)
                {
                    if (IsSpaceEmptyOnAndOverLocation(sn, 0, 0, nodeLocation.y - sn.y + 2))
                    {
                        managedArray.Add(new NeighbouringNode(sn, CostBetweenNeighbours(nodeLocation, sn)));
                    }
                }
                else
                {
                    managedArray.Add(new NeighbouringNode(sn, CostBetweenNeighbours(nodeLocation, sn)));
                }
            }
        }

        // We need free N and W to move NW.
        if ((spots & AvailableSpots.NW) == AvailableSpots.NW)
        {
            sn = NeighbourAt(nodeLocation, -1, 1, area);
            if (sn.IsValid())
            {
                if (sn.y < nodeLocation.y)
                {
                    if (IsSpaceEmptyOnAndOverLocation(sn, 0, 0, nodeLocation.y - sn.y + 2))
                    {
                        managedArray.Add(new NeighbouringNode(sn, CostBetweenNeighbours(nodeLocation, sn)));
                    }
                }
                else
                {
                    managedArray.Add(new NeighbouringNode(sn, CostBetweenNeighbours(nodeLocation, sn)));
                }
            }
        }

        // We need free S and E to move SE.
        if ((spots & AvailableSpots.SE) == AvailableSpots.SE)
        {
            sn = NeighbourAt(nodeLocation, 1, -1, area);
            if (sn.IsValid())
            {
                if (sn.y < nodeLocation.y)
                {
                    if (IsSpaceEmptyOnAndOverLocation(sn, 0, 0, nodeLocation.y - sn.y + 2))
                    {
                        managedArray.Add(new NeighbouringNode(sn, CostBetweenNeighbours(nodeLocation, sn)));
                    }
                }
                else
                {
                    managedArray.Add(new NeighbouringNode(sn, CostBetweenNeighbours(nodeLocation, sn)));
                }
            }
        }

        // We need free S and W to move SW.
        if ((spots & AvailableSpots.SW) == AvailableSpots.SW)
        {
            sn = NeighbourAt(nodeLocation, -1, -1, area);
            if (sn.IsValid())
            {
                if (sn.y < nodeLocation.y)
                {
                    if (IsSpaceEmptyOnAndOverLocation(sn, 0, 0, nodeLocation.y - sn.y + 2))
                    {
                        managedArray.Add(new NeighbouringNode(sn, CostBetweenNeighbours(nodeLocation, sn)));
                    }
                }
                else
                {
                    managedArray.Add(new NeighbouringNode(sn, CostBetweenNeighbours(nodeLocation, sn)));
                }
            }
        }
        // This is the count of the whole array, so callers that reuse it must clear it first to
        // get only this node's neighbours.
        return managedArray.count;
    }

    /// <summary>
    /// Checks the blocks from location.y + 1 to location.y + heightsToTestAboveLocation - 1 in the
    /// offset column; the block at location.y itself is skipped. A test height of 1 or less checks
    /// nothing and returns true.
    /// </summary>
    bool IsSpaceEmptyOnAndOverLocation(PackedCoordinate location, int xoffset, int zoffset,
        int heightsToTestAboveLocation)
    {
        // Without a map, every space counts as empty.
        if (map == null) {
            return true;
        } else {
            int x = location.x + xoffset;
            int z = location.z + zoffset;
            for (int i = 1; i < heightsToTestAboveLocation; ++i)
            {
                DataBlock block = map.GetBlock(x, location.y + i, z);
                if (block.IsSolid()) return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Gets the nearest ledge in 'xoffset, zoffset' column to the limit of 'MaxFallDistance' height, the height, 
    /// the its bounded by (*+32 to have the top surface and the height of the block
    /// +1 in  to compensate for the player height is 1.5)
    ///   _|j j|_
    ///       |
    ///       |
    ///    _|   |_
    /// ___|     |___\
    /// i|__________|_ ___
    ///      (+32) +31    --> y
    ///   <-A->    <B>
    /// If this ledge is inside the radius MaxFallDistance (B) returns the ledge (i), otherwise not-found coordinate 
    /// (j & A not valid since they are outside the MaxfallDistance radius)
    /// Notice MaxFallDistance is measured in block heights so it has to be multiplied by ten (our block size) and that 
    /// +1 that compensate for the player height is not taken into account because the values ave being rounded.
    /// </summary>
    PackedCoordinate NeighbourAt(PackedCoordinate location, int xoffset, int zoffset, ConstrainedArea area)
    {
        int x = location.x + xoffset;
        int z = location.z + zoffset;

        // Columns outside the given area are never reachable, which is how callers confine a
        // search.
        if (!area.Contains(x, z))
        {
            return PackedCoordinate.InvalidCoordinate;
        }
        int cLimit = location.y + 1; // The +1 takes into accounts the player height: playerHeight / blockSize
        // Because ledges are sorted upward, the last ledge at or under cLimit is the highest
        // reachable one; lower ledges in the same column are never returned.
        int closestY = -1;
        var ledges = columns[x, z];
        for (int i = 0; i < ledges.Count; i++)
        {
            if (ledges[i].y <= cLimit)
                closestY = ledges[i].y;
        }
        if (closestY == -1)
            return PackedCoordinate.InvalidCoordinate;
        // Trace with node y 10, so cLimit is 11. Ledges 4, 7 and 11 give 11, a step up with diff
        // 0. Ledges 4 and 7 give 7, diff 4, a drop of three, accepted. Ledges 4 and 6 give 6 with
        // diff 5, rejected.
        int diff = cLimit - closestY;
        if (diff >= MaxFallDistance)
            return PackedCoordinate.InvalidCoordinate;
        return new PackedCoordinate(x, closestY, z);
    }

    /// <summary>
    /// Calculates the direction enum depending of the xOffset and zOffset 
    /// </summary>
    AvailableSpots DirectionsFromOffsets(int xOffset, int zOffset)
    {
        // A zero offset adds no flag, so (0, 0) yields None.
        AvailableSpots directions = AvailableSpots.None;
        if (xOffset > 0)
        {
            directions |= AvailableSpots.East;
        }
        if (xOffset < 0)
        {
            directions |= AvailableSpots.West;
        }
        if (zOffset > 0)
        {
            directions |= AvailableSpots.North;
        }
        if (zOffset < 0)
        {
            directions |= AvailableSpots.South;
        }
        return directions;
    }

    /// <summary>
    /// Determines which nodes have as neighbours a node 'testingNode', this means that nodes will become its offspring in the pathfinding algorithm.
    /// </summary>
    bool AreConstrainedNeighbors(int xOffset, int zOffset, PackedCoordinate nodeLocation
        , PackedCoordinate neighbourTesting, ConstrainedArea area)
    {
        // Only the validity of the ledge NeighbourAt finds is used here; the height comparison and
        // the headroom test below use neighbourTesting.
        var sn = NeighbourAt(nodeLocation, xOffset, zOffset, area);

        if (sn.IsValid())
        {
            if (neighbourTesting.y < nodeLocation.y)
            {
                if (IsSpaceEmptyOnAndOverLocation(neighbourTesting, 0, 0, nodeLocation.y - neighbourTesting.y + 2))
                {
                    return true;
                }
            }
            else
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Function based on an algorithm based on table 4.3 section 4.7.2
    /// </summary> 
    bool IsConstrainedNeighbourAtDirection(int xOffset, int zOffset, PackedCoordinate nodeLocation,
        PackedCoordinate testingNode, ConstrainedArea area)
    {
        if (!LocationIsLedge(nodeLocation))
            return false;

        // A side direction needs one reachable step. A diagonal needs the x step, the z step and
        // the diagonal step, checked in that order and stopping at the first failure, like the
        // corner rule in ConstrainedNeighboursFor. Zero offsets give None and fall through to
        // false.
        switch (DirectionsFromOffsets(xOffset, zOffset))
        {
            case AvailableSpots.North:
            case AvailableSpots.East:
            case AvailableSpots.West:
            case AvailableSpots.South:
                return AreConstrainedNeighbors(xOffset, zOffset, nodeLocation, testingNode, area);
            case AvailableSpots.NE:
            case AvailableSpots.NW:
            case AvailableSpots.SE:
            case AvailableSpots.SW:
                bool xNeighborIsEmpty = AreConstrainedNeighbors(xOffset, 0, nodeLocation, testingNode, area);
                if (!xNeighborIsEmpty)
                    return false;
                bool zNeighborIsEmpty = AreConstrainedNeighbors(0, zOffset, nodeLocation, testingNode, area);
                if (!zNeighborIsEmpty)
                    return false;
                bool directionNeighborIsEmpty = AreConstrainedNeighbors(xOffset, zOffset, nodeLocation, testingNode, area);
                return directionNeighborIsEmpty;
        }
        return false;
    }

    /// <summary>
    /// Gets those neighbors that have in one of their possible paths our arrivalNode, so those neighbors will be candidates
    /// to be analyzed next to see if one of them could be the final path(they are the offspring of 'nodeLocation' node)
    /// </summary>
    public int InverseConstrainedNeighboursFor(PackedCoordinate nodeLocation, ManagedArray<NeighbouringNode> managedArray, ConstrainedArea area)
    {
        if (!LocationIsLedge(nodeLocation))
            return 0;
        // Candidates are the ledges in the eight surrounding columns from one block below the node
        // up to MaxFallDistance above it. This range is a coarse filter:
        // IsConstrainedNeighbourAtDirection then decides each candidate by testing the move from
        // the candidate back toward nodeLocation, with the offsets negated.
        int limitNeighbourHeight = nodeLocation.y - 1;
        int startIndex = nodeLocation.y + MaxFallDistance;
        //  nW N  nE
        //  W       E
        //  sW S  sE
        //  i2  nN i1
        //  |i5____i6 _|_ (i2 == nodeLocation.y) 
        //  î4__|_î3___| -> ( down direction (y))
        //     x                                                    
        // We go around 8 neighbours, but if we can reach via different path thanks to xoffset and zoffset,
        // we avoid them, since they're really faraway (we have to jump over a gap of ledgeless blocks)
        for (int xoffset = -1; xoffset <= 1; xoffset++)
        {
            for (int zoffset = -1; zoffset <= 1; zoffset++)
            {
                if (xoffset == 0 && zoffset == 0)
                    continue;
                int x = nodeLocation.x + xoffset;
                int z = nodeLocation.z + zoffset;

                bool xAndzOffsetInBounds = area.Contains(x, z);
                NeighbouringNode n = new NeighbouringNode();
                if (xAndzOffsetInBounds)
                {
                    var ledges = columns[x, z];
                    for (int i = 0; i < ledges.Count; i++)
                    {
                        int h = ledges[i].y;
                        if (limitNeighbourHeight <= h && h <= startIndex)
                        {
                            PackedCoordinate potentialOffspring = new PackedCoordinate(x, h, z);
                            bool isNeighbour = IsConstrainedNeighbourAtDirection(-xoffset, -zoffset, potentialOffspring, nodeLocation, area);
                            if (isNeighbour)
                            {
                                n.location = nodeLocation;
                                // Appended without clearing; the return value is the array's whole
                                // count, as in ConstrainedNeighboursFor.
                                managedArray.Add(new NeighbouringNode(potentialOffspring, CostBetweenNeighbours(nodeLocation, potentialOffspring)));
                            }
                        }
                    }
                }
            }
        }
        return managedArray.count;
    }

    /// <summary>
    /// True only when the column holds a ledge at exactly this y; columns outside the grid give
    /// false.
    /// </summary>
    public bool LocationIsLedge(PackedCoordinate nodeLocation)
    {
        if (!CoordinateIsOutOfBounds(nodeLocation.x, nodeLocation.z))
        {
            List<Ledge> ledgesList = columns[nodeLocation.x, nodeLocation.z];
            for (int i = 0; i < ledgesList.Count; i++)
            {
                if (ledgesList[i].y == nodeLocation.y)
                    return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the highest ledge at or below nodeLocation.y in its column; for example, y 10 with
    /// ledges 3, 8 and 12 gives 8. If no ledge lies at or below, the same x, y and z come back, as
    /// they do for a column outside the grid.
    /// </summary>
    public PackedCoordinate GetNearestFloorToLocation(PackedCoordinate nodeLocation)
    {
        if (!CoordinateIsOutOfBounds(nodeLocation.x, nodeLocation.z))
        {
            List<Ledge> ledgesList = columns[nodeLocation.x, nodeLocation.z];
            int height = nodeLocation.y;
            float min = float.MaxValue;
            for (int i = 0; i < ledgesList.Count; i++)
            {
                if (ledgesList[i].y <= nodeLocation.y)
                {
                    float d = nodeLocation.y - ledgesList[i].y;
                    if (d < min)
                    {
                        min = d;
                        height = ledgesList[i].y;
                    }
                }
            }
            return new PackedCoordinate(nodeLocation.x, height, nodeLocation.z);
        }
        return nodeLocation;
    }

    /// <summary>
    /// Builds the four points around a ledge through NeighbourAt over the whole map. The across
    /// offsets link origin and destination, and the down offsets and their negation give scan and
    /// antiscan on either side of the given ledge. isOriginSide says which end ledgeCoord is; the
    /// other end is found with the across offset or its negation. Any looked-up point can be the
    /// invalid coordinate.
    /// </summary>
    public LedgeGraph GetLedgeGraphForLedgeAt(bool isOriginSide, PackedCoordinate ledgeCoord,
        int acrossBorderOffsetX, int acrossBorderOffsetZ, int downBorderOffsetX, int downBorderOffsetZ)
    {
        LedgeGraph ledgeGraph = new LedgeGraph();

        if (isOriginSide) {
            ledgeGraph.origin = ledgeCoord;
            ledgeGraph.destination = NeighbourAt(ledgeGraph.origin, acrossBorderOffsetX, acrossBorderOffsetZ, FullMapArea);
            ledgeGraph.scan = NeighbourAt(ledgeGraph.origin, downBorderOffsetX, downBorderOffsetZ, FullMapArea);
            ledgeGraph.antiscan = NeighbourAt(ledgeGraph.origin, -downBorderOffsetX, -downBorderOffsetZ, FullMapArea);
        } else {
            ledgeGraph.destination = ledgeCoord;
            ledgeGraph.origin = NeighbourAt(ledgeGraph.destination, -acrossBorderOffsetX, -acrossBorderOffsetZ, FullMapArea);
            ledgeGraph.scan = NeighbourAt(ledgeGraph.destination, downBorderOffsetX, downBorderOffsetZ, FullMapArea);
            ledgeGraph.antiscan = NeighbourAt(ledgeGraph.destination, -downBorderOffsetX, -downBorderOffsetZ, FullMapArea);
        }

        return ledgeGraph;
    }

    /// <summary>
    /// The last ledge is the highest because columns are filled bottom to top; -1 means the column
    /// is outside the grid or has no ledge.
    /// </summary>
    public int GetLargestYForColumn(int x, int z)
    {
        if (CoordinateIsOutOfBounds(x, z))
            return -1;
        int count = columns[x, z].Count;
        if (count == 0)
            return -1;
        return columns[x, z][count - 1].y;
    }

    public int GetMaxXLedgeAvailable()
    {
        return maxXLedgeAvailable;
    }

    public int GetMaxZLedgeAvailable()
    {
        return maxZLedgeAvailable;
    }

    /// <summary>
    /// Picks a random column in the area and a random ledge in it. It returns the invalid
    /// coordinate instead of retrying when the column is off the grid or empty, so callers may need
    /// to loop.
    /// </summary>
    public PackedCoordinate GetRandomLedgeInsideArea(ConstrainedArea area)
    {
        int x = UnityEngine.Random.Range(area.minX, area.maxX);
        int z = UnityEngine.Random.Range(area.minZ, area.maxZ);
        if (CoordinateIsOutOfBounds(x, z))
            return PackedCoordinate.InvalidCoordinate;
        var availableLedges = columns[x, z];
        if (availableLedges.Count == 0)
            return PackedCoordinate.InvalidCoordinate;
        int index = UnityEngine.Random.Range(0, availableLedges.Count);
        return new PackedCoordinate(x, availableLedges[index].y, z);
    }

    #region Comparisons

    public int CreateChecksum()
    {
        return QuickCreateChecksum();
    }

    public int QuickCreateChecksum()
    {
        return 0;
    }

    /// <summary>
    /// Creates a numeric unique id based on the ledges' positions in the world
    /// </summary>
    public int SlowCreateChecksum()
    {
        int unique = 1913;
        int colsX = columns.GetLength(0);
        int colsZ = columns.GetLength(1);
        for (int x = 0; x < colsX; x++) {
            for (int z = 0; z < colsZ; z++) {
                List<Ledge> ledges = columns[x, z];
                int ledgesCount = ledges.Count;
                for (int l = 0; l < ledgesCount; l++) {
                    // Each ledge adds y * (419 + x) * (1021 + z); one ledge at y 4 in column 0,0
                    // gives 1913 + 4 * 419 * 1021 = 1713109. As a sum it does not depend on
                    // visiting order, and on large maps it wraps around int in C#'s default
                    // unchecked context.
                    unique += ledges[l].y * (419 + x) * (1021 + z); // Formula to make a different column refer to a different height more than one
                }
            }
        }
        return unique;
    }

    /// <summary>
    /// Writes a header with the grid size, then one line per column as 'x, z: ' followed by each
    /// ledge height and ', '; the output grows with the number of ledges.
    /// </summary>
    public string ToText()
    {
        StringBuilder sb = new StringBuilder();
        int colsX = columns.GetLength(0);
        int colsZ = columns.GetLength(1);
        sb.AppendFormat("Ledge Finder has {0} * {1} columns\n", colsX, colsZ);
        for (int x = 0; x < colsX; x++) {
            for (int z = 0; z < colsZ; z++) {
                List<Ledge> ledges = columns[x, z];
                int ledgesCount = ledges.Count;
                sb.AppendFormat("{0}, {1}: ", x, z);
                for (int l = 0; l < ledgesCount; l++) {
                    sb.AppendFormat("{0}, ", ledges[l].y);
                }
                sb.AppendLine();
            }
        }
        return sb.ToString();
    }

    #endregion

    #region IEquatable

    /// <summary>
    /// CreateChecksum returns QuickCreateChecksum's value of 0, so all finders hash alike and
    /// Equals does the real comparing.
    /// </summary>
    public override int GetHashCode()
    {
        return CreateChecksum();
    }

    public override bool Equals(object obj)
    {
        // A non-LedgeFinder argument becomes null through the as cast and so compares unequal.
        return this.Equals(obj as LedgeFinder);
    }

    public bool Equals(LedgeFinder other)
    {
        if (other == null)
            return false;

        // Special case: If both are null, consider equal
        // Numbers are different, not equal
        // Less columns, not equal
        int count = 0;
        if (this.columns == null)
            count++;
        if (other.columns == null)
            count++;
        if (count == 2)
            return true;
        // Compares grid dimensions first, then each column's ledge count, then each ledge with
        // Ledge.Equals in list order, returning false at the first difference.
        int colsX = this.columns.GetLength(0);
        if (other.columns.GetLength(0) != colsX)
            return false;
        int colsZ = this.columns.GetLength(1);
        if (other.columns.GetLength(1) != colsZ)
            return false;

        // Looping is the expensive part
        for (int x = 0; x < colsX; x++) {
            for (int z = 0; z < colsZ; z++) {
                List<Ledge> ledges = this.columns[x, z];
                List<Ledge> otherLedges = other.columns[x, z];
                int ledgesCount = ledges.Count;
                // Less ledges
                if (ledgesCount != otherLedges.Count)
                    return false;
                for (int l = 0; l < ledgesCount; l++) {
                    // Single ledge is different
                    if (!ledges[l].Equals(otherLedges[l]))
                        return false;
                }
            }
        }

        return true;
    }

    #endregion

    /// <summary>
    /// Checks against the grid dimensions only, not against any ConstrainedArea.
    /// </summary>
    bool CoordinateIsOutOfBounds(int x, int z)
    {
        return x < 0 || z < 0 || x >= columns.GetLength(0) || z >= columns.GetLength(1);
    }

    /// <summary>
    /// Clears partOfBorder on every ledge in the inclusive rectangle startX..endX by startZ..endZ
    /// and returns how many ledges were visited, flagged or not. Both corners must be inside the
    /// grid or ArgumentOutOfRangeException is thrown. A start greater than its end leaves the loops
    /// empty and returns 0.
    /// </summary>
    public int ClearBorderFlagForArea(int startX, int startZ, int endX, int endZ)
    {
        int count = 0;
        if (CoordinateIsOutOfBounds(startX, startZ) || CoordinateIsOutOfBounds(endX, endZ))
            throw new ArgumentOutOfRangeException();
        for (int x = startX; x <= endX; x++) {
            for (int z = startZ; z <= endZ; z++) {
                List<Ledge> availableLedges = columns[x, z];
                for (int y = 0; y < availableLedges.Count; ++y) {
                    Ledge currentLedge = availableLedges[y];
                    currentLedge.partOfBorder = false;
                    // The changed ledge is stored back at its index so the list holds the cleared
                    // flag.
                    availableLedges[y] = currentLedge;
                    count++;
                }
            }
        }
        return count;
    }

    /// <summary>
    /// Returns a new list of every ledge in the inclusive rectangle, ordered by x, then z, then
    /// ascending y. It forms a single line only when the start and end share an x or a z.
    /// </summary>
    public List<PackedCoordinate> OldGetAllCoordinatesInLine(int startX, int startZ, int endX, int endZ)
    {
        if (CoordinateIsOutOfBounds(startX, startZ) || CoordinateIsOutOfBounds(endX, endZ))
            throw new ArgumentOutOfRangeException();
        List<PackedCoordinate> list = new List<PackedCoordinate>();
        for (int x = startX; x <= endX; x++) {
            for (int z = startZ; z <= endZ; z++) {
                List<Ledge> ledges = columns[x, z];
                for (int l = 0; l < ledges.Count; ++l) {
                    list.Add(new PackedCoordinate(x, ledges[l].y, z));
                }
            }
        }
        return list;
    }

    /// <summary>
    /// Gives the same output as OldGetAllCoordinatesInLine, written into the caller's buffer, which
    /// is cleared first so one array can be reused. The bounds are logged before the exception is
    /// thrown.
    /// </summary>
    public void GetAllCoordinatesInLine(int startX, int startZ, int endX, int endZ, ManagedArray<PackedCoordinate> coordinates)
    {
        if (CoordinateIsOutOfBounds(startX, startZ) || CoordinateIsOutOfBounds(endX, endZ))
        {
            Debug.LogErrorFormat("X: {0} / {1} MaxX:{4}; Z: {2} / {3} MaxZ:{5}",
                startX, endX, startZ, endZ, columns.GetLength(0), columns.GetLength(1));
            throw new ArgumentOutOfRangeException();
        }
        coordinates.Clear();
        for (int x = startX; x <= endX; x++) {
            for (int z = startZ; z <= endZ; z++) {
                List<Ledge> ledges = columns[x, z];
                for (int l = 0; l < ledges.Count; ++l) {
                    coordinates.Add(new PackedCoordinate(x, ledges[l].y, z));
                }
            }
        }
    }

    /// <summary>
    /// Walks from column x, z and returns the lowest ledge there without partOfBorder. West and
    /// East advance z up to endZ at a fixed x; North and South advance x up to endX at a fixed z.
    /// The ref arguments stay at the column where the ledge was found, so a caller that sets the
    /// flag with SetBorderFlagForVoxel resumes there; if the flag stays clear, the same ledge
    /// returns. At the end, x or z is one past its end and the invalid coordinate is returned.
    /// Columns are not bounds-checked.
    /// </summary>
    public PackedCoordinate NextLedgeUnassignedAsABorderInDirection(ref int x, ref int z
        , int endX, int endZ, BorderSide _direction)
    {
        switch (_direction) {
            case BorderSide.West:
            case BorderSide.East:
                while (z <= endZ) {
                    List<Ledge> ledges = this.columns[x, z];
                    for (int i = 0; i < ledges.Count; ++i) {
                        Ledge ledge = ledges[i];
                        if (!ledge.partOfBorder) {
                            return new PackedCoordinate(x, ledge.y, z);
                        }
                    }
                    z++;
                }
                break;
            case BorderSide.North:
            case BorderSide.South:
                while (x <= endX) {
                    List<Ledge> ledges = this.columns[x, z];
                    for (int i = 0; i < ledges.Count; ++i) {
                        Ledge ledge = ledges[i];
                        if (!ledge.partOfBorder) {
                            return new PackedCoordinate(x, ledge.y, z);
                        }
                    }
                    x++;
                }
                break;
        }
        return PackedCoordinate.InvalidCoordinate;
    }

    /// <summary>
    /// Flags the first ledge in the column with exactly this y and changes nothing if none matches.
    /// The column must be inside the grid, since it is not bounds-checked.
    /// </summary>
    public void SetBorderFlagForVoxel(PackedCoordinate nodeLocation)
    {
        List<Ledge> ledges = this.columns[nodeLocation.x, nodeLocation.z];
        for (int i = 0; i < ledges.Count; ++i) {
            if (ledges[i].y == nodeLocation.y) {
                Ledge ledge = ledges[i];
                ledge.partOfBorder = true;
                ledges[i] = ledge;
                return;
            }
        }

    }

    /// <summary>
    /// Euclidean distance between the two coordinates after ToVector3, so diagonal and vertical
    /// offsets cost more than a level side step.
    /// </summary>
    public float CostBetweenNeighbours(PackedCoordinate node1Loc, PackedCoordinate node2Loc)
    {
        return Vector3.Distance(node1Loc.ToVector3(), node2Loc.ToVector3());
    }

    #region Random
    /// <summary>
    /// Fills the eight direction slots for location, then asks TryGetRandomNeighbour for a slot
    /// near currentDirection, weighted by probabilities. If that slot is empty, it falls back to a
    /// uniformly chosen filled slot. Returns the invalid coordinate when no slot is filled.
    /// </summary>
    public PackedCoordinate GetRandomNeighbor(PackedCoordinate location, int currentDirection, float[] probabilities)
    {
        randomNeighboursBuffer.Clear();
        int count = FillRandomDirectionConstrainedNeighboursFor(location, randomNeighboursBuffer, FullMapArea);
        if (count > 0)
        {
            int goToNeighbour = TryGetRandomNeighbour(location, randomNeighboursBuffer, currentDirection, probabilities);
            if (goToNeighbour == -1)
            {
                // count equals the number of filled slots, and pick is decremented only on filled
                // ones, so the pick-th filled slot (counting from 0) wins. For example, filled
                // slots 0, 2 and 6 with pick 1 select slot 2.
                int pick = UnityEngine.Random.Range(0, count);
                for (int i = 0; i < randomNeighboursBuffer.count; i++)
                    if (randomNeighboursBuffer[i].IsValid() && pick-- == 0)
                        goToNeighbour = i;
            }
            return randomNeighboursBuffer[goToNeighbour];
        }
        else {
            return PackedCoordinate.InvalidCoordinate;
        }
    }

    /// <summary>
    /// Works like GetRandomNeighbor with fixed weights but no fallback: an empty chosen slot gives
    /// the invalid coordinate.
    /// </summary>
    public PackedCoordinate GetNeighborFromDirection(PackedCoordinate location, int currentDirection)
    {
        randomNeighboursBuffer.Clear();
        int count = FillRandomDirectionConstrainedNeighboursFor(location, randomNeighboursBuffer, FullMapArea);
        if (count > 0)
        {
            // The running totals reach 0.25 at index 3 and 1 at index 4. So the slot three steps
            // away is chosen about a quarter of the time, and otherwise the slot four steps away,
            // which is the opposite slot. A random value of exactly 0 picks offset 0.
            float[] probabilities = new[] { 0f, 0f, 0f, 0.25f, 0.75f };
            int goToNeighbour = TryGetRandomNeighbour(location, randomNeighboursBuffer, currentDirection, probabilities);
            if (goToNeighbour < 0)
                return PackedCoordinate.InvalidCoordinate;
            else
                return randomNeighboursBuffer[goToNeighbour];
        }
        else {
            return PackedCoordinate.InvalidCoordinate;
        }
    }

    /// <summary>
    /// 'TryGetARandomNeighbour' returns an testing node from the center node following a walk order.
    /// A -> B
    /// ^ __/
    /// |/ 
    /// C 
    /// IF the direction N of the center node was taken we can go to B or C, 
    /// The nodes that are still with less trial times are the neighbors, the center node neighbors, not the testing's one.
    /// Valid neighbors for B node are its neighbors, A and its own basically, and from A to B in this case.
    /// </summary>
    int TryGetRandomNeighbour(PackedCoordinate location, ManagedArray<PackedCoordinate> neighbours, int direction, float[] probs)
    {
        // probs: p(0),p(1),p(2),.... p(x) -> if x == 0 next direction will be in the same direction
        float randTemp = UnityEngine.Random.value;
        // probIncrement ends at the first index whose running total of probs reaches the random
        // value; for example, probs {0.5, 0.3, 0.2} and a value of 0.6 give 1. If the weights sum
        // to less than the value, it ends at probs.Length.
        int probIncrement = -1;
        float currentIncrement = 0;
        for (probIncrement = 0; probIncrement < probs.Length; probIncrement++) {
            currentIncrement += probs[probIncrement];
            if (randTemp <= currentIncrement) {
                break;
            }
        }
        int dir = direction;
        // The offset is added or subtracted with equal chance and wrapped once into 0..7. So
        // direction must be 0..7 and the offset at most 8 for the slot index to stay in range.
        if (UnityEngine.Random.value >= 0.5f) {
            dir = direction + probIncrement;
            if (dir > 7) {
                dir -= 8;
            }
        } else {
            dir = direction - probIncrement;
            if (dir < 0) {
                dir += 8;
            }
        }
        // -1 tells GetRandomNeighbor to fall back, while GetNeighborFromDirection treats it as no
        // neighbour.
        if (neighbours[dir].IsValid()) {
            return dir;
        } else {
            return -1;
        }
    }

    /// <summary>
    /// Sets managedArray to exactly eight slots, all invalid, then puts each reachable neighbour at
    /// a fixed index: 0 East, 1 SE, 2 South, 3 SW, 4 West, 5 NW, 6 North, 7 NE, running clockwise
    /// from east with +z at the top. Unlike ConstrainedNeighboursFor, a neighbour counts only if it
    /// is at most one block lower or higher, and diagonals still need both adjacent sides. Returns
    /// how many slots were filled.
    /// </summary>
    int FillRandomDirectionConstrainedNeighboursFor(PackedCoordinate nodeLocation, ManagedArray<PackedCoordinate> managedArray, ConstrainedArea area)
    {
        AvailableSpots spots = AvailableSpots.None;
        managedArray.count = 8;
        for (int i = 0; i < managedArray.count; i++)
            managedArray[i] = PackedCoordinate.InvalidCoordinate;
        int availableIndex = 0;

        var sn = NeighbourAt(nodeLocation, -1, 0, area);
        if (sn.IsValid())
        {
            // diff is how far the neighbour lies below the node. diff <= 1 drops anything more
            // than one block lower, and NeighbourAt allows at most one block up, so diff ranges
            // from -1 to 1 here.
            int diff = nodeLocation.y - sn.y;
            if (diff <= 1)
            {
                // diff + 1f > 1f holds only for diff 1, a one-block drop. That drop needs the two
                // blocks above the lower ledge, sn.y + 1 and sn.y + 2, to be non-solid; level and
                // higher neighbours are taken directly.
                if (diff + 1f > 1f) {
                    if (IsSpaceEmptyOnAndOverLocation(sn, 0, 0, 3))
                    {
                        managedArray[4] = sn;
                        spots |= AvailableSpots.West;
                        availableIndex++;
                    }
                }
                else {
                    managedArray[4] = sn;
                    spots |= AvailableSpots.West;
                    availableIndex++;
                }
            }
        }

        // The other sides and the diagonals repeat the west test, differing only in offset, slot
        // and flag.
        sn = NeighbourAt(nodeLocation, 1, 0, area);
        if (sn.IsValid())
        {
            int diff = nodeLocation.y - sn.y;
            if (diff <= 1)
            {
                if (diff + 1f > 1f) {
                    if (IsSpaceEmptyOnAndOverLocation(sn, 0, 0, 3))
                    {
                        managedArray[0] = sn;
                        spots |= AvailableSpots.East;
                        availableIndex++;
                    }
                }
                else {
                    managedArray[0] = sn;
                    spots |= AvailableSpots.East;
                    availableIndex++;
                }
            }
        }

        sn = NeighbourAt(nodeLocation, 0, -1, area);
        if (sn.IsValid())
        {
            int diff = nodeLocation.y - sn.y;
            if (diff <= 1)
            {
                if (diff + 1f > 1f) {
                    if (IsSpaceEmptyOnAndOverLocation(sn, 0, 0, 3))
                    {
                        managedArray[2] = sn;
                        spots |= AvailableSpots.South;
                        availableIndex++;
                    }
                }
                else {
                    managedArray[2] = sn;
                    spots |= AvailableSpots.South;
                    availableIndex++;
                }
            }
        }

        sn = NeighbourAt(nodeLocation, 0, 1, area);
        if (sn.IsValid())
        {
            int diff = nodeLocation.y - sn.y;
            if (diff <= 1)
            {
                if (diff + 1f > 1f) {
                    if (IsSpaceEmptyOnAndOverLocation(sn, 0, 0, 3))
                    {
                        managedArray[6] = sn;
                        spots |= AvailableSpots.North;
                        availableIndex++;
                    }
                }
                else {
                    managedArray[6] = sn;
                    spots |= AvailableSpots.North;
                    availableIndex++;
                }
            }
        }

        // Technique/Optimization from the link below
        // http://aigamedev.com/open/tutorial/clearance-based-pathfinding/
        // We need free N and E to move NE.
        if ((spots & AvailableSpots.NE) == AvailableSpots.NE)
        {
            sn = NeighbourAt(nodeLocation, 1, 1, area);
            if (sn.IsValid())
            {
                int diff = nodeLocation.y - sn.y;
                if (diff <= 1)
                {
                    if (diff + 1f > 1f) {
                        if (IsSpaceEmptyOnAndOverLocation(sn, 0, 0, 3))
                        {
                            managedArray[7] = sn;
                            availableIndex++;
                        }
                    }
                    else {
                        managedArray[7] = sn;
                        availableIndex++;
                    }
                }
            }
        }

        // We need free N and W to move NW.
        if ((spots & AvailableSpots.NW) == AvailableSpots.NW)
        {
            sn = NeighbourAt(nodeLocation, -1, 1, area);
            if (sn.IsValid())
            {
                int diff = nodeLocation.y - sn.y;
                if (diff <= 1)
                {
                    if (diff + 1f > 1f) {
                        if (IsSpaceEmptyOnAndOverLocation(sn, 0, 0, 3))
                        {
                            managedArray[5] = sn;
                            availableIndex++;
                        }
                    }
                    else {
                        managedArray[5] = sn;
                        availableIndex++;
                    }
                }
            }
        }

        // We need free S and E to move SE.
        if ((spots & AvailableSpots.SE) == AvailableSpots.SE)
        {
            sn = NeighbourAt(nodeLocation, 1, -1, area);
            if (sn.IsValid())
            {
                int diff = nodeLocation.y - sn.y;
                if (diff <= 1)
                {
                    if (diff + 1f > 1f) {
                        if (IsSpaceEmptyOnAndOverLocation(sn, 0, 0, 3))
                        {
                            managedArray[1] = sn;
                            availableIndex++;
                        }
                    }
                    else {
                        managedArray[1] = sn;
                        availableIndex++;
                    }
                }
            }
        }

        // We need free S and W to move SW.
        if ((spots & AvailableSpots.SW) == AvailableSpots.SW)
        {
            sn = NeighbourAt(nodeLocation, -1, -1, area);
            if (sn.IsValid())
            {
                int diff = nodeLocation.y - sn.y;
                if (diff <= 1)
                {
                    if (diff + 1f > 1f) {
                        if (IsSpaceEmptyOnAndOverLocation(sn, 0, 0, 3))
                        {
                            managedArray[3] = sn;
                            availableIndex++;
                        }
                    }
                    else {
                        managedArray[3] = sn;
                        availableIndex++;
                    }
                }
            }
        }
        return availableIndex;
    }

    /// <summary>
    /// Measures the yaw that turns +x onto forward. Unity's y angle grows clockwise seen from
    /// above, from east toward south, which matches the slot order of the neighbour buffer.
    /// </summary>
    public static int AnalogRotationTo8Direction(Vector3 forward)
    {
        var f = Quaternion.FromToRotation(Vector3.right, forward);
        float angle = f.eulerAngles.y;

        // The integer cast makes the divisor 22. For example, 100 degrees gives 100 / 22 = 4 and
        // (4 + 1) / 2 = 2, the south slot; 350 gives 15, then 8, which wraps to 0.
        int val = (int)angle / (int)directionalAngle;
        int finalVal = (val + 1) / 2;
        if (finalVal > 7) {
            finalVal = 0;
        }

        return finalVal;
    }
    /// <summary>
    /// Normalizes heading into 0..360 and splits it into 45-degree sectors centred on multiples of
    /// 45, counting clockwise from +z, into the same slot order as the neighbour buffer.
    /// </summary>
    public static int AnalogRotationTo8Direction(float heading)
    {
        while (heading < 0.0f)
        {
            heading += 360;
        }

        while (heading >= 360)
        {
            heading -= 360;
        }

        // Doubling and dividing by 90 gives 45-degree steps, and adding 45 centres them. Heading 0
        // gives 45 / 90 = 0 and (0 + 6) % 8 = 6, north. Heading 90 gives 225 / 90 = 2, then 0,
        // east. Heading 22.5 gives 90 / 90 = 1, then 7, NE.
        var largeHeading = Mathf.FloorToInt(heading * 2) + 45;
        int offset = largeHeading / 90;

        int a = (offset + 6) % 8;
        return a;
    }

    /// <summary>
    /// Maps a slot to a rotation with yaw yAngle and a one-degree tilt on x and z. x is +1 for
    /// slots 0, 1 and 7 and -1 for 3, 4 and 5. z is -1 for 1, 2 and 3 and +1 for 5, 6 and 7. Values
    /// outside 0..7 get slot 0's rotation.
    /// </summary>
    public static Quaternion SnappedRotationFrom8Direction(int direction, float yAngle)
    {
        switch (direction)
        {
            case 0:
                return Quaternion.Euler(1, yAngle, 0);
            case 1:
                return Quaternion.Euler(1, yAngle, -1);
            case 2:
                return Quaternion.Euler(0, yAngle, -1);
            case 3:
                return Quaternion.Euler(-1, yAngle, -1);
            case 4:
                return Quaternion.Euler(-1, yAngle, 0);
            case 5:
                return Quaternion.Euler(-1, yAngle, 1);
            case 6:
                return Quaternion.Euler(0, yAngle, 1);
            case 7:
                return Quaternion.Euler(1, yAngle, 1);
        }
        return Quaternion.Euler(1, yAngle, 0);
    }
    #endregion
}
