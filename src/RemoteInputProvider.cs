/// <summary>
/// Stores inputs received for a remote player by step and serves them to the simulation. A step
/// with no received input is filled and marked fake, as a copy of the previous step's input if
/// there is one, otherwise a default input; SetInput later replaces it with a real copy, and
/// SetPredictionInputToTrue keeps a prediction as real. An InputCounter shares the array to count
/// real steps from zero.
/// </summary>
public class RemoteInputProvider : IInputSource
{
    PlayerInput[] historicalInputs;

    InputCounter counter;
    int lastStepWhereWeGotInput = 1;

    public RemoteInputProvider(int _numberOfStepsToRemember)
    {
        historicalInputs = new PlayerInput[_numberOfStepsToRemember];       
        counter = new InputCounter(historicalInputs);
    }
    
    public PlayerInput GetInput(int step)
    {
        if (step > historicalInputs.Length - 1)
        {
            return historicalInputs[historicalInputs.Length - 1];
        }
        else
        {
            if (historicalInputs[step] != null)
            {
                return historicalInputs[step];
            }
            else
            {
                if(step > 0 && historicalInputs[step - 1] != null)
                {
                    // The prediction is stored, so later reads of this step return the same object
                    // until real input overwrites it.
                    historicalInputs[step] = new PlayerInput(historicalInputs[step - 1]);
                    historicalInputs[step].fake = true;
                    return historicalInputs[step];
                }
                else
                {
                    PlayerInput basicNullInput = new PlayerInput();
                    basicNullInput.fake = true;
                    historicalInputs[step] = basicNullInput;
                    return historicalInputs[step];
                }
            }
        }
    }

    public void SetInput(int step, PlayerInput input)
    {
        //Check bounds
        if (step >= historicalInputs.Length)
            step = historicalInputs.Length - 1;
        else
        {
            historicalInputs[step] = new PlayerInput(input);
            historicalInputs[step].fake = false;
        }

        if (step > lastStepWhereWeGotInput)
        {
            lastStepWhereWeGotInput = step;
        }
                
        // Spells are cast through the spell service as soon as their input arrives, tagged with
        // its step.
        if (input.spell != SpellType.None)
        {
            SpellMessage messageData = new SpellMessage(input.spell, step, input.spellCurrentLevel);
            ServiceLocator.spellService.CastRemoteSpell(messageData);
        }
    }
    
    public int GetNumberOfContiguousInputs()
    {
        return counter.CountOfContiguousInputs();
    }

    public void SetPredictionInputToTrue(int step)
    {
        historicalInputs[step].fake = false;

        if (step > lastStepWhereWeGotInput)
        {
            lastStepWhereWeGotInput = step;
        }
        
    }
    
    public PlayerInput GetLastInputGotten()
    {
        // Reads the slot just before lastStepWhereWeGotInput; if empty, falls back to step 0's
        // input.
        if(historicalInputs[lastStepWhereWeGotInput - 1] != null)
        {
            return historicalInputs[lastStepWhereWeGotInput - 1];
        }
        else
        {
            return GetInput(0);
        }
    }

    public PlayerInput[] GetArrayOfInputs()
    {
        // Returns the live array, so a caller's changes show up here and in the counter.
        return historicalInputs;
    }
}
