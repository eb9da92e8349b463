/// <summary>
/// The game's screens; Unknown is listed first, so it is the default value.
/// </summary>
public enum GameScreen
{
    Unknown,
    MainMenu,
    Inventory,
    AiPlacement,
    Gameplay,
    Win,
    Lose,
    Tie
}
