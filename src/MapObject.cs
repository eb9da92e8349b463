/*
 * Asset describing one map: chunk and block counts, block sets, raw data bytes and cluster data.
 */
using UnityEngine;

public class MapObject : ScriptableObject
{
    public Vector3 numChunks;
    public Vector3 numBlocks;
    public BlockSet[] blockSet;

    [HideInInspector]
    public byte[] data;



    public MapClusterData mapClusterData;

}
