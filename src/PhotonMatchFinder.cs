/*
 * Runs Photon matchmaking for one client. Connecting leads to the master server and then the
 * lobby, and on joining the lobby the search starts when mustConnectToRoom is set. A coroutine
 * scans the room list for an open room whose ether value lies in a band around the player's own;
 * if none fits, it creates a two-player room tagged with map and ether. In a room, the second
 * arrival starts the match at once, while the first waits and later either falls back to a bot or
 * leaves. Both start paths hand one networked PhotonConnection to the client game.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class PhotonMatchFinder : Photon.PunBehaviour, MatchFinder
{
    /// <summary>
    /// Set through Initialize and read by CreateRoom and the room scan for the map and the ether
    /// band, so it must be set before matchmaking starts.
    /// </summary>
    ConnectionManager manager;
    public System.Action OnDisconnect;
    public System.Action OnPlayerDisconnect;
    NetworkConnectionStatus connectStatus = NetworkConnectionStatus.Offline;

    UnifiedNetworkClientGame clientGame;
    /// <summary>
    /// True once the room holds two players or a bot match has started; IsOnRoom returns it, and
    /// leaving the room or lobby or disconnecting clears it.
    /// </summary>
    bool inFullRoom = false;
    /// <summary>
    /// Created over the network on first need and reused by later joins while it is non-null.
    /// </summary>
    GameObject connector = null;
    /// <summary>
    /// Checked when Photon disconnects: true means reconnect instead of notifying subscribers. The
    /// joiner's start in OnJoinedRoom and ConnectToBot both clear it.
    /// </summary>
    public bool wasDisconnectedByError = false;
    bool mustDestroyOnDisconnection = false;

    bool weHaveReachedTheCCUlimit = false;

    float timeToTryOtherRoom = 12f;
    public bool mustConnectToRoom = true;

    public NetworkConnectionStatus GetNetworkConnectionStatus()
    {
        return connectStatus;
    }
    public void SetConnectionStatus(NetworkConnectionStatus _newStat)
    {
        connectStatus = _newStat;
    }

    /// <summary>
    /// Reports 2 during a bot match whatever Photon's player list holds, and 0 whenever not
    /// connected.
    /// </summary>
    public int playerCount()
    {
        if (!PhotonNetwork.connected)
            return 0;
        if(ServiceLocator.connectionManager.isConnectedToBot)
        {
            return 2;
        }
        return PhotonNetwork.playerList.Length;
        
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

    public void Initialize(ConnectionManager _manager = null)
    {
        if(_manager != null)
            manager = _manager;
        weHaveReachedTheCCUlimit = false;
    }

    public void JoinOrCreateRoom(UnifiedNetworkClientGame game)
    {
        mustConnectToRoom = true;
        clientGame = game;
        // A placeholder until OnJoinedRoom or ConnectToBot assigns the real PhotonConnection.
        game.connection = new NoConnection();
		StartCoroutine(JoinAvaliableRoomWithSpecificMap());
    }
    public void ConnectToServerOnly()
    {
        // Cleared so that reaching the lobby does not start a search; JoinOrCreateRoom sets it
        // again.
        this.mustConnectToRoom = false;
        if (!PhotonNetwork.connected)
        {
            PhotonMatchSettings photonSettings =
                    new PhotonMatchSettings();
            photonSettings.networkVersion = AbsoluteNetworkSettings.GetNetworkVersion();
            photonSettings.connectToUsOrEuBasedOnPlayerPrefs = false;
            if (photonSettings.connectToUsOrEuBasedOnPlayerPrefs)
            {
                PhotonNetwork.PhotonServerSettings.PreferredRegion = (CloudRegionCode)
                                    PlayerPrefs.GetInt("dev-rgn", (int)CloudRegionCode.us);
            }
            PhotonNetwork.ConnectUsingSettings(photonSettings.networkVersion);
        }
    }

    public void Disconnect()
    {
        // While the shared CCU flag is set, no Photon disconnect is made. Only a pending destroy
        // request is carried out, and it has to happen here because this path never calls
        // PhotonNetwork.Disconnect.
        if (PhotonObject.CCULimitReached)
        {
            if (mustDestroyOnDisconnection)
                Destroy(this);
            return;
        }

        if (inFullRoom)
            StopAllCoroutines();
        PhotonNetwork.Disconnect();
    }
    public void DisconnectFromRoom()
    {
        // Stopping coroutines first keeps a pending TryAnotherRoom or ConnectToBot from acting on
        // the room being left. clientGame must already be set by JoinOrCreateRoom.
        StopAllCoroutines();
        PhotonNetwork.LeaveRoom();
        clientGame.ChangeMatchStateTo(MatchState.S00_WaitingForSecondPlayerToJoin);
        ServiceLocator.lookingForMatchPanel.ManageLookingForMatchCanvas();
    }
    #region Photon Overrides
    public override void OnLeftRoom()
    {
        StopAllCoroutines();
        this.connectStatus = NetworkConnectionStatus.ConnectedToLobby;
        this.inFullRoom = false;
    }
    public override void OnLeftLobby()
    {
        this.inFullRoom = false;
    }
    /// <summary>
    /// After an error disconnect this reconnects. Otherwise it notifies subscribers and, if
    /// DisconnectAndDestroy was called, removes the component.
    /// </summary>
    public override void OnDisconnectedFromPhoton()
    {
        this.inFullRoom = false;
        this.connectStatus = NetworkConnectionStatus.Offline;
        if (this.wasDisconnectedByError)
        {
            if (this.mustConnectToRoom)
            {
                this.ConnectToServerOnly();
                // ConnectToServerOnly clears mustConnectToRoom, so it is set back here and the
                // search resumes once the lobby is joined.
                this.mustConnectToRoom = true;
            }
            else
                this.ConnectToServerOnly();

        }
        else
        {
            if (this.OnDisconnect != null)
                this.OnDisconnect();

            if (this.mustDestroyOnDisconnection)
                Destroy(this);
        }
    }
    public override void OnConnectedToMaster()
    {
        base.OnConnectedToMaster();
        connectStatus = NetworkConnectionStatus.ConnectedToMasterServer;
        PhotonNetwork.JoinLobby();
    }
    public override void OnJoinedLobby()
    {
        connectStatus = NetworkConnectionStatus.ConnectedToLobby;
        PhotonObject.CCULimitReached = false;
        // Stops any running search coroutine, so only the search started below runs.
        StopAllCoroutines();
        if (mustConnectToRoom)
        {
            JoinOrCreateRoom(clientGame);
        }
    }
    /// <summary>
    /// Creates an open, visible two-player room; passing null as the name lets Photon assign one.
    /// </summary>
    public void CreateRoom(UnifiedNetworkClientGame clientGame = null)
    {
        PhotonObject.CCULimitReached = false;
        RoomOptions ropt = new RoomOptions();
        ropt.IsVisible = true;
        ropt.IsOpen = true;
        ropt.MaxPlayers = 2;
        string[] customRoomPropertyNames = { "map", "ether" };
        // Listing these keys for the lobby is what lets other clients read map and ether from
        // GetRoomList during their own scans.
        ropt.CustomRoomPropertiesForLobby = customRoomPropertyNames;
        ExitGames.Client.Photon.Hashtable hashTable = new ExitGames.Client.Photon.Hashtable()
        { { "map", manager.GetRoomNameAndSetMapToUse() },
            { "ether", ServiceLocator.SaveSystem.GetEtherBlocks() }
        };
        ropt.CustomRoomProperties = hashTable;

		PhotonNetwork.CreateRoom(null, ropt, TypedLobby.Default);
    }
   
    public void OnPhotonCreateRoomFailed()
    {
		// If rooms are listed, scanning again may join one of them; with none listed, creation is
		// simply retried.
		RoomInfo[] roomsInfo = PhotonNetwork.GetRoomList();
		if(roomsInfo.Length >= 1)
			StartCoroutine(JoinAvaliableRoomWithSpecificMap());
		else
			CreateRoom();
    }
    public void JoinRandomRoom(UnifiedNetworkClientGame game = null)
    {
        PhotonNetwork.JoinRandomRoom();
    }
    /// <summary>
    /// While the local room list is empty, this waits one frame at a time, unless Photon reports no
    /// rooms at all, in which case it creates a room at once. It joins the first open, non-full
    /// room in list order whose ether falls inside the band and adopts that room's map, so both
    /// players use the same map. If no room fits, it creates one.
    /// </summary>
    public IEnumerator JoinAvaliableRoomWithSpecificMap()
    {
        RoomInfo[] roomsInfo = PhotonNetwork.GetRoomList();
        while (roomsInfo.Length <= 0)
        {
            if(PhotonNetwork.countOfRooms <= 0)
            {
                CreateRoom();
                yield break;
            }
            roomsInfo = PhotonNetwork.GetRoomList();
            yield return new WaitForEndOfFrame();
        }
        int ownEtherBlocks = ServiceLocator.SaveSystem.GetEtherBlocks();
        int aboveBlocks = ownEtherBlocks + manager.mapsPerLevel.etherBlocksAboveForRank;
        // Example: own ether 10, etherBlocksAboveForRank 3 and etherBlocksBelowForRank 2 give a
        // band of 8 to 13 inclusive.
        int belowBlocks = ownEtherBlocks - manager.mapsPerLevel.etherBlocksBelowForRank;
        for (int i = 0; i < roomsInfo.Length; i++)
        {
            if(roomsInfo[i].IsOpen && roomsInfo[i].PlayerCount < 2)
            {
                // Rooms made by CreateRoom always carry an int ether value, which this cast relies
                // on.
                int ether = (int)roomsInfo[i].CustomProperties["ether"];
                Debug.LogFormat("<color=blue>Trying room with ether: {0} / my ether: {1} / above: {2} / below: {3} </color>"
                    , ether, ownEtherBlocks, aboveBlocks, belowBlocks);

                if (ether <= aboveBlocks && ether >= belowBlocks)
                {
                    Debug.Log("<color=blue> ETHER RANK MATCH </color>");
                    int newMap = (int)roomsInfo[i].CustomProperties["map"];
                    manager.mapsPerLevel.mapToUse = newMap;
                    PhotonNetwork.JoinRoom(roomsInfo[i].Name);
                    yield break;
                }
            }
        }

        CreateRoom();
    }
    /// <summary>
    /// A failed random or named join falls back to creating a room.
    /// </summary>
    public void OnPhotonRandomJoinFailed()
    {
        CreateRoom();
    }
    public void OnPhotonJoinRoomFailed()
    {
        CreateRoom();
    }
    public override void OnJoinedRoom()
    {
        Debug.Log("<color=green>Joined room</color>");
        connectStatus = NetworkConnectionStatus.WaitingForOpponent;
        // Two players on arrival means this client is the joiner. It takes the creator's map,
        // becomes player two and closes the room, so scans in other clients skip it.
        if (PhotonNetwork.playerList.Length == 2)
        {
            this.wasDisconnectedByError = false;

            int map = (int)PhotonNetwork.room.CustomProperties["map"];
            Debug.Log("Entering as player 2, room map:" + map);
            manager.mapsPerLevel.mapToUse = map;
            
            // start game
            connectStatus = NetworkConnectionStatus.ReadyToStartMatch;
            ServiceLocator.isPlayer1 = false;
            PhotonNetwork.room.IsOpen = false;
            inFullRoom = true;
        }
        else
        {
            // Alone in the room, this client is the creator and starts a timer: a bot match if
            // bots are allowed, otherwise a later move to another room.
            ServiceLocator.isPlayer1 = true;
            if (ServiceLocator.connectionManager.allowToConnectToBots)
                StartCoroutine(ConnectToBot());
            else
                StartCoroutine(TryAnotherRoom());
        }

        if(this.connector == null)
        {
            Debug.Log("Instantiating Connector");
            this.connector = PhotonNetwork.Instantiate("PhotonConnection", Vector3.zero,
                Quaternion.identity, 0);

        }
        // If the instantiated object has no PhotonConnection component, one is added, and the
        // object is then renamed with its owner id.
        PhotonConnection _connection = this.connector.GetComponent<PhotonConnection>();

        if(_connection == null)
        {
            _connection = this.connector.AddComponent<PhotonConnection>();
        }
        this.connector.name = String.Format("PhotonConnection_{0}", _connection.photonView.ownerId);
        Debug.LogFormat("Connection is null?{0} ClientGame is null?{1} ServiceLocator.Client is null?{2}",
            _connection == null, this.clientGame == null, ServiceLocator.clientGame == null);
        this.clientGame.connection = _connection;
    }
    public override void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
    {
        base.OnPhotonPlayerConnected(newPlayer);
        // When an opponent arrives, this marks the room full and stops the pending bot or retry
        // coroutine.
        ChangeConnectStatusDependingOnNumberOfPlayers();
    }

    public override void OnPhotonPlayerDisconnected(PhotonPlayer newPlayer)
    {
        Debug.Log("<color=green> Other Player disconnected</color>");
        base.OnPhotonPlayerDisconnected(newPlayer);
        // Reopens the room and makes this client player one again so a new opponent can join,
        // while a fresh retry timer runs.
        PhotonNetwork.room.IsOpen = true;
        ServiceLocator.isPlayer1 = true;
        StartCoroutine(TryAnotherRoom());
        this.connectStatus = NetworkConnectionStatus.WaitingForOpponent;
        if (this.OnPlayerDisconnect != null)
            this.OnPlayerDisconnect();

    }
    
    private void ChangeConnectStatusDependingOnNumberOfPlayers()
    {
        // Any count above one counts as full, and every coroutine on this component is stopped.
        if (PhotonNetwork.playerList.Length > 1)
        {
            inFullRoom = true;
            connectStatus = NetworkConnectionStatus.ReadyToStartMatch;
            StopAllCoroutines();
        }
        else
        {
            connectStatus = NetworkConnectionStatus.WaitingForOpponent;
        }
    }

    public bool IsOnRoom()
    {
        return inFullRoom;
    }

    IEnumerator TryAnotherRoom()
    {
        // The int overload of Random.Range excludes its upper bound, so the wait is 30 to 59 whole
        // seconds.
        this.timeToTryOtherRoom = UnityEngine.Random.Range(30, 60);
        yield return new WaitForSeconds(this.timeToTryOtherRoom);
        ChangeConnectStatusDependingOnNumberOfPlayers();
        if (connectStatus == NetworkConnectionStatus.WaitingForOpponent)
        {
            // A client still alone after the wait leaves; OnLeftRoom then sets the status to
            // ConnectedToLobby.
            PhotonNetwork.LeaveRoom();
        }
    }

    IEnumerator ConnectToBot()
    {
        yield return new WaitForSeconds(ServiceLocator.connectionManager.timeToConnectToBot);
        ChangeConnectStatusDependingOnNumberOfPlayers();
        // If no real opponent came during the wait, this repeats the full-room setup of
        // OnJoinedRoom, but the client stays player one. It also marks a bot match, which makes
        // playerCount report 2.
        if (connectStatus == NetworkConnectionStatus.WaitingForOpponent)
        {
            StopAllCoroutines();
            this.wasDisconnectedByError = false;

            int map = (int)PhotonNetwork.room.CustomProperties["map"];
            manager.mapsPerLevel.mapToUse = map;

            // start game
            connectStatus = NetworkConnectionStatus.ReadyToStartMatch;
            ServiceLocator.isPlayer1 = true;
            PhotonNetwork.room.IsOpen = false;
            inFullRoom = true;

            if (this.connector == null)
            {
                Debug.Log("Instantiating Connector");
                this.connector = PhotonNetwork.Instantiate("PhotonConnection", Vector3.zero,
                    Quaternion.identity, 0);

            }
            PhotonConnection _connection = this.connector.GetComponent<PhotonConnection>();

            if (_connection == null)
            {
                _connection = this.connector.AddComponent<PhotonConnection>();
            }
            this.connector.name = String.Format("PhotonConnection_{0}", _connection.photonView.ownerId);
            Debug.LogFormat("Connection is null?{0} ClientGame is null?{1} ServiceLocator.Client is null?{2}",
                _connection == null, this.clientGame == null, ServiceLocator.clientGame == null);
            this.clientGame.connection = _connection;
            ServiceLocator.connectionManager.isConnectedToBot = true;
        }
    }

    public void KickOtherPlayer()
    {
        // Only the master client can close another player's connection. Otherwise this client asks
        // to become master, and OnMasterClientSwitched then does the closing.
        bool isMaster = PhotonNetwork.isMasterClient;
        Debug.LogFormat("<color=red>Trying to kick other player, are we master? {0}</color>", isMaster);

        if (isMaster)
        {
            Debug.Log("<color=red>Kicked other player successfully</color>");
            PhotonNetwork.CloseConnection(PhotonNetwork.otherPlayers[0]);
        }
        else
            PhotonNetwork.SetMasterClient(PhotonNetwork.player);
    }
    public override void OnMasterClientSwitched(PhotonPlayer newMasterClient)
    {
        Debug.Log("<color=red>We are now master, kicking other player</color>");
        // Runs on every master switch, so the length check keeps it from acting when no other
        // player is present.
        if (PhotonNetwork.otherPlayers.Length > 0)
            PhotonNetwork.CloseConnection(PhotonNetwork.otherPlayers[0]);
    }

    #endregion

    public Match_Finder_Type GetTypeOfMatchFinder()
    {
        return Match_Finder_Type.Photon;
    }

    public override void OnPhotonMaxCccuReached()
    {
        Debug.Log("Photon match finder has gotten the CCU limit");
        // Sets the local flag read by IsLimitReached and the shared flag that makes Disconnect
        // skip the Photon disconnect. OnJoinedLobby and CreateRoom clear the shared flag, and
        // Initialize clears the local one.
        this.connectStatus = NetworkConnectionStatus.CCU_LimitReached;
        this.weHaveReachedTheCCUlimit = true;
        PhotonObject.CCULimitReached = true;
        
    }

    public bool IsLimitReached()
    {
        return this.weHaveReachedTheCCUlimit;
    }

    public void SetMustConnectToRoom(bool _must)
    {
        this.mustConnectToRoom = _must;
    }

    public void DisconnectAndDestroy()
    {
        // Disconnect reads this flag when the CCU limit has been hit, and OnDisconnectedFromPhoton
        // reads it otherwise; both remove the component.
        this.mustDestroyOnDisconnection = true;
        Disconnect();
    }
}
