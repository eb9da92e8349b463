/*
 * Integration test that checks sync state at one step. The first update stores the client game and
 * its checksum verifier. Each update passes early if the match result is not StillInGame. At
 * stepToDoTest it asserts one of two things. Either the game is in sync with a late enough
 * matching step, or the last in-sync step before the first desync equals the expected one.
 */
using FluentAssertions;
using UnityEngine;

[CreateAssetMenu(fileName = "Simulated Network Should (Not) Be In Sync", menuName = "Extenders/Fixed Updaters/Test/Simulated Network Should (Not) Be In Sync", order = 1)]
public class SimulatedNetworkShouldBeInSyncOrNot : UscxUpdater {
    /// <summary>
    /// Cleared in setup so the stored references are fetched again in the first update.
    /// </summary>
    private bool hasSettedUp;

    private ChecksumVerifier verifier;
    private UnifiedNetworkClientGame clientGame;
    public bool expectedToBeInSync = true;
    public int stepToDoTest = 400;

    [Tooltip("Only applies if we expect to be in sync")]
    public int minExpectedMatchingStep = 300;
    [Tooltip("Only applies if we expect to be out of sync")]
    public int expectedStepForDesync = 200;
    public bool testForBothSides = true;


    public override void SetupPrivateVariables() {
        hasSettedUp = false;
    }

    private void SetUpInFirstUpdate(UnifiedSimulationController controller) {
        clientGame = controller.clientGame;
        verifier = clientGame.verifier;
        hasSettedUp = true;
    }

    public override void ExtendedUpdate(UnifiedSimulationController controller) {
        if (!hasSettedUp) {
            Debug.Log("<color=orange> First set up</color>");
            SetUpInFirstUpdate(controller);
        }

        //If a win is detected, this test is not valid; just leaving
        if (clientGame.matchResultChecker.GetMatchResult() != MatchEndState.StillInGame)
        {
            // There is no return after Pass, so the step check below still runs in the same
            // update.
            IntegrationTest.Pass(controller.gameObject);
        }

        if (controller.sim.currentStep == stepToDoTest) {
            var side = controller.activeSide;
            CheckEndSyncStat();
            // With testForBothSides set, only a side above 0 calls Pass; side 0 still runs the
            // assertions.
            if (!testForBothSides || side > 0)
                IntegrationTest.Pass(controller.gameObject);
        }
    }

    private void CheckEndSyncStat() {
        if (expectedToBeInSync) {
            verifier.GameIsInSync().Should().BeTrue();
            // This is strictly greater: with the default of 300, a last matching step of exactly
            // 300 fails.
            verifier.LastStepInSync().Should().BeGreaterThan(minExpectedMatchingStep);
        }
        else if (!expectedToBeInSync) {
            verifier.LastStepInSyncBeforeFirstDesync().Should().Be(expectedStepForDesync);
        }
    }
}
