/*
 * A serializable snapshot of a map's cluster grid and its two border grids. The constructor
 * flattens each 2D array into a one-dimensional field and records that array's two dimensions. The
 * Get...Copy methods rebuild 2D arrays from those stored pairs, so each flattened array must stay
 * in step with its dimensions.
 */
using System;

[Serializable]
public class MapClusterData
{
    public UInt32 versionChecksum;

    [ReadOnly]
    public int clusterSizeX;
    [ReadOnly]
    public int clusterSizeZ;

    [ReadOnly]
    public int clusterGridX;
    [ReadOnly]
    public int clusterGridZ;
    /// <summary>
    /// HideInInspector keeps the large flattened array out of the Unity inspector while it is still
    /// serialized.
    /// </summary>
    [UnityEngine.HideInInspector]
    public Cluster[] flattenedClusters;

    [ReadOnly]
    public int westEastX;
    [ReadOnly]
    public int westEastZ;
    [UnityEngine.HideInInspector]
    public BorderSet[] flattenedWestEastBorders;

    [ReadOnly]
    public int southNorthX;
    [ReadOnly]
    public int southNorthZ;
    [UnityEngine.HideInInspector]
    public BorderSet[] flattenedSouthNorthBorders;

    public MapClusterData(UInt32 _uniqueId, int _clusterSizeX, int _clusterSizeZ,
        Cluster[,] clusters, BorderSet[,] westEastBorders, BorderSet[,] southNorthBorders)
    {
        versionChecksum = _uniqueId;
        clusterSizeX = _clusterSizeX;
        clusterSizeZ = _clusterSizeZ;

        // A 4 by 3 cluster grid gives clusterGridX 4 and clusterGridZ 3, and GetClustersCopy later
        // rebuilds a 4 by 3 array from them.
        clusterGridX = clusters.GetLength(0);
        clusterGridZ = clusters.GetLength(1);

        westEastX = westEastBorders.GetLength(0);
        westEastZ = westEastBorders.GetLength(1);

        southNorthX = southNorthBorders.GetLength(0);
        southNorthZ = southNorthBorders.GetLength(1);

        flattenedClusters = clusters.ToOneDimensionArray();
        flattenedWestEastBorders = westEastBorders.ToOneDimensionArray();
        flattenedSouthNorthBorders = southNorthBorders.ToOneDimensionArray();
    }

    public MapClusterData(MapClusterData _other)
    {
        versionChecksum = _other.versionChecksum;
        clusterSizeX = _other.clusterSizeX;
        clusterSizeZ = _other.clusterSizeZ;

        clusterGridX = _other.clusterGridX;
        clusterGridZ = _other.clusterGridZ;

        westEastX = _other.westEastX;
        westEastZ = _other.westEastZ;

        southNorthX = _other.southNorthX;
        southNorthZ = _other.southNorthZ;

        // Cloning gives this object new arrays, so replacing an element in one object's arrays
        // leaves the other's alone. If the source arrays are null, this throws, so IsValid can be
        // checked first.
        flattenedClusters = _other.flattenedClusters.Clone() as Cluster[];
        flattenedWestEastBorders = _other.flattenedWestEastBorders.Clone() as BorderSet[];
        flattenedSouthNorthBorders = _other.flattenedSouthNorthBorders.Clone() as BorderSet[];
    }
    
    /// <summary>
    /// Each call builds a new 2D array from the flattened data and its stored dimensions.
    /// </summary>
    public Cluster[,] GetClustersCopy()
    {
        return flattenedClusters.ToTwoDimensionalArray(clusterGridX, clusterGridZ);
    }
    
    public BorderSet[,] GetWestEastBordersCopy()
    {
        return flattenedWestEastBorders.ToTwoDimensionalArray(westEastX, westEastZ);
    }
    
    public BorderSet[,] GetSouthNorthBordersCopy()
    {
        return flattenedSouthNorthBorders.ToTwoDimensionalArray(southNorthX, southNorthZ);
    }

    /// <summary>
    /// Checks only that all three arrays exist, not that their lengths match the stored dimensions.
    /// </summary>
    public bool IsValid()
    {
        return (flattenedClusters != null) && (flattenedWestEastBorders != null) && (flattenedSouthNorthBorders != null);
    }
}
