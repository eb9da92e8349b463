/*
 * Builds a ledge finder over the simulation's map and a cluster manager from it and the map
 * cluster data, and registers both on the service locator and the simulation.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "StandardPathFindingInitializer", menuName = "Extenders/Initializer/Standard Path Finding Initializer", order = 1)]
public class StandardPathFindingInitializer : UscxInitializer
{
    public int nodesToSearchPerUpdate = 30;

    public override void Initialize(UnifiedSimulationController controller)
    {
        // Needs map and mapClusterData already set on the simulation, as the map initializers do.
        ServiceLocator.ledgeFinder =  controller.sim.ledgeFinder = new LedgeFinder(controller.sim.map);
        ServiceLocator.clusterManager = controller.sim.clusterManager = new ClusterManager(ServiceLocator.ledgeFinder, controller.sim.mapClusterData);
        controller.sim.nodesToSearchPerUpdate = nodesToSearchPerUpdate;

        PlaceUnitsSystem placeUnitsSystem = new PlaceUnitsSystem(7f, 3, 4);
    }
}
