// Stand-in for PUN classic's PhotonView: a networked object's id and owner, its observed components (serialize tick) and RPC by name.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class PhotonView : UnityEngine.MonoBehaviour
{
    internal int viewID;
    public int ownerId;
    public ViewSynchronization synchronization = ViewSynchronization.Off;
    public OnSerializeTransform onSerializeTransformOption = OnSerializeTransform.PositionAndRotation;
    public List<Component> ObservedComponents = new List<Component>();

    public bool isMine
    {
        get { return ownerId == PhotonNetwork.player.ID || (ownerId == 0 && PhotonNetwork.isMasterClient); }
    }

    public static PhotonView Get(Component component)
    {
        return component.GetComponent<PhotonView>();
    }

    /// <summary>
    /// Calls the [PunRPC] method of that name on this object's scripts for every target that is in the room.
    /// The in-process server has no other client, so "Others" reaches nobody.
    /// </summary>
    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        if (PhotonNetwork.room == null)
        {
            Debug.LogError("PhotonView.RPC " + methodName + " while not in a room");
            return;
        }
        if (target == PhotonTargets.Others)
        {
            return;
        }
        if (!PhotonNetwork.InvokeRpc(this, methodName, parameters))
        {
            Debug.LogError(string.Format("PhotonView with ID {0} has no method \"{1}\" marked with the [PunRPC](C#) attribute", viewID, methodName));
        }
    }

    /// <summary>
    /// One serialize tick for an owned view: observed scripts write into the stream (there is no replica to read it).
    /// </summary>
    internal void Serialize()
    {
        if (synchronization == ViewSynchronization.Off || !isMine || ObservedComponents == null)
        {
            return;
        }
        PhotonStream stream = new PhotonStream(true, null);
        PhotonMessageInfo info = new PhotonMessageInfo();
        for (int i = 0; i < ObservedComponents.Count; i++)
        {
            Component observed = ObservedComponents[i];
            if (observed == null)
            {
                continue;
            }
            if (observed is Transform)
            {
                Transform t = (Transform)observed;
                if (onSerializeTransformOption != OnSerializeTransform.OnlyRotation && onSerializeTransformOption != OnSerializeTransform.OnlyScale)
                {
                    stream.SendNext(t.localPosition);
                }
                if (onSerializeTransformOption == OnSerializeTransform.OnlyRotation || onSerializeTransformOption == OnSerializeTransform.PositionAndRotation || onSerializeTransformOption == OnSerializeTransform.All)
                {
                    stream.SendNext(t.localRotation);
                }
                if (onSerializeTransformOption == OnSerializeTransform.OnlyScale || onSerializeTransformOption == OnSerializeTransform.All)
                {
                    stream.SendNext(t.localScale);
                }
                continue;
            }
            MethodInfo method = observed.GetType().GetMethod("OnPhotonSerializeView",
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null,
                new[] { typeof(PhotonStream), typeof(PhotonMessageInfo) }, null);
            if (method != null)
            {
                method.Invoke(observed, new object[] { stream, info });
            }
        }
    }
}
