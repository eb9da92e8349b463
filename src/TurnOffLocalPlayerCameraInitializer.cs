using UnityEngine;

[CreateAssetMenu(
    fileName = "Turn Off Local Player Camera Initializer",
    menuName = "Extenders/Initializer/Tests/Turn Off Local Player Camera",
    order = 1)]
public class TurnOffLocalPlayerCameraInitializer : UscxInitializer
{
    /// <summary>
    /// Turns off the local player's body components. A local player must already exist in the
    /// simulation when this runs.
    /// </summary>
    public override void Initialize(UnifiedSimulationController controller)
    {
        ServiceLocator.simulation.GetLocalPlayer().playerBody.TurnOffComponents();
    }
}
