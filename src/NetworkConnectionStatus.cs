/// <summary>
/// Connection progress of a match finder, in order (Offline is 0; greater means further along).
/// </summary>
public enum NetworkConnectionStatus
{
    Offline = 0,
    ConnectedToMasterServer,
    ReadyToCreateOrJoinMatch,
    ConnectedToLobby,
    WaitingForOpponent,
    ReadyToStartMatch,
    CCU_LimitReached
}
