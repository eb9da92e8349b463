/*
 * Drives fake simulation steps against a StepSynchronizer and ChecksumVerifier, recording per-step
 * counts so a test can assert rewind and checksum behaviour. Tick asks the synchronizer whether a
 * rewind is needed, then always advances one step.
 */
using FluentAssertions;

public class FakeSimulation {

    public int currentStep;
    /// <summary>
    /// Indexed by step number, so steps must stay below 100 or the array access throws.
    /// </summary>
    public int[] NumberOfTimesStepIsDone = new int[100];
    public bool[] checksummed = new bool[100];

    public int player2InputCount;
    public int StepOfLastRequestForLocalInput;
    public int rewindTimes;

    public StepSynchronizer sync = new StepSynchronizer();
    public ChecksumVerifier verifier = new ChecksumVerifier( 20);

    public void Tick(){
        if( sync.DoINeedToRewind(currentStep, player2InputCount)){
            Rewind();
        }
        DoStep ();
    }

    public void DoStep(){
        NumberOfTimesStepIsDone[currentStep] +=1;
        StepOfLastRequestForLocalInput = currentStep;
        if (sync.ShouldSaveChecksum (currentStep)) {
            SaveChecksum (currentStep);
        } else {
            SaveFakeChecksum (currentStep);
        }
        currentStep++;
    }

    /// <summary>
    /// Replays from the synchronizer's rewind step back up to where it was. For example, at step 10
    /// with rewind target 6, DoStep runs for 6 to 9, adding one to each of those counts.
    /// </summary>
    public void Rewind(){
        rewindTimes++;
        var intendedStep = currentStep;
        currentStep = sync.StepToRewindTo ();
        while (currentStep < intendedStep) {
            DoStep ();
        }
    }

    /// <summary>
    /// Counts checksummed steps and asserts they form an unbroken prefix. Once an unchecksummed
    /// step is seen, any later checksummed step fails the assertion.
    /// </summary>
    public int ChecksumCount(){
        int count = 0;
        var reachedNotCheketSection = false;
        for (int i = 0; i < checksummed.Length; i++) {
            if (checksummed [i]) {
                count++;
                reachedNotCheketSection.Should ().BeFalse();
            } else {
                reachedNotCheketSection = true;
            }
        }
        return count;
    }

    public void SaveChecksum(int _currentStep){
        // Asserts that no step is checksummed twice, including after a rewind replays it.
        checksummed [_currentStep].Should ().BeFalse ();
        checksummed [_currentStep] = true;
    }

    void SaveFakeChecksum (int stepJustCompleted)
    {
        // The step number itself serves as the expected checksum.
        var expectedChecksum = stepJustCompleted;
        verifier.AddFakeChecksum (stepJustCompleted, expectedChecksum);
    }
}
