/*
 * Imports a fixed map asset using the palette's block set, then stores the resulting map model and
 * the asset's cluster data on the simulation.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "FlatMapInitializer", menuName = "Extenders/Initializer/FlatMapInitializer", order = 1)]
public class FlatMapInitializer : UscxInitializer
{
    public MapObject mapToLoad;
    public BlockPalette palette;
    public int unknownBlockId = 1;


    public override void Initialize(UnifiedSimulationController controller)
    {
        Map map = MapLoader.ImportFromObject(mapToLoad, palette.blockSet, unknownBlockId, true);

        controller.sim.map = map.model;
        controller.sim.mapClusterData = mapToLoad.mapClusterData;

    }
}
