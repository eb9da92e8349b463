/*
 * Attaches Photon networking to this object and exposes ownership, position syncing and rotation
 * syncing through the MessageManager it finds. Initialization runs in Awake only when
 * shouldStartAlone is set; otherwise something else must call Initialize.
 */
using UnityEngine;

public class NetworkMessageManager : MonoBehaviour
{
    [HideInInspector]
    public bool isInitialized  =  false;

    public MessageManager messageManager;


    public NetworkMessageManager() {

    }


    public bool shouldStartAlone  =  false;


    /// <summary>
    /// These properties read messageManager, so they need it assigned, either in the inspector or
    /// by Initialize.
    /// </summary>
    public bool isMine {
        get { return messageManager.isMine(); }
    }

    public bool updatePos {
        get { return messageManager.shouldUpdatePosition(); }
        set { messageManager.updatePositionValue(value); }
    }

    public bool updateRot {
        get { return messageManager.shouldUpdateRotation(); }
        set { messageManager.updateRotationValue(value); }
    }


    void Awake() {
        if (this.shouldStartAlone) {
            Initialize();
        }
    }


    /// <summary>
    /// PhotonInitialize must run first, because it assigns the messageManager that
    /// SetVirtualComunicationComponent is called on.
    /// </summary>
    public void Initialize() {
        PhotonInitialize();
        messageManager.SetVirtualComunicationComponent();

        this.isInitialized  =  true;
    }


    /// <summary>
    /// Each component is added only if it is missing, so repeated calls do not stack duplicates.
    /// messageManager is then set to the PhotonMessageManager component.
    /// </summary>
    public void PhotonInitialize() {
        if (this.GetComponent<PhotonView> ()  ==  null){
            this.gameObject.AddComponent<PhotonView> ();
        }
        if (this.GetComponent<PhotonMessageManager> ()  ==  null){
            this.gameObject.AddComponent<PhotonMessageManager> ();
        }
        messageManager  =  this.GetComponent<PhotonMessageManager> ();
    }
}
