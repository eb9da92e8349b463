/*
 * Fixed-step updater that measures simulation steps per real second. StartCalculating resets the
 * counters and records the start time. Each ExtendedUpdate then counts one step until
 * maxStepsBeforeAverage is reached, which triggers StopCalculating. The static accessors go
 * through the single instance stored by SetupPrivateVariables, and they return 0 when none is set.
 */
using System;
using UnityEngine;

[CreateAssetMenu(
    fileName = "StepsPerSecondCalculator",
    menuName = "Extenders/Fixed Updaters/Test/Steps Per Second Calculator",
    order = 1)]
public class StepsPerSecondCalculator : UscxUpdater
{
    public int maxStepsBeforeAverage = 1000;

    /// <summary>
    /// The most recent SetupPrivateVariables call overwrites this, so only that instance is
    /// measured.
    /// </summary>
    private static StepsPerSecondCalculator s_instance;

    private int currentSteps;
    private int stepsPerSecondCalculated;

    private float startingTime;
    private float endingTime;

    private bool calculatingSteps;

    public override void SetupPrivateVariables()
    {
        s_instance = this;
        Reset();
    }

    private void Reset()
    {
        currentSteps = 0;
        stepsPerSecondCalculated = 0;
        calculatingSteps = false;
        startingTime = 0f;
        endingTime = 0f;
    }

    public override void ExtendedUpdate(UnifiedSimulationController controller)
    {
        if (calculatingSteps)
        {
            currentSteps += 1;
            if (currentSteps >= maxStepsBeforeAverage)
            {
                StopCalculating();
            }
        }
    }

    private void CalculateCurrentStepsPerSecond()
    {
        endingTime = Time.realtimeSinceStartup;
        float elapsed = endingTime - startingTime;
        // The result is truncated toward zero. For example, 1000 steps over 30 seconds gives 33.
        // Zero elapsed time gives 0.
        stepsPerSecondCalculated = elapsed > 0f ? (int)(currentSteps / elapsed) : 0;
    }

    public static void StartCalculating()
    {
        if (s_instance != null)
        {
            s_instance.Reset();
            s_instance.startingTime = Time.realtimeSinceStartup;
            s_instance.calculatingSteps = true;
        }
    }

    public static void StopCalculating()
    {
        if (s_instance != null)
        {
            s_instance.calculatingSteps = false;

            // The rate is only computed while it is still 0, so a second stop after a nonzero
            // result keeps the first value.
            if (s_instance.stepsPerSecondCalculated == 0)
            {
                s_instance.CalculateCurrentStepsPerSecond();
            }
        }
    }

    public static Int32 StepsPerSecondCalculated()
    {
        if (s_instance != null)
        {
            return s_instance.stepsPerSecondCalculated;
        }
        return 0;
    }

    public static Int32 StepsTakenForCalculation()
    {
        if (s_instance != null)
        {
            return s_instance.currentSteps;
        }
        return 0;
    }
}
