// Stand-in for PUN classic's PhotonHandler: the hidden object whose Update services the in-process server and drives the serialize tick.
using UnityEngine;

public class PhotonHandler : MonoBehaviour
{
    float nextSerializeTime;

    void Update()
    {
        bool tick = Time.realtimeSinceStartup >= nextSerializeTime;
        if (tick)
        {
            nextSerializeTime = Time.realtimeSinceStartup + 1f / PhotonNetwork.sendRateOnSerialize;
        }
        PhotonNetwork.Service(tick);
    }

    // The host's engine reset (a new run): the client and its server go with it.
    void OnDestroy()
    {
        PhotonNetwork.Reset();
    }
}
