/*
 * Editor asset listing maps; LoadMap takes a 1-based number, so map 1 is index 0.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "MapList", menuName = "Map List", order = 15)]
public class MapList : ScriptableObject
{
    public MapObject[] maps;

    public MapObject LoadMap(int mapNumber)
    {
        return maps[mapNumber - 1];
    }
}
