/*
 * Defines the snapshot base types and SnapshotManager. The manager keeps a list of saved states
 * where slot k stands for step k times stepsPerSnapshot. It rewinds by restoring the nearest saved
 * slot at or before a wanted step, dropping later slots, then stepping forward again.
 */
using System;

/// <summary>
/// Base of every saved state; each Snapshotable restores from its own subclass.
/// </summary>
public abstract class Snapshot
{
}

public class NullSnapshot : Snapshot
{
}

public class SnapshotManager {
    int stepsPerSnapshot;
    /// <summary>
    /// Step of the last restored slot, or -1 before any rewind; Simulation reads it to avoid saving
    /// that slot again.
    /// </summary>
    public int lastStepRewoundTo { get; private set; }

    public SnapshotManager (int _snapshotFrequency,Steppable _objectToStep)
    {
        stepsPerSnapshot = _snapshotFrequency;
        objectToStep = _objectToStep;
        this.lastStepRewoundTo = -1;
    }

    Steppable objectToStep;

    System.Collections.Generic.List<Snapshot> snapshots
        = new System.Collections.Generic.List<Snapshot>();

    public void SaveSnapshot (int stepNumber)
    {
        // The step number is not stored; the slot is the list position, so saves must come in
        // order with no gaps.
        snapshots.Add (objectToStep.CreateSnapshot());
    }

    public int GetCloserStepByRewinding (int desiredStep)
    {
        // For example, 20 steps per snapshot and desired step 45 give slot 2 and step 40. With
        // only two slots saved, it restores slot 1 and step 20.
        int snapshotPosition = desiredStep / stepsPerSnapshot;

        int i = snapshotPosition * stepsPerSnapshot;
        this.lastStepRewoundTo = i;

        // If that slot was never saved, it falls back one slot. The returned step i is
        // adjusted to match the restored state. An empty list fails at the index.
        if (snapshots.Count <= snapshotPosition)
        {
            snapshotPosition--;
            i = snapshotPosition * stepsPerSnapshot;
            this.lastStepRewoundTo = i;
        }

        // Slots after the restored one are dropped, because stepping forward from it saves them
        // again.
        int removeLength = snapshots.Count - (snapshotPosition + 1);
        if (removeLength > 0)
            snapshots.RemoveRange (snapshotPosition + 1, removeLength);

        objectToStep.RestoreSnapshot (snapshots [snapshotPosition],i);

        return i;
    }

    public int GoToStep(int currentStep, int desiredStep, float dt)
    {
        int i = currentStep;
        if (desiredStep <= i)
        {
            i = GetCloserStepByRewinding(desiredStep);
        }

        // Runs steps i through desiredStep minus 1 and returns desiredStep.
        for (; desiredStep > i; i++)
        {
            objectToStep.Step(i, dt);
        }

        return i;
    }


    public int NewGoToStep (int currentStep, int desiredStep, float dt)
    {
        int i = currentStep;
        if (desiredStep <= i) 
        {
            i = GetCloserStepByRewinding (desiredStep);
        }

        for (; desiredStep > i; ) {

            // Unlike GoToStep, this saves any missing slot on the way and passes i plus 1 to Step;
            // going from 40 to 45 steps 41 through 45.
            if(i % stepsPerSnapshot == 0 && snapshots.Count <= i / stepsPerSnapshot)
            {
                SaveSnapshot(i);
            }
            i++;
            objectToStep.Step (i, dt);
        }

        return i;
    }

    public void RewindAndReturnToCurrentStep(int currentStep, int _desiredStep, float dt)
    {
        int actualStep = GetCloserStepByRewinding(_desiredStep);

        // Replays from the restored step up to, but not including, currentStep.
        for (int i= actualStep; i < currentStep; i++)
        {
            objectToStep.Step(i,dt);
        }
    }

    public int GetSnapShotsCount()
    {
        return snapshots.Count;
    }

}
