/*
 * An asset that holds the maps to bake and hands one out by index.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "BakingMapList", menuName = "Baking Map List", order = 15)]
public class BakingMapList : ScriptableObject
{
    public MapObject[] mapsToBake;

    public bool GetMapAndClusterData(int mapIndex, out MapObject map)
    {
        // When the index is past the end, for example index 3 of three maps, the method returns
        // false and sets map to null.
        if (mapIndex < mapsToBake.Length)
        {
            map = mapsToBake[mapIndex];
            return true;
        }

        map = null;
        return false;
    }
}
