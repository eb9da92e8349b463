/// <summary>
/// What the main menu is showing a reward for.
/// </summary>
public enum TypeOfReward
{
    None,
    AfterMatch,
    Chest
}
