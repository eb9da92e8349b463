/// <summary>
/// Outcome of the player's last match; PostGameReward pays coins only for Win.
/// </summary>
public enum PlayerLastSessionResult
{
    Win,
    Lose
}
