using UnityEngine;

[CreateAssetMenu(
    fileName = "Turn Off World Rebuilding Initializer",
    menuName = "Extenders/Initializer/Tests/Turn Off World Rebuilding",
    order = 1)]
public class TurnOffWorldRebuildingInitializer : UscxInitializer
{
    public override void Initialize(UnifiedSimulationController controller)
    {
        // Cancels world rebuilding on the global map manager when the initializer runs.
        ServiceLocator.mapManager.CancelWorldRebuilding();
    }
}
