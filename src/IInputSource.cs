/// <summary>
/// Gives a player's input for a simulation step.
/// </summary>
public interface IInputSource
{
    PlayerInput GetInput(int step);
}
