// Stand-in for PUN classic's PhotonStream (the per-tick data of a view) and PhotonMessageInfo (passed to callbacks; no member is read).
using System.Collections.Generic;

public class PhotonStream
{
    readonly List<object> data;
    int readIndex;

    public bool isWriting { get; private set; }

    internal PhotonStream(bool write, List<object> incoming)
    {
        isWriting = write;
        data = incoming ?? new List<object>();
    }

    internal List<object> Data
    {
        get { return data; }
    }

    public void SendNext(object obj)
    {
        if (isWriting)
        {
            data.Add(obj);
        }
    }

    public object ReceiveNext()
    {
        if (isWriting || readIndex >= data.Count)
        {
            return null;
        }
        return data[readIndex++];
    }
}

public struct PhotonMessageInfo
{
}
