/*
 * Coroutine that, for each map in the bake list, loads the map and waits until its WorldBuilder
 * reports done. It then builds a LedgeFinder and an 8×8 ClusterManager and stores the resulting
 * cluster data back into that map's MapObject. mapIndex and success are fields, so OnGUI can show
 * progress while the coroutine runs. Awake must run first, because it creates the dark texture
 * that OnGUI's banner uses.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MapBaker : MonoBehaviour
{
    private ClusterManager clusterManager;
    [Tooltip("A list of all the maps we might want to load")]
    public BakingMapList mapList;
    public BlockPalette palette;
    public float waitBetweenMaps = 0.5f;
    public int unknownBlockId = 1;
    bool isBaking;

    int success;
    int mapIndex;

    GUIStyle currentStyle;
    Texture2D boxBG;
    double timeBeforeBake;
    double timeAfterBake;

    private void Awake()
    {
        // A 2×2 texture has four pixels, and all four are filled with black at 80% opacity.
        Color[] backgroundColor = new Color[4];
        Color customColor = new Color(0.0f, 0.0f, 0.0f, 0.8f);
        for (int i = 0; i < backgroundColor.Length; i++)
        {
            backgroundColor[i] = customColor;
        }

        boxBG = new Texture2D(2, 2);
        boxBG.SetPixels(backgroundColor);
        // Apply pushes the pixel changes to the texture so the GUI can draw it.
        boxBG.Apply();
    }

    public IEnumerator Start()
    {
        isBaking = true;
        success = 0;
   
        var map = null as Map;
        // Every map in the batch is loaded with the one-step algorithm.
        MapLoader.SetLoadAlgorithm(LoadingMapAlgorithm.OneStep);
        for (mapIndex = 0; mapIndex < mapList.mapsToBake.Length; mapIndex++)
        {
            Debug.LogFormat("Loading Map {0} for baking cluster information...", mapIndex);
            // The previous map's object is destroyed before the next one loads, so only one map is
            // in the scene at a time.
            if (map != null)
                Destroy(map.gameObject);

            MapObject mapToLoad;
            if (mapList.GetMapAndClusterData(mapIndex, out mapToLoad))
            {
                map = MapLoader.ImportFromObject(mapToLoad, palette.blockSet, unknownBlockId, light: true);
                if (map != null && map.model != null)
                {
                    // Counts maps that loaded with a model; the count rises before baking starts.
                    success += 1;

                    var wb = map.GetComponent<WorldBuilder>();
               
                    // Waits one frame per pass until the world is built, because the LedgeFinder
                    // reads map.model.
                    while (wb.isDone == false)
                    {
                        yield return 0;
                    }

                    LedgeFinder ledgeFinder = new LedgeFinder(map.model);

                    // The two timestamps bracket only the ClusterManager construction and the
                    // static assignment, so the logged time excludes loading and building the
                    // world.
                    timeBeforeBake = Time.realtimeSinceStartup;

                    clusterManager = new ClusterManager(ledgeFinder, 8, 8);
                    // Publishes the new clusters through a static field so
                    // ClusterBordersVisualizer can draw them.
                    ClusterBordersVisualizer.WorkingCluster = clusterManager;
                    timeAfterBake = Time.realtimeSinceStartup;
                    yield return 0;
                    double bakeTime = (timeAfterBake - timeBeforeBake);
                    Debug.LogFormat("Time To create CM data:[{0:N4}].\nCluster Data for Map[{1}] is: \n{2}", bakeTime, mapToLoad.name, clusterManager.ToString());
                    // Saving data into mapObject
                    mapToLoad.mapClusterData = new MapClusterData(
                        ClusterManager.CalculateChecksum(1, 8, 8),
                        8,
                        8,
                        clusterManager.GetClustersClone(),
                        clusterManager.westEastBorders.Clone() as BorderSet[,],
                        clusterManager.southNorthBorders.Clone() as BorderSet[,]);
                    // Array Clone gives the stored data new border arrays, separate from the
                    // ClusterManager's arrays. The 8, 8 passed to the checksum and the data must
                    // match the ClusterManager constructor's arguments.
                    Debug.LogFormat("ClusterData successfuly baked into mapObject with uniqueId = {0}", mapToLoad.mapClusterData.versionChecksum);
                 
                }
                else
                    Debug.LogWarning("An error ocurred while loading map or map.model.");
            }
            else
                Debug.LogWarningFormat("Unable to get Map{0} from mapsToBake List", mapIndex);
            // This pause runs after every map, including maps that failed to load.
            yield return new WaitForSeconds(waitBetweenMaps);
        }
        yield return 0;
        Debug.LogFormat("<color=green>Baking of Cluster information finished. MAPS On List: {0} MAPS successfully baked: {1}</color>", mapList.mapsToBake.Length, success);
        isBaking = false;
    }

    private void OnGUI ()
    {
        // The box style is rebuilt on each OnGUI call, using the texture made in Awake.
        currentStyle = new GUIStyle(GUI.skin.box);
        currentStyle.normal.background = boxBG; 
        // The banner spans the screen width and is 50 pixels tall, centred vertically; at a height
        // of 1080 its top is at 540 − 25 = 515.
        if (isBaking)
            GUI.Box(new Rect(0.0f, (Screen.height * 0.5f) - 25.0f, Screen.width, 50), string.Format("BAKING Map: [{0} / {1}] ", mapIndex, mapList.mapsToBake.Length), currentStyle);
        else if (success > 0)
            GUI.Box(new Rect(0.0f, (Screen.height * 0.5f) - 25.0f, Screen.width, 50), string.Format("BAKING FINISHED! Maps Successfully baked [{0}]", success), currentStyle);
    }
}
