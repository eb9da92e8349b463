/*
 * Moves game bytes over Photon. Send only stores the latest array, which Photon's serialization
 * callback writes when clientGame.SendQueuedMessages returns true and then clears. Data read from
 * the stream or delivered by RPC goes to ServiceLocator.clientGame.OnReceive.
 */
using UnityEngine;

public class PhotonConnection : Photon.PunBehaviour, Connection
{
    private byte[] buffer;

    public virtual void Send(byte[] data)
    {
        buffer = data;
    }
    public virtual bool IsReadyToSend()
    {
        return true;
    }

    // Called by Photon to enable syncing of each instance.
    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {
            if(ServiceLocator.clientGame.SendQueuedMessages())
            {
                stream.SendNext(buffer);
            }
            // Cleared whether or not it was written, so the same buffer is never sent on two
            // updates.
            buffer = null;
        }
        else
        {
            byte[] data = (byte[])stream.ReceiveNext();
           
            if ( data != null && data.Length > 0)
            {
                ServiceLocator.clientGame.OnReceive(data);
            }
        }
    }

    [PunRPC]
    private void ReliableMessage(byte[] _data)
    {
        ServiceLocator.clientGame.OnReceive(_data);
    }

    public void SendReliably(byte[] _data)
    {
        PhotonView photonView = PhotonView.Get(this);
        // Sent to other players only, so the sender does not receive its own message.
        photonView.RPC("ReliableMessage", PhotonTargets.Others, _data);
    }
    public void SendReliablyToOthersAndSelf(byte[] _data)
    {
        PhotonView photonView = PhotonView.Get(this);
        photonView.RPC("ReliableMessageForAll", PhotonTargets.AllBufferedViaServer, _data);
    }

}
