/// <summary>
/// The component on a ConnectionManager that connects to a server and owns the match finder.
/// </summary>
public interface ConnectionObject
{
    MatchFinder GetMatchFinder();
    ConnectionObjectType GetConnectionType();
    void InitializeAndConnectToServer();
    bool IsServerLimitReached();
    bool IsConnected();
    void DisconnectAndDestroy();
}
