using UnityEngine;

namespace Player
{
    // "Map Baker" (debug scene): MapBaker bakes the cluster data of the maps of the shipped MapList into their MapObjects
    // (in memory), logging each map and "Baking of Cluster information finished".
    public static class MapBakerSetup
    {
        public static void Build()
        {
            BakingMapList list = ScriptableObject.CreateInstance<BakingMapList>();
            list.mapsToBake = Resources.Load<MapList>("MapList").maps;
            MapBaker baker = new GameObject("Map Baker").AddComponent<MapBaker>();
            baker.mapList = list;
            baker.palette = Resources.Load<BlockPalette>("Battle Block Palette");
        }
    }
}
