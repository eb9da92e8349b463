/// <summary>
/// Wraps an input source and records its input the first time each step beyond the last recorded
/// one is requested; asking again for an earlier step returns the stored input without querying the
/// source. Steps past capacity replay the last recorded input.
/// </summary>
public class InputRememberer : IInputSource
{
    readonly PlayerInput[] historicalInputs;
    readonly IInputSource realInputSource;
    int lastRecordedStep = -1;

    public InputRememberer(IInputSource _realInputSource, int _numberOfStepsToRemember)
    {
        realInputSource = _realInputSource;
        historicalInputs = new PlayerInput[_numberOfStepsToRemember];
    }

    public PlayerInput GetInput(int step)
    {
        if (step > historicalInputs.Length - 1)
        {
            return historicalInputs[lastRecordedStep];  // Future simulations will just replay the last recorded input
        }

        if (step > lastRecordedStep)
        {
            lastRecordedStep = step;
            // Copied because a source may reuse one object across steps.
            historicalInputs[lastRecordedStep] = new PlayerInput(realInputSource.GetInput(step));
        }

        if (step >= historicalInputs.Length)
        {
            return historicalInputs[historicalInputs.Length - 1];
        }

        return historicalInputs[step];
    }
}
