// Stand-in for PUN classic's PhotonNetwork: an in-process Photon server (lobby and rooms with custom properties) for the one local
// client. Operations answer through callbacks sent by method name to every MonoBehaviour on the next frame, as a server would.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class PhotonNetwork
{
    /// <summary>
    /// Nothing here reads this flag, while in PUN setting it to true makes the client work offline
    /// without any server.
    /// </summary>
    public static bool offlineMode = false;
    public static bool autoJoinLobby = true;
    internal const int sendRateOnSerialize = 10;
    public static ServerSettings PhotonServerSettings = new ServerSettings();
    public static readonly NetworkingPeer networkingPeer = new NetworkingPeer();

    static readonly List<Room> serverRooms = new List<Room>();
    static readonly Queue<Action> pending = new Queue<Action>();
    static readonly List<PhotonView> views = new List<PhotonView>();
    static ClientState state = ClientState.PeerCreated;
    static PhotonPlayer localPlayer = new PhotonPlayer(-1, "", Guid.NewGuid().ToString());
    static Room currentRoom;
    static int nextActorId = 1;
    static int nextRoomId = 1;
    static int nextViewId = 1;
    static PhotonHandler handler;

    /// <summary>
    /// A fresh server and a disconnected client (when the handler goes, at the host's engine reset).
    /// </summary>
    public static void Reset()
    {
        serverRooms.Clear();
        pending.Clear();
        views.Clear();
        state = ClientState.PeerCreated;
        currentRoom = null;
        localPlayer.ID = -1;
    }

    public static bool connected
    {
        get { return state != ClientState.PeerCreated && state != ClientState.Disconnected; }
    }

    public static bool connectedAndReady
    {
        get { return state == ClientState.ConnectedToMaster || state == ClientState.JoinedLobby || state == ClientState.Joined; }
    }

    public static ClientState connectionStateDetailed
    {
        get { return state; }
    }

    public static PhotonPlayer player
    {
        get { return localPlayer; }
    }

    public static Room room
    {
        get { return currentRoom; }
    }

    public static bool isMasterClient
    {
        get { return currentRoom != null && currentRoom.masterClient == localPlayer; }
    }

    public static PhotonPlayer[] playerList
    {
        get { return currentRoom == null ? new PhotonPlayer[0] : currentRoom.players.ToArray(); }
    }

    public static PhotonPlayer[] otherPlayers
    {
        get
        {
            if (currentRoom == null)
            {
                return new PhotonPlayer[0];
            }
            return currentRoom.players.FindAll(p => p != localPlayer).ToArray();
        }
    }

    public static int countOfRooms
    {
        get { return serverRooms.Count; }
    }

    public static int countOfPlayers
    {
        // Counts only this client, 1 while connected and 0 otherwise, while PUN reports the number
        // of players on the whole server.
        get { return connected ? 1 : 0; }
    }

    public static RoomInfo[] GetRoomList()
    {
        if (state != ClientState.JoinedLobby)
        {
            return new RoomInfo[0];
        }
        return serverRooms.FindAll(r => r.IsVisible).ToArray();
    }

    public static bool ConnectUsingSettings(string gameVersion)
    {
        if (connected)
        {
            Debug.LogWarning("ConnectUsingSettings() failed. Can only connect while in state 'Disconnected'.");
            return false;
        }
        // The game version only goes to the log here, while PUN adds it to the app version so that
        // clients of different versions never meet.
        Debug.Log("PhotonNetwork: connecting (game version " + gameVersion + ")");
        state = ClientState.ConnectingToMasterserver;
        networkingPeer.CloudRegion = PhotonServerSettings.PreferredRegion;
        Later(() =>
        {
            Send("OnConnectedToPhoton");
            if (autoJoinLobby)
            {
                EnterLobby();
            }
            else
            {
                state = ClientState.ConnectedToMaster;
                Send("OnConnectedToMaster");
            }
        });
        return true;
    }

    public static bool JoinLobby()
    {
        if (state != ClientState.ConnectedToMaster)
        {
            return false;
        }
        Later(EnterLobby);
        return true;
    }

    static void EnterLobby()
    {
        state = ClientState.JoinedLobby;
        Send("OnJoinedLobby");
        Send("OnReceivedRoomListUpdate");
    }

    public static void Disconnect()
    {
        if (!connected)
        {
            return;
        }
        Later(() =>
        {
            if (currentRoom != null)
            {
                LeaveCurrentRoom();
                Send("OnLeftRoom");
            }
            state = ClientState.Disconnected;
            Send("OnDisconnectedFromPhoton");
        });
    }

    /// <summary>
    /// typedLobby is ignored and every room goes into one list, while PUN registers the new room in
    /// the lobby it is given.
    /// </summary>
    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        if (!connectedAndReady || currentRoom != null)
        {
            Debug.LogError("CreateRoom failed. Client is not on Master Server or not yet ready to call operations.");
            return false;
        }
        Later(() =>
        {
            string name = roomName ?? Guid.NewGuid().ToString();
            if (serverRooms.Exists(r => r.Name == name))
            {
                Send("OnPhotonCreateRoomFailed", new object[] { (short)32766, "A game with the specified id already exist." });
                return;
            }
            Room created = new Room();
            created.Name = name;
            created.IsVisible = roomOptions == null || roomOptions.IsVisible;
            created.IsOpen = roomOptions == null || roomOptions.IsOpen;
            created.MaxPlayers = roomOptions == null ? (byte)0 : roomOptions.MaxPlayers;
            if (roomOptions != null && roomOptions.CustomRoomProperties != null)
            {
                foreach (KeyValuePair<object, object> entry in roomOptions.CustomRoomProperties)
                {
                    created.CustomProperties[entry.Key] = entry.Value;
                }
            }
            serverRooms.Add(created);
            EnterRoom(created);
            Send("OnCreatedRoom");
            Send("OnJoinedRoom");
        });
        return true;
    }

    public static bool JoinRoom(string roomName)
    {
        if (!connectedAndReady || currentRoom != null)
        {
            Debug.LogError("JoinRoom failed. Client is not on Master Server or not yet ready to call operations.");
            return false;
        }
        Later(() =>
        {
            Room target = serverRooms.Find(r => r.Name == roomName);
            if (target == null)
            {
                Send("OnPhotonJoinRoomFailed", new object[] { (short)32758, "Game does not exist" });
            }
            else if (!target.IsOpen || IsFull(target))
            {
                Send("OnPhotonJoinRoomFailed", new object[] { (short)32765, "Game closed or full" });
            }
            else
            {
                EnterRoom(target);
                Send("OnJoinedRoom");
            }
        });
        return true;
    }

    public static bool JoinRandomRoom()
    {
        if (!connectedAndReady || currentRoom != null)
        {
            Debug.LogError("JoinRandomRoom failed. Client is not on Master Server or not yet ready to call operations.");
            return false;
        }
        Later(() =>
        {
            Room target = serverRooms.Find(r => r.IsOpen && r.IsVisible && !IsFull(r));
            if (target == null)
            {
                Send("OnPhotonRandomJoinFailed", new object[] { (short)32760, "No match found" });
            }
            else
            {
                EnterRoom(target);
                Send("OnJoinedRoom");
            }
        });
        return true;
    }

    public static bool LeaveRoom()
    {
        if (currentRoom == null)
        {
            Debug.LogWarning("PhotonNetwork.LeaveRoom() called while not in a room");
            return false;
        }
        Later(() =>
        {
            if (currentRoom == null)
            {
                return;
            }
            LeaveCurrentRoom();
            Send("OnLeftRoom");
            if (autoJoinLobby)
            {
                EnterLobby();
            }
            else
            {
                state = ClientState.ConnectedToMaster;
                Send("OnConnectedToMaster");
            }
        });
        return true;
    }

    public static bool CloseConnection(PhotonPlayer kickPlayer)
    {
        if (!isMasterClient || kickPlayer == null || kickPlayer == localPlayer || !currentRoom.players.Contains(kickPlayer))
        {
            Debug.LogError("CloseConnection: only the master client can kick another player of the room.");
            return false;
        }
        Later(() =>
        {
            if (currentRoom != null && currentRoom.players.Remove(kickPlayer))
            {
                Send("OnPhotonPlayerDisconnected", kickPlayer);
            }
        });
        return true;
    }

    public static bool SetMasterClient(PhotonPlayer masterClientPlayer)
    {
        if (currentRoom == null || masterClientPlayer == null || !currentRoom.players.Contains(masterClientPlayer))
        {
            return false;
        }
        Later(() =>
        {
            if (currentRoom != null && currentRoom.masterClient != masterClientPlayer)
            {
                currentRoom.masterClient = masterClientPlayer;
                Send("OnMasterClientSwitched", masterClientPlayer);
            }
        });
        return true;
    }

    /// <summary>
    /// Instantiates a Resources prefab (which must have a PhotonView) owned by the local player.
    /// </summary>
    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group)
    {
        // group is ignored and nothing is sent to other clients, while in PUN the same object is
        // also created on every other client in the room.
        if (currentRoom == null)
        {
            Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Client should be in a room.");
            return null;
        }
        GameObject prefab = Resources.Load<GameObject>(prefabName);
        if (prefab == null)
        {
            Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Verify the Prefab is in a Resources folder.");
            return null;
        }
        if (prefab.GetComponent<PhotonView>() == null)
        {
            Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Prefab must have a PhotonView component.");
            return null;
        }
        GameObject go = UnityEngine.Object.Instantiate(prefab, position, rotation);
        PhotonView view = go.GetComponent<PhotonView>();
        view.ownerId = localPlayer.ID;
        view.viewID = localPlayer.ID * 1000 + nextViewId++;
        views.Add(view);
        SendTo(go, "OnPhotonInstantiate", new PhotonMessageInfo());
        return go;
    }

    /// <summary>
    /// RPC methods are matched by name, [PunRPC] and parameter count alone, so each overload with
    /// that count runs and a false result takes the place of an error log, while PUN also checks
    /// the argument types.
    /// </summary>
    internal static bool InvokeRpc(PhotonView view, string methodName, object[] parameters)
    {
        bool found = false;
        foreach (UnityEngine.MonoBehaviour behaviour in ScriptsOf(view.gameObject))
        {
            foreach (MethodInfo method in behaviour.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (method.Name == methodName && method.IsDefined(typeof(PunRPC), true) && method.GetParameters().Length == parameters.Length)
                {
                    method.Invoke(behaviour, parameters);
                    found = true;
                }
            }
        }
        return found;
    }

    static bool IsFull(Room r)
    {
        return r.MaxPlayers > 0 && r.PlayerCount >= r.MaxPlayers;
    }

    static void EnterRoom(Room target)
    {
        // Actor numbers come from one counter shared by every room and join, so they keep rising
        // across rooms, while a Photon server numbers the actors of each room from 1.
        localPlayer.ID = nextActorId++;
        target.players.Add(localPlayer);
        if (target.masterClient == null)
        {
            target.masterClient = localPlayer;
        }
        currentRoom = target;
        state = ClientState.Joined;
    }

    static void LeaveCurrentRoom()
    {
        for (int i = views.Count - 1; i >= 0; i--)
        {
            if (views[i] != null && views[i].ownerId == localPlayer.ID)
            {
                UnityEngine.Object.Destroy(views[i].gameObject);
            }
        }
        views.RemoveAll(v => v == null || v.ownerId == localPlayer.ID);
        currentRoom.players.Remove(localPlayer);
        if (currentRoom.PlayerCount == 0)
        {
            serverRooms.Remove(currentRoom);
        }
        else if (currentRoom.masterClient == localPlayer)
        {
            currentRoom.masterClient = currentRoom.players[0];
        }
        currentRoom = null;
        localPlayer.ID = -1;
    }

    static void Later(Action action)
    {
        pending.Enqueue(action);
        if (handler == null)
        {
            GameObject go = new GameObject("PhotonMono");
            UnityEngine.Object.DontDestroyOnLoad(go);
            handler = go.AddComponent<PhotonHandler>();
        }
    }

    /// <summary>
    /// Called each frame by the handler: answers the queued operations, then runs the serialize tick (as PUN, only while
    /// another player is in the room).
    /// </summary>
    internal static void Service(bool serializeTick)
    {
        int count = pending.Count;
        for (int i = 0; i < count; i++)
        {
            pending.Dequeue()();
        }
        if (serializeTick && currentRoom != null && currentRoom.PlayerCount > 1)
        {
            views.RemoveAll(v => v == null);
            foreach (PhotonView view in views.ToArray())
            {
                view.Serialize();
            }
        }
    }

    static void Send(string methodName, params object[] args)
    {
        foreach (UnityEngine.MonoBehaviour behaviour in UnityEngine.Object.FindObjectsOfType<UnityEngine.MonoBehaviour>())
        {
            Call(behaviour, methodName, args);
        }
    }

    static void SendTo(GameObject go, string methodName, params object[] args)
    {
        foreach (UnityEngine.MonoBehaviour behaviour in ScriptsOf(go))
        {
            Call(behaviour, methodName, args);
        }
    }

    static List<UnityEngine.MonoBehaviour> ScriptsOf(GameObject go)
    {
        List<UnityEngine.MonoBehaviour> scripts = new List<UnityEngine.MonoBehaviour>();
        foreach (UnityEngine.MonoBehaviour behaviour in go.GetComponentsInChildren<UnityEngine.MonoBehaviour>(true))
        {
            if (behaviour.gameObject == go)
            {
                scripts.Add(behaviour);
            }
        }
        return scripts;
    }

    /// <summary>
    /// Calls every method of that name on the script: with the arguments when it takes them, with none when it takes none.
    /// </summary>
    static void Call(UnityEngine.MonoBehaviour behaviour, string methodName, object[] args)
    {
        if (behaviour == null)
        {
            return;
        }
        foreach (MethodInfo method in behaviour.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
        {
            if (method.Name != methodName)
            {
                continue;
            }
            int n = method.GetParameters().Length;
            if (n == 0)
            {
                method.Invoke(behaviour, null);
            }
            else if (n == args.Length)
            {
                method.Invoke(behaviour, args);
            }
        }
    }
}
