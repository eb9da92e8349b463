/*
 * Contract for finding a two-player room and tracking connection state; System supplies the Action
 * type of the disconnect callbacks.
 */
using System;

/// <summary>
/// Finds or creates a room for a client game and reports the connection progress.
/// </summary>
public interface MatchFinder
{
    NetworkConnectionStatus GetNetworkConnectionStatus();
    void SetConnectionStatus(NetworkConnectionStatus _newStat);
    /// <summary>
    /// MatchFlowControlExtended keeps waiting in its first state until this returns exactly 2.
    /// </summary>
    int playerCount();
    /// <summary>
    /// Callbacks for the whole connection and for the other player leaving are registered
    /// separately, each with its own unregister.
    /// </summary>
    void RegisterToOnDisconnect(Action OnDisconnectCallback);
    void UnregisterToOnDisconnect(Action OnDisconnectCallback);
    void RegisterToOnPlayerDisconnect(Action OnPlayerDisconnectCallback);
    void UnregisterToOnPlayerDisconnect(Action OnPlayerDisconnectCallback);
    /// <summary>
    /// MatchFlowControlExtended reaches this object through
    /// ServiceLocator.connectionManager.GetMatchFinder().
    /// </summary>
    void Initialize(ConnectionManager _manager);
    void ConnectToServerOnly();
    void JoinOrCreateRoom(UnifiedNetworkClientGame game);
    void CreateRoom(UnifiedNetworkClientGame game);
    void JoinRandomRoom(UnifiedNetworkClientGame game);
    void Disconnect();
    void DisconnectFromRoom();
    void DisconnectAndDestroy();
    bool IsOnRoom();
    void KickOtherPlayer();
    Match_Finder_Type GetTypeOfMatchFinder();
    bool IsLimitReached();
    void SetMustConnectToRoom(bool _must);
}
