/// <summary>
/// Login screen contract: the connection outcome, progress and update text, a forced-failure flag,
/// and login, achievement and leaderboard actions.
/// </summary>
public interface IHudLogin
{
    LoginMessages LoginMessages { get; set; }
    float progressSlider { get; }
    bool forceFailLogin { get; set; }
    string updatesText { get; }

    void OnLogin();
    void LoggedIn();
    void Achievement();
    void ShowLeaderboard();
}
