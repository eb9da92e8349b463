/// <summary>
/// A player input named in a movement test step.
/// </summary>
public enum Inputs
{
    Forward,
    Backward,
    Right,
    Left,
    Jump,
    TurnRight,
    TurnLeft,
    TurnUp,
    TurnDown,
    Fire,
    Nothing
}
