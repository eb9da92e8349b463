/*
 * Connection that drops every message sent and always reports it is not ready to send.
 */
using UnityEngine;

public class NoConnection : Connection
{
    #region Connection implementation

    public void Send (byte[] data)
    {

    }

    public bool IsReadyToSend ()
    {
        return false;
    }

    public void SendReliably (byte[] data)
    {

    }

    public void SendReliablyToOthersAndSelf(byte[] data)
    {
        
    }
    #endregion
}
