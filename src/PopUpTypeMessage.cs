/// <summary>
/// Which pop-up message to show: player disconnected, game desync, disconnection or forfeit.
/// </summary>
public enum PopUpTypeMessage
{
    PlayerDisconnected,
    GameDesync,
    Disconnected,
    Forfeit
}
