using UnityEngine;

[CreateAssetMenu(
    fileName = "Match Duration Change Initializer",
    menuName = "Extenders/Initializer/Tests/Match Duration Tests Initializer",
    order = 1)]
public class MatchDurationChangeInitializer : UscxInitializer
{
    public int newMatchDuration = 60;

    public override void Initialize(UnifiedSimulationController controller)
    {
        // Overwrites the global match length with the inspector value, 60 seconds by default.
        ServiceLocator.simulation.matchLengthInSeconds = newMatchDuration;
    }
}
