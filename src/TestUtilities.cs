/*
 * Helpers that build a MapModel from height strings and, from that model, a ClusterManager for
 * tests.
 */
using System;
using Object = UnityEngine.Object;

public static class TestUtilities
{
    public static MapModel InitializeMapModelFromHeights(string[] heights, Int32 width, Int32 length)
    {
        MapModel mapModel = new MapModel();
        for (int i = 0; i < heights.Length; i++)
        {
            // Only the first height string is saved to cells; the later ones are still loaded into
            // the same model.
            bool saveToCells = i == 0;
            mapModel.LoadFromHeightString(heights[i], width, length, saveToCells, 1);
        }

        return mapModel;
    }

    public static void InitializeClusterManagerFromHeights(string[] heights, 
                                                           int clusterLength, int clusterWidth, int clustersLong, int clustersWide,
                                                           out ClusterManager clusterManager)
    {
        // The map size is the cluster size times the cluster count. For example, clusters 8 long
        // with 4 of them give a length of 32.
        int length = clusterLength * clustersLong;
        int width = clusterWidth * clustersWide;

        MapModel model = InitializeMapModelFromHeights(heights, length, width);
        LedgeFinder ledgeFinder = new LedgeFinder(model);
        clusterManager = new ClusterManager(ledgeFinder, clusterLength, clusterWidth);
    }
}
