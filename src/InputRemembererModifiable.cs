/// <summary>
/// Records a copy of the source's input the first time each new highest step is requested, and lets
/// callers overwrite any stored step or swap the source for steps not yet recorded.
/// </summary>
public class InputRemembererModifiable : IInputSource
{
    PlayerInput[] historicalInputs;
    IInputSource realInputSource;
    int lastRecordedStep = -1;

    public InputRemembererModifiable(IInputSource _realInputSource, int _numberOfStepsToRemember)
    {
        realInputSource = _realInputSource;
        historicalInputs = new PlayerInput[_numberOfStepsToRemember];
    }

    public PlayerInput GetInput(int step)
    {
        if (step > lastRecordedStep)
        {
            lastRecordedStep = step;
            historicalInputs[lastRecordedStep] = new PlayerInput(realInputSource.GetInput(step));
        }

        return historicalInputs[step];
    }

    public void SetInput(int _step, PlayerInput _input)
    {
        // Stores the given object itself, without copying it.
        historicalInputs[_step] = _input;
    }
    
    public void SetNewInputProvider(IInputSource _newRealInputSource)
    {
        realInputSource = _newRealInputSource;
    }
}
