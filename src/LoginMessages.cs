/// <summary>
/// The outcome of a login attempt, held in IHudLogin.LoginMessages.
/// </summary>
public enum LoginMessages
{
    LoggedIn,
    CantConnect,
    Disconnected
}
