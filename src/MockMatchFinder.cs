/*
 * Simulates two-player matchmaking inside one process without a server. The first client to join
 * finds no room, so it creates one, is stored in slot 0 and waits with status WaitingForOpponent.
 * The second join fills slot 1, links the two clients through MockConnection objects that each
 * point at the other, and moves the status to ReadyToStartMatch. The player count kept here
 * decides which of these paths a join takes, and both disconnect methods reset it along with the
 * slots and the status. Several members return fixed values or do nothing.
 */
using System;
using UnityEngine;

public class MockMatchFinder : MatchFinder
{
    /// <summary>
    /// Slot 0 holds the room creator and slot 1 the joiner; both disconnect methods swap in a fresh
    /// empty array instead of clearing this one.
    /// </summary>
    public UnifiedNetworkClientGame[] clientGame = new UnifiedNetworkClientGame[2];
    Action OnDisconnect;
    public Action OnPlayerDisconnect;
    NetworkConnectionStatus connectStatus = NetworkConnectionStatus.Offline;
    int playersInRoom = 0;
    /// <summary>
    /// This class only ever sets this to true, so once a room is created or joined, IsOnRoom keeps
    /// returning true for the life of the object.
    /// </summary>
    bool inRoom = false;

    public NetworkConnectionStatus GetNetworkConnectionStatus()
    {
        return connectStatus;
    }

    public int playerCount()
    {
        return playersInRoom;
    }
    public void RegisterToOnDisconnect(Action OnDisconnectCallback)
    {
        OnDisconnect += OnDisconnectCallback;
    }
    public void UnregisterToOnDisconnect(Action OnDisconnectCallback)
    {
        OnDisconnect -= OnDisconnectCallback;
    }
    public void RegisterToOnPlayerDisconnect(Action OnPlayerDisconnectCallback)
    {
        OnPlayerDisconnect += OnPlayerDisconnectCallback;
    }
    public void UnregisterToOnPlayerDisconnect(Action OnPlayerDisconnectCallback)
    {
        OnPlayerDisconnect -= OnPlayerDisconnectCallback;
    }
    public void ConnectToServerOnly()
    {
        connectStatus = NetworkConnectionStatus.ConnectedToLobby;
    }

    public void Initialize()
    {
    }

    public void Disconnect()
    {
        connectStatus = NetworkConnectionStatus.Offline;
        clientGame = new UnifiedNetworkClientGame[2];
        playersInRoom = 0;
        // Subscribers added through RegisterToOnDisconnect are told only here; DisconnectFromRoom
        // resets the same state without raising this event.
        if (OnDisconnect != null)
            OnDisconnect();
        
    }
    public void DisconnectFromRoom()
    {
        connectStatus = NetworkConnectionStatus.Offline;
        clientGame = new UnifiedNetworkClientGame[2];
        playersInRoom = 0;
    }
    public void CreateRoom( UnifiedNetworkClientGame game)
    {
        Debug.Log("Creating room ");
        clientGame[0] = game;
        inRoom = true;
        OnJoinRoom();
    }
    public void JoinRandomRoom(UnifiedNetworkClientGame game)
    {
        Debug.LogFormat("MockMF JoinRandomRoom with {0} playersInRoom", this.playersInRoom);
        // Example from a fresh finder: the first call sees 0 and creates a room, and the count
        // becomes 1. The next call sees 1, the count becomes 2 and the players are linked. A third
        // call hits default, so CreateRoom replaces slot 0 and OnJoinRoom drops the count back to
        // 1.
        switch (playersInRoom)
        {
            case 0:
                Debug.LogFormat("JoinRoom 0 with location: {0}", ServiceLocator.location);
                OnFailToJoin(game);
                break;
            case 1:
                Debug.LogFormat("JoinRoom 1 with location: {0}", ServiceLocator.location);
                playersInRoom += 1;
                clientGame[1] = game;
                // Runs only after slot 1 is filled, because it builds the connections from both
                // slots.
                ConnectThePlayers();
                OnPlayerConnected();
                inRoom = true;
                ServiceLocator.isPlayer1 = false;
                break;
            default:
                OnFailToJoin(game);
                break;
        }
    }
    public void OnFailToJoin(UnifiedNetworkClientGame game)
    {
        Debug.Log("OnFailToJoin");
        CreateRoom(game);
    }
    public void OnJoinRoom()
    {
        Debug.Log("OnJoinRoom");
        this.playersInRoom = 1;
        connectStatus = NetworkConnectionStatus.WaitingForOpponent;
    }
    public void OnPlayerConnected()
    {
        Debug.Log("OnPlayerConnected");
        connectStatus = NetworkConnectionStatus.ReadyToStartMatch;
    }
    public void OnPlayerDisconnected()
    {
        Debug.Log("OnPlayerDisconnected");
        connectStatus = NetworkConnectionStatus.WaitingForOpponent;

        if (OnPlayerDisconnect != null)
            OnPlayerDisconnect();
    }

    /// <summary>
    /// Slot 0 must already hold a game from an earlier CreateRoom, since its connection is set
    /// here.
    /// </summary>
    void ConnectThePlayers()
    {
        Debug.Log("Connect the players HERE!");
        clientGame[0].connection = new MockConnection(clientGame[1]);
        clientGame[1].connection = new MockConnection(clientGame[0]);
    }

    public bool IsOnRoom()
    {
        return inRoom;
    }

    public void KickOtherPlayer()
    {
    }

    public Match_Finder_Type GetTypeOfMatchFinder()
    {
        return Match_Finder_Type.Mock;
    }

    public bool IsLimitReached()
    {
        return false;
    }

    public void SetConnectionStatus(NetworkConnectionStatus _newStat)
    {
        connectStatus = _newStat;
    }

    public void SetMustConnectToRoom(bool _must)
    {
    }

    public void Initialize(ConnectionManager _manager)
    {
    }

    public void JoinOrCreateRoom(UnifiedNetworkClientGame clientGame)
    {
        JoinRandomRoom(clientGame);
    }

    public void DisconnectAndDestroy()
    {
        DisconnectFromRoom();
    }

}
