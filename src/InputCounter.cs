/// <summary>
/// Counts how many entries from the start of a shared input array are real, meaning non-null and
/// not fake, stopping at the first gap.
/// </summary>
public class InputCounter
{
    private readonly PlayerInput[] inputs;
    private int countOfInputs; //contiguous

    public InputCounter(PlayerInput[] _inputs)
    {
        inputs = _inputs;
    }

    public int CountOfContiguousInputs()
    {
        // Resumes from the cached count, so earlier entries are not checked again.
        for(int i = countOfInputs; i < inputs.Length; i++)
        {
            if (inputs[i] != null && !inputs[i].fake)
            {
                countOfInputs++;
            }
            else
            {
                return countOfInputs;
            }
        }
        
        return countOfInputs;
    }
}
