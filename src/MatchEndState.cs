/// <summary>
/// Result of a match from the local player's point of view.
/// </summary>
public enum MatchEndState
{
    StillInGame = 0,
    LocalWins,
    RemoteWins,
    Tie
}
