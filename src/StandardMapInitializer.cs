/*
 * Chooses a map number from player prefs, from the network, or from the inspector value, and
 * reports it to Unity Analytics. It then loads that map from the map list and imports it with the
 * chosen loading algorithm. Light flags are applied to the imported map before its model and
 * cluster data are stored on the simulation.
 */
using UnityEngine;
using UnityEngine.Analytics;
using System.Collections.Generic;

[CreateAssetMenu(fileName = "StandardMapInitializer", menuName = "Extenders/Initializer/Standard Map Initializer", order = 1)]
public class StandardMapInitializer : UscxInitializer
{
    public enum MapSource
    {
        MapListUsingPlayerPrefs,
        MapFromNetwork,
        MapFromScriptableObject
    }

    public MapSource mapSourceMethod;
    [Tooltip("A list of all the maps we might want to load")]
    public MapList mapList;
    public BlockPalette palette;
    [Tooltip("The number of the map in the list. ex. '1' for Map 1.")]
    public int mapNumber = 1;
    public int unknownBlockId = 1;

    [Header("Testing tools")]
    public bool allowLights = true;
    public bool allowLightsRecalculate = true;

    public LoadingMapAlgorithm loadingTypeAlgorithm = LoadingMapAlgorithm.Coroutine;


    public override void Initialize(UnifiedSimulationController controller)
    {

        // MapFromScriptableObject matches neither branch, so the inspector's mapNumber is used
        // unchanged.
        if (mapSourceMethod == MapSource.MapListUsingPlayerPrefs)
        {
            // The stored Dev-Map key overrides mapNumber; without the key the current value stays.
            // The result is written back into the field, so a later call starts from it.
            mapNumber = PlayerPrefs.GetInt("Dev-Map", mapNumber);
        }
        else if (mapSourceMethod == MapSource.MapFromNetwork)
        {
            mapNumber = ServiceLocator.connectionManager.mapsPerLevel.mapToUse;
        }

        Debug.Log("MAP!!! " + mapNumber);
        Analytics.CustomEvent("LevelStarted", new Dictionary<string, object>
                                              {
                                                  { "mapNumber", mapNumber },
                                              });

        MapObject mapObjectToLoad = mapList.LoadMap(mapNumber);
        // The algorithm is set before ImportFromObject so that this import uses it.
        MapLoader.SetLoadAlgorithm(loadingTypeAlgorithm);
        Map map = MapLoader.ImportFromObject(mapObjectToLoad, palette.blockSet, unknownBlockId, allowLights);
        map.AllowLights(allowLights);
        map.AllowRecalculateLights(allowLightsRecalculate);

        controller.sim.map = map.model;
        controller.sim.mapClusterData = mapObjectToLoad.mapClusterData;
    }
}
