using System.Collections.Generic;
using UnityEngine;

public class StepSynchronizer
{
    //variable declares
    public bool allowDebugs = true;

    public int _p2InputCount;

    private int _p1InputCount;

    public int _lastStepWithBothInputs;

    public int _stepsPerformedWithAllData;

    public List<int> stepsThatCanBeJumped = new List<int>(); //these are steps with out of order inputs

    public List<int> stepsThatFakeChecksumWasCorrect = new List<int>();

    public StepSynchronizer()
    {
    }


    /// WARNING!!! The following three methods CANNOT BE INTERCHANGED!
    /// This is due to checksum confirmation, skipped steps, and setting of all the paramaters 
    /// including the stepToRewindTo level for Command Handler, otherwise the code will lockup.
    public bool DoINeedToRewind(int currentStep, int player2InputCount)
    {

        // The local count only grows; a step number below what was already seen never lowers it.
        _p1InputCount = Mathf.Max(_p1InputCount, currentStep + 1);
        _p2InputCount = player2InputCount;

        // Both counts are "number of steps", so the minimum is the first step not yet held by both
        // players.
        _lastStepWithBothInputs = Mathf.Min(_p2InputCount, _p1InputCount);

        CheckForSkippedSteps();

        //if the player is ahead of their counterpart, they need to change
        //the confirmed steps

        if (_stepsPerformedWithAllData == _lastStepWithBothInputs - 1 && _p2InputCount >= _p1InputCount) { return false; }

        return _lastStepWithBothInputs > _stepsPerformedWithAllData;
    }

    public int StepToRewindTo()
    {
        return _stepsPerformedWithAllData;
    }

    public bool ShouldSaveChecksum(int currentStep)
    {

        // Same growth rule as in DoINeedToRewind, so calling this first still records the step.
        if ((currentStep + 1) > _p1InputCount)
        {
            _p1InputCount = currentStep + 1;
        }

        _lastStepWithBothInputs = Mathf.Min(_p2InputCount, _p1InputCount);

        // This overwrites the confirmed count with the both-inputs count, without the checksum
        // check used elsewhere.
        _stepsPerformedWithAllData = _lastStepWithBothInputs;

        // True only while the step is below the count both players hold, e.g. step 4 with both
        // counts at 6.
        return _stepsPerformedWithAllData > currentStep;
    }

    public void UpdateLastStepWithBothInputsIfConfirmed(int step)
    {
        // A step past the next expected one is parked until the gap before it is filled.
        if (_stepsPerformedWithAllData < step) //Out of order input received
        {
            stepsThatCanBeJumped.Add(step);
        }
        else if (_stepsPerformedWithAllData == step)
        {
            // Steps below the confirmed count are ignored; only the next expected one advances it.
            _stepsPerformedWithAllData = _stepsPerformedWithAllData + 1;
            stepsThatFakeChecksumWasCorrect.Add(step);
            CheckForSkippedSteps();
        }
    }

    /// <summary>
    /// Drains parked steps that now follow on in order, e.g. confirmed 5 and parked {5,6,8} gives
    /// confirmed 7 and leaves {8}.
    /// </summary>
    private void CheckForSkippedSteps()
    {
        if (stepsThatCanBeJumped.Count <= 0) { return; } //no steps are out of order, exit function

        stepsThatCanBeJumped.Sort(); //sorts steps in order of ascending value

        

        int rangeToRemove = 0; //tracks number of steps that can be deleted from stepsThatCanBeJumped

        for (int i = 0; i < stepsThatCanBeJumped.Count; ++i)
        {
            if (_stepsPerformedWithAllData == stepsThatCanBeJumped[i])
            {
                _stepsPerformedWithAllData = _stepsPerformedWithAllData + 1;
                stepsThatFakeChecksumWasCorrect.Add(stepsThatCanBeJumped[i]);
                rangeToRemove++;
            }
            else if (stepsThatCanBeJumped[i] < _stepsPerformedWithAllData) { rangeToRemove++; } //already confirmed or duplicate, drop it
            else { break; } //once a non-sequential step is found, breaks for loop
        }

        if (rangeToRemove > 0) //at least one step could be removed from stepsThatCanBeJumped
        {
            stepsThatCanBeJumped.RemoveRange(0, rangeToRemove); //removes all sequential steps from list index 0 up
        }

    }

    /// <summary>
    /// Drops every parked step at or after the mismatch, since those confirmations rest on a wrong
    /// prediction.
    /// </summary>
    public void CancelSavedStepsBecausePredictionWasNotCorrect(int _stepOfMismatch)
    {
        if(stepsThatCanBeJumped.Count <= 0) { return; } // if there are no steps in this list, nothing to cancel

        stepsThatCanBeJumped.Sort(); //sorts by lowest index (index being the step number we have checksums recorded for)

        int size = stepsThatCanBeJumped.Count; //initial range is all steps we have jumped to
        for (int i = 0; i < stepsThatCanBeJumped.Count; ++i)
        {
            if ( stepsThatCanBeJumped[i] >= _stepOfMismatch) //if the step is the stepOfMismatch or is after it in the list
            {
                // size is the count before removal, so size-i covers the rest of the sorted list.
                stepsThatCanBeJumped.RemoveRange(i, size-i); //remove all subsequest steps
                break;
            }
        }
    }
}
