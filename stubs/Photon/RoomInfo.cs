// Stand-in for PUN classic's RoomInfo and Room: a room on the in-process server, with its players and custom properties.
using System.Collections.Generic;

public class RoomInfo
{
    internal readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
    internal bool isOpen = true;

    public string Name { get; internal set; }
    public bool IsOpen { get { return isOpen; } }
    public bool IsVisible { get; internal set; }
    public byte MaxPlayers { get; internal set; }
    public ExitGames.Client.Photon.Hashtable CustomProperties { get; internal set; }

    public int PlayerCount
    {
        get { return players.Count; }
    }

    internal RoomInfo()
    {
        CustomProperties = new ExitGames.Client.Photon.Hashtable();
    }
}

public class Room : RoomInfo
{
    internal PhotonPlayer masterClient;

    public new bool IsOpen
    {
        get { return isOpen; }
        // Setting IsOpen here only changes the local flag, where PUN also sends the change to the
        // server.
        set { isOpen = value; }
    }

    public string ToStringFull()
    {
        return string.Format("Room: '{0}' {1},{2} {3}/{4} players. customProps: {5}", Name,
            IsVisible ? "visible" : "hidden", isOpen ? "open" : "closed", PlayerCount, MaxPlayers, CustomProperties.ToStringFull());
    }
}
