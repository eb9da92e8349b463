/*
 * Polls the map on every fixed update and passes the integration test once the map reports it is
 * built, clearing isBuilt so the pass fires once per build.
 */
using UnityEngine;


[CreateAssetMenu(fileName = "MapBuilderFixedUpdater",
            menuName = "Extenders/Fixed Updaters/Test/Map Builder Fixed Updater",
            order = 1)]
public class MapBuilderFixedUpdater : UscxUpdater
{
    // Setup Private Variables is overridden
    public override void SetupPrivateVariables() { }

    public override void ExtendedUpdate(UnifiedSimulationController controller)
    {
        if (ServiceLocator.map.isBuilt)
        {
            IntegrationTest.Pass(controller.gameObject);
            ServiceLocator.map.isBuilt = false;
        }       
    }
}
