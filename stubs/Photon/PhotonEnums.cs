// Stand-in for PUN classic's small enums and attribute: targets, regions, disconnect causes, client state, view sync options, [PunRPC].
using System;

public enum PhotonTargets
{
    Others,
    AllBufferedViaServer
}

public enum CloudRegionCode
{
    eu = 0,
    us = 1
}

public enum DisconnectCause
{
}

public enum ClientState
{
    PeerCreated,
    ConnectingToMasterserver,
    ConnectedToMaster,
    JoinedLobby,
    Joined,
    Disconnected
}

public enum ViewSynchronization
{
    Off,
    UnreliableOnChange
}

public enum OnSerializeTransform
{
    OnlyPosition,
    OnlyRotation,
    OnlyScale,
    PositionAndRotation,
    All
}

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute
{
}
