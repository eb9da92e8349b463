/// <summary>
/// Turns one received message into an action on the client game.
/// </summary>
public interface MessageProcessor
{
    void ProcessMessage(UnifiedNetworkClientGame clientGame, Message msg);
}
