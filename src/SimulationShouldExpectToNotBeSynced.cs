/*
 * Integration test that, at stepToDoTest, asserts the verifier reports the game as out of sync
 * with no step in sync. Here, no step in sync means the last matching step is at or below 0. It
 * then passes.
 */
using FluentAssertions;
using UnityEngine;

/// <summary>
/// A variant of SimulatedNetworkShouldBeInSyncOrNot, but if we do not expect any syncing whatsoever 
/// </summary>

[CreateAssetMenu(fileName = "Simulated Network Should Never Be In Sync", menuName = "Extenders/Fixed Updaters/Test/Simulated Network Should Never Be In Sync", order = 1)]
public class SimulationShouldExpectToNotBeSynced : UscxUpdater {
    private bool hasSettedUp;

    private ChecksumVerifier verifier;
    public int stepToDoTest = 200;

    public override void SetupPrivateVariables() {
        hasSettedUp = false;
        // Seeding UnityEngine.Random with 1000 makes its draws the same on every run.
        Random.InitState(1000);
    }

    private void SetUpInFirstUpdate(UnifiedSimulationController controller) {
        var clientGame = controller.clientGame;
        verifier = clientGame.verifier;
        hasSettedUp = true;
    }

    public override void ExtendedUpdate(UnifiedSimulationController controller) {
        if (!hasSettedUp) {
            SetUpInFirstUpdate(controller);
        }

        // Checked only on the exact step. A failed assertion throws, so Pass is skipped.
        if (controller.sim.currentStep == stepToDoTest) {
            CheckEndSyncStat();
            IntegrationTest.Pass(controller.gameObject);
        }
    }

    private void CheckEndSyncStat() {
        verifier.GameIsInSync().Should().BeFalse();
        // Both -1 and 0 satisfy this check.
        verifier.LastStepInSync().Should().BeLessOrEqualTo(0);
    }
}
