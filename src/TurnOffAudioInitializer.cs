/*
 * Mutes the game by turning audio off through the global audio manager when the initializer runs.
 */
using UnityEngine;

[CreateAssetMenu(
    fileName = "Turn Off Audio Initializer",
    menuName = "Extenders/Initializer/Tests/Turn Off Audio",
    order = 1)]
public class TurnOffAudioInitializer : UscxInitializer
{
    public override void Initialize(UnifiedSimulationController controller)
    {
        ServiceLocator.audioManager.SetAudioOnOrOff(false);
    }
}
