/// <summary>
/// Playlist for each moment of the game: menu, chest opening, gameplay and each match result.
/// </summary>
public enum PlaylistType
{
    MainMenu,
    ChestOpening,
    Gameplay,
    Win,
    Lose,
    Tie
}
