/*
 * Fixed-step updater that keeps map lighting off by calling AllowLights(false) on every simulation
 * step.
 */
using UnityEngine;

[CreateAssetMenu(
    fileName = "Lights Off Updater",
    menuName = "Extenders/Fixed Updaters/Test/Lights Off Updater",
    order = 1)]
public class LightsOffUpdater : UscxUpdater
{
    /// <summary>
    /// Cached from the service locator in SetupPrivateVariables, which must run before
    /// ExtendedUpdate.
    /// </summary>
    private Map map;

    public override void SetupPrivateVariables()
    {
        map = ServiceLocator.map;
    }

    public override void ExtendedUpdate(UnifiedSimulationController controller)
    {
        map.AllowLights(false);
    }
}
