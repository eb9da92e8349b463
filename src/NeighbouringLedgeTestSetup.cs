/*
 * Loads a map from a MapObject, builds a LedgeFinder over it and checks LedgeFinder.NeighboursFor
 * against neighbours marked by block type in the map itself. Awake first scans every column for
 * its topmost non-ignored block and collects the columns whose block is a StartBlock. For each
 * start, it compares the 3 by 3 neighbourhood reported by the ledges with the surrounding columns
 * whose top block is ExpectedNeighbour. The test passes only when every start matches, and each
 * mismatching cell is logged as a warning.
 */
using DarkTonic.MasterAudio;
using FluentAssertions;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class NeighbouringLedgeTestSetup : MonoBehaviour
{
    public MapObject mapToLoad;
    public BlockPalette palette;
    
    private Map map;
    public LedgeFinder ledgeFinder;

    public int unknownBlockId = 1;
    /// <summary>
    /// These values are compared directly with block ids from the palette, so each marker block
    /// must use the matching id.
    /// </summary>
    public enum BlockType : int
    {
        NoBlock = 0,
        StartBlock = 3,
        ExpectedNeighbour = 1,
        ExpectedNonNeighbour = 2,
        IgnoredBlock = 4 // Blocks to prove we can see "under" things with LedgeFinder
    }
    
    private void Awake()
    {
        MapLoader.SetLoadAlgorithm(LoadingMapAlgorithm.OneStep);
        map = MapLoader.ImportFromObject(mapToLoad, palette.blockSet, unknownBlockId);
        ledgeFinder = new LedgeFinder(map.model);

        // Must run before the loop below, because it fills startBlocks.
        FindStartingNodes(true);

        Debug.LogFormat("Found {0} starting nodes", startBlocks.Count);
        int passCount = 0;
        for (int i = 0; i < startBlocks.Count; i++)
        {
            if (TestNeighboursStartingAt(startBlocks[i]))
            {
                passCount++;
            }
        }

        Debug.LogFormat("<color #0000ff> {0} of {1} tests pass </color>", passCount, startBlocks.Count);
        // When no start blocks are found, 0 equals 0 and the test passes.
        if (passCount == startBlocks.Count)
        {
            IntegrationTest.Pass();
        }
        else
        {
            IntegrationTest.Fail();
        }
    }

    /// <summary>
    /// startBlocks holds each start column's ledge location, with its block type in extra;
    /// allNeighbours accumulates ledge neighbours across every start tested.
    /// </summary>
    List<PackedCoordinate> startBlocks = new List<PackedCoordinate>();
    List<PackedCoordinate> allNeighbours = new List<PackedCoordinate>();
    public void FindStartingNodes(bool logGrid)
    {
        int numColumnsX = ledgeFinder.columns.GetLength(0);
        int numColumnsZ = ledgeFinder.columns.GetLength(1);

        StringBuilder sb = new StringBuilder();

        // In the logged grid, each row is one x value and each character is one z column.
        for (int x = 0; x < numColumnsX; x++)
        {
            for (int z = 0; z < numColumnsZ; z++)
            {
                PackedCoordinate topMostBlockLocation = GetTopMostSolidVoxel(x, z);
                BlockType blockType = (BlockType) topMostBlockLocation.extra;
                if (blockType == BlockType.StartBlock)
                {
                    startBlocks.Add(topMostBlockLocation);
                }
                sb.Append(CharacterForBlockType(blockType));
            }
            sb.AppendLine();
        }

        if (logGrid) Debug.Log(sb);
    }

    public void TestGridPosition(int voxelX, int voxelZ)
    {
        PackedCoordinate topMostBlockLocation = GetTopMostSolidVoxel(voxelX, voxelZ);
    }

    /// <summary>
    /// Walks the column's ledges from the last index down and takes the first whose block at the
    /// ledge's y - 1 is not IgnoredBlock. The returned coordinate carries the ledge's own y, with
    /// the block type in extra.
    /// </summary>
    PackedCoordinate GetTopMostSolidVoxel(int voxelX, int voxelZ)
    {
        // Return the top-most voxel from the topmost ledge
        if (voxelX >= 0 && voxelZ >= 0 && voxelX < ledgeFinder.columns.GetLength(0) && voxelZ < ledgeFinder.columns.GetLength(1))
        {
            List<Ledge> ledgesInColumn = ledgeFinder.columns[voxelX, voxelZ];

            for (int i = ledgesInColumn.Count - 1; i >= 0; i--)
            {
                int firstSolidYvoxelLocation = ledgesInColumn[i].y - 1;
                DataBlock dataBlock = map.model.GetBlock(voxelX, firstSolidYvoxelLocation, voxelZ);
                BlockType blockType = (BlockType) dataBlock.blockID;

                if (blockType != BlockType.IgnoredBlock)
                {
                    return new PackedCoordinate(voxelX, firstSolidYvoxelLocation+1, voxelZ, (int)blockType);
                }
            }
        }

        // Also reached for an in-range column that has no ledges or only ignored ones, giving type
        // NoBlock (0).
        return new PackedCoordinate(voxelX, 0, voxelZ, 0);      // Return the origin of the map if we're out of range
    }

    char CharacterForBlockType(BlockType b)
    {
        switch (b)
        {
            case BlockType.NoBlock:
                return ' ';
            case BlockType.StartBlock:
                return 'S';
            case BlockType.ExpectedNeighbour:
                return 'X';
            case BlockType.ExpectedNonNeighbour:
                return 'N';
            case BlockType.IgnoredBlock:
                return 'I';
            default:
                return '?';
        }
    }

    /// <summary>
    /// Takes a start location and tests the surrounding locations as to whether they functionally are neighbours to the start block 
    /// </summary>
    bool TestNeighboursStartingAt(PackedCoordinate startingLocation)
    {
        // Get the neighbouring blocks from the Ledges
        ManagedArray<NeighbouringNode> neighbours = new ManagedArray<NeighbouringNode>(9);
        int neighbourCountLedges = ledgeFinder.NeighboursFor(startingLocation, neighbours);
        for (int i = 0; i < neighbourCountLedges; i++)
        {
            allNeighbours.Add(neighbours[i].location);
        }

        // Compare the ledge results with the results from CheckDisplacementValues
        bool[,] neighboursFromLedges = new bool[3, 3];
        for (int i = 0; i < neighbourCountLedges; i++)
        {
            PackedCoordinate neighbourCoord = neighbours[i].location;
            // Offsets map to 0..2: from a start at (10,5), a neighbour at (11,4) sets cell [2,0].
            int xCheck = neighbourCoord.x - startingLocation.x + 1;
            int zCheck = neighbourCoord.z - startingLocation.z + 1;
            neighboursFromLedges[xCheck, zCheck] = true;
        }
        
        bool[,] neighbourComparison = new bool[3, 3];
        for (int zOffset = -1; zOffset <= 1; zOffset++)
        {
            for (int xOffset = -1; xOffset <= 1; xOffset++)
            {
                // Uses the same top-block rule as the start scan, so an ExpectedNeighbour under
                // IgnoredBlocks still counts.
                PackedCoordinate topMostBlockLocation = GetTopMostSolidVoxel(startingLocation.x + xOffset, startingLocation.z + zOffset);
                BlockType blockType = (BlockType) topMostBlockLocation.extra;
                if (blockType == BlockType.ExpectedNeighbour)
                {
                    neighbourComparison[xOffset + 1, zOffset + 1] = true;
                }
            }
        }
        
        bool result = true;
        for (int xOffset = 0; xOffset < 3; xOffset++)
        {
            for (int zOffset = 0; zOffset < 3; zOffset++)
            {
                // A single disagreeing cell fails this start, but checking continues so that every
                // mismatch is logged.
                if (neighbourComparison[xOffset, zOffset] != neighboursFromLedges[xOffset, zOffset])
                {
                    result = false;

                    PackedCoordinate topMostBlockLocation = GetTopMostSolidVoxel(startingLocation.x + xOffset - 1, startingLocation.z + zOffset - 1);
                    BlockType blockType = (BlockType) topMostBlockLocation.extra;

                    // The first two values are grid indices 0..2, not map coordinates; subtract 1
                    // from each to get the offset from the start.
                    Debug.LogWarningFormat("Difference found at: {0},{1} in test {2},{3}. ExpectedType: {4}, ActualType: {5}. Type: {6}",
                    xOffset, zOffset, startingLocation.x, startingLocation.z, neighbourComparison[xOffset, zOffset], neighboursFromLedges[xOffset, zOffset], blockType);
                }
            }
        }

        Debug.LogFormat("Test at ({0}, {1}) matches? {2}", startingLocation.x, startingLocation.z, result);
        return result;
    }
}
