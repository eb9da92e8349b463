/// <summary>
/// Returns one shared, externally set input each step, refreshing only its spell fields from the
/// spell service.
/// </summary>
public class ScriptableInputProvider : IInputSource
{
    public PlayerInput input = new PlayerInput();

    public PlayerInput GetInput(int step)
    {
        SpellMessage interfaceMessage = ServiceLocator.spellService.GetActiveSpellDataAndSendIt(step);
        input.spell = interfaceMessage.spellType;
        input.spellCurrentLevel = interfaceMessage.levelOfSpell;

        return input;
    }
}
