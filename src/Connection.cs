/// <summary>
/// A transport that carries serialized messages to the other player.
/// </summary>
public interface Connection
{
    void Send(byte[] data);
    bool IsReadyToSend();
    void SendReliably(byte[] data);
    void SendReliablyToOthersAndSelf(byte[] data);
}
