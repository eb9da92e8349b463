/*
 * Holds scene references in one place for the GameSparks service components.
 * GameSparksErrorManager finds this object by its name, ObjectsForGamesparks, and reads the error
 * popup and text from it.
 */
using UnityEngine;
using UnityEngine.UI;

public class ObjectsForGamesparks : MonoBehaviour
{
    public GameSparksTeamChatManager teamChatManager;
    public PlatoonManager platoonManager;
    public PanelSwitch platoonKickedPanel;
    public PlatoonMembersManager platoonMembersManager;
    public GameObject inputText;
    public GameObject platoonPanel;
    public LoginPanelData loginPanel;

    public GameObject errorPanelPopUp;
    public Text errorText;
}
