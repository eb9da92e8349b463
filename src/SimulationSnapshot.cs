/// <summary>
/// Part of the opponent prediction
/// </summary>
public class SimulationSnapshot : Snapshot
{
    /// <summary>
    /// The step the snapshot was taken at, together with the stepper state of that step.
    /// </summary>
    public int step;
    public MultiStepperSnapshot mss;

    public SimulationSnapshot(int _step, MultiStepperSnapshot _mss)
    {
        step = _step;
        mss = _mss;
    }
}
