using FluentAssertions;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs the simulation forward numberOfStepsBeforeRewinding steps, rewinds to the next entry of
/// stepsToRewindTo, and then checks that every step it simulates again gives the checksum recorded
/// the first time.
/// </summary>
[CreateAssetMenu(fileName = "Rewind Integration Test Updater Settings",
            menuName = "Extenders/Updaters/Test/Rewind Integration Test",
            order = 1)]
public class RewindingIntegrationTestUpdate : UscxUpdater
{
    // If running a one-off test, you can turn on this flag in the editor to see detailed
    // checksums of every simulated item printed to the console at every pass.
    public bool logDetailedDiagnostics;

    // The steps that the simulation should rewind to in each pass
    public int[] stepsToRewindTo = new int[] { 0, 40, 13, 57, 116, 61, 99, 27 };


    // The number of steps to run between passes - also determines the maximum step in stepsToRewindTo.
    // E.g. if numberOfStepsBeforeRewinding = 100, then after every 100 simulation steps the sim
    // will rewind the next time in stepsToRewindTo.
    public int numberOfStepsBeforeRewinding = 100;

    // The number of steps the simulation should step in one Updater update. Setting this
    // to a higher number will throw Updaters off.
    public int stepsPerUpdate = 1;

    // Private variables
    private int stepsRemaining;
    /// <summary>
    /// Index into stepsToRewindTo. The test ends once every entry has been used, so the defaults
    /// give eight passes.
    /// </summary>
    private int pass;
    private bool testFailed;
    private bool testFinished;
    /// <summary>
    /// Indexed by the step number before stepping, so entry n is the checksum after simulating from
    /// step n.
    /// </summary>
    private List<int> worldStateChecksums;
    

    public override void SetupPrivateVariables()
    {
        stepsRemaining = numberOfStepsBeforeRewinding;
        pass = 0;
        testFailed = false;
        testFinished = false;
        worldStateChecksums = new List<int>();
        Debug.LogFormat("<color=#ffc070ff><b>Rewinding Integration Test Setup Private Variables</b></color>");
    }

    public override void ExtendedUpdate(UnifiedSimulationController controller)
    {
        // The result was already reported on the last pass, so later updates only ask the app to
        // quit.
        if (testFinished)
        {
            // Quitting the app prints the word "crash" to application log, because Quit() throws
            // an exception caught by unity. https://answers.unity.com/questions/1236265/how-do-i-quit-my-app.html
            Application.Quit();
            return;
        }

        for (int index = 0; index < stepsPerUpdate; index++)
        {
            DoStep();

            stepsRemaining--;
            if (stepsRemaining <= 0)
            {
                // Each pass ends with exactly one rewind, to the entry for that pass.
                int step = stepsToRewindTo[pass];

                RewindTo(step);

                if (++pass >= stepsToRewindTo.Length)
                {
                    if (testFailed)
                    {
                        IntegrationTest.Fail();
                    }
                    else
                    {
                        IntegrationTest.Pass();
                    }

                    // Still need to ensure the test stops running though!
                    testFinished = true;
                    
                    return;
                }

                stepsRemaining = numberOfStepsBeforeRewinding;
            }
        }
    }

    private void DoStep()
    {
        Simulation sim = ServiceLocator.simulation;
        int originalStep = sim.currentStep;

        sim.ManualStep();

        // Post-simulation
        int currentChecksum = sim.CreateChecksum();
        // Steps past the recorded range are appended and earlier ones are compared. After the
        // first pass records steps 0..99, a rewind to 40 compares steps 40..99 and appends steps
        // 100..139.
        int index = originalStep;
        if (worldStateChecksums.Count <= index)
        {
            Debug.LogFormat("Simulated step {0}; checksum is {1}\n{2}",
                originalStep, currentChecksum, GetFormattedChecksumsOfAllSimulatedItems(sim));
            worldStateChecksums.Add(currentChecksum);
        }
        else
        {
            Debug.LogFormat("Re-simulated step {0}; checksum is {1} (matches: {2})\n{3}",
                originalStep, currentChecksum, currentChecksum == worldStateChecksums[index], GetFormattedChecksumsOfAllSimulatedItems(sim));
            worldStateChecksums[index].Should().Be(currentChecksum);

            // To make us fail even if the test is stopped early, we need this here.
            if (worldStateChecksums[index] != currentChecksum)
            {
                // The flag keeps the failure for the final report even when the assertion above is
                // not what ends the run.
                testFailed = true;
            }
        }
    }

    private string GetFormattedChecksumsOfAllSimulatedItems(Simulation sim)
    {
        // Building per-item checksums is skipped unless asked for, which keeps the log short on
        // normal runs.
        if (logDetailedDiagnostics)
        {
            return sim.GetFormattedChecksumsOfAllSimulatedItems();
        }

        return string.Empty;
    }

    private void RewindTo(int targetStep)
    {
        Simulation sim = ServiceLocator.simulation;

        Debug.LogFormat("<color=red>Pass {1} done; Rewinding to step {0}</color>", targetStep, pass);
        // The second log prints sim.currentStep rather than targetStep, so the step actually
        // reached can be read from the log.
        sim.snapshotManager.GetCloserStepByRewinding(targetStep);
        Debug.LogFormat("<color=red>Pass {1} done; Rewound to step {0}</color>\n{2}",
            sim.currentStep, pass, GetFormattedChecksumsOfAllSimulatedItems(sim));
    }
}
