/*
 * Registers itself as ServiceLocator.popupManager on Awake and creates popups on request.
 * SetPopUpTypeAndShow stores the type and then instantiates the matching prefab, activates it and
 * marks it DontDestroyOnLoad so it survives scene loads. Any type without a case falls back to the
 * player-disconnected prefab.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PopupManager : MonoBehaviour
{
    [SerializeField] private GameObject PlayerDisconnectedPopUp;
    [SerializeField] private GameObject GameDesyncPopUp;
    [SerializeField] private GameObject DisconnectedPopUp;
    [SerializeField] private GameObject ForfeitPopUp;
    /// <summary>
    /// This is written only by SetPopUpType and read by the ShowPopUpMessage call that follows.
    /// </summary>
    PopUpTypeMessage popUptoShow;

    public bool forfeitIsOn = false; // to stop multiple forfeits being isntatiated
    void Awake()
    {
        ServiceLocator.popupManager = this;
    }

    void SetPopUpType(PopUpTypeMessage type)
    {
        popUptoShow = type;
    }
    void ShowPopUpMessage()
    {
        GameObject popUpToInstatiate;
        switch (popUptoShow)
        {
            case PopUpTypeMessage.PlayerDisconnected:
                popUpToInstatiate = Instantiate(PlayerDisconnectedPopUp);
                break;
            case PopUpTypeMessage.GameDesync:
                popUpToInstatiate = Instantiate(GameDesyncPopUp);
                break;
            case PopUpTypeMessage.Disconnected:
                popUpToInstatiate = Instantiate(DisconnectedPopUp);
                break;
            case PopUpTypeMessage.Forfeit:
                // The forfeit popup is created at most once while forfeitIsOn stays true. A
                // repeated request returns before anything is instantiated or activated.
                if (!forfeitIsOn)
                {
                    popUpToInstatiate = Instantiate(ForfeitPopUp);
                    forfeitIsOn = true;
                }
                else
                    return;
                break;
            default:
                popUpToInstatiate = Instantiate(PlayerDisconnectedPopUp);
                break;
        }
        popUpToInstatiate.SetActive(true);
        DontDestroyOnLoad(popUpToInstatiate);
    }

    public void SetPopUpTypeAndShow(PopUpTypeMessage type)
    {
        SetPopUpType(type);
        ShowPopUpMessage();
    }
}
