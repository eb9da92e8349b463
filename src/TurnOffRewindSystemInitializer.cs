using UnityEngine;

[CreateAssetMenu(
    fileName = "Turn Off Rewind Initializer",
    menuName = "Extenders/Initializer/Tests/Turn Off Rewind System",
    order = 1)]
public class TurnOffRewindSystemInitializer : UscxInitializer
{
    public override void Initialize(UnifiedSimulationController controller)
    {
        // Cancels the rewind system on the controller's client game, through its simulation
        // syncer, when the initializer runs.
        UnifiedNetworkClientGame clientGame = controller.clientGame;
        clientGame.simulationSyncer.CancelRewindSystem();
    }
}
