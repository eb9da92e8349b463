/*
 * Turns error codes into player-facing messages and shows them in a popup. GameSparksInitialConfig
 * must run first: it finds the scene object named ObjectsForGamesparks and copies its popup panel
 * and text references. Until then errorTxt is null, so GetErrorPopUp does nothing.
 */
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using UnityEngine;
using UnityEngine.UI;

public class GameSparksErrorManager : MonoBehaviour
{
   
  public GameObject errorPopUp;
  public Text errorTxt;

  public void GameSparksInitialConfig()
  {
    ObjectsForGamesparks obj = GameObject.Find("ObjectsForGamesparks").GetComponent<ObjectsForGamesparks>();
    errorPopUp = obj.errorPanelPopUp;
    errorTxt = obj.errorText;
  }

  // Message page to display on the panel
  public string GetErrorMessage(string error)
    {
        // Exact, case-sensitive match on the code. For example, "NOT_UNIQUE" gives the
        // clan-name-taken message, and any code not listed, including null, gets the generic retry
        // message.
        switch(error)
        {
          case "timeout":
            return "Please check your internet connection";
          case "BAD_WORD":
            return "Word(s) not allowed!";
          case "EMPTY_INPUT_LOGIN":
            return "Please input a username!";
          case "INVALID":
            return "Team Id or team type doesn't exist";
          case "MAX_OWNED_REACHED":
            return "You are already a team owner";
          case "MAX_TEAMS_REACHED":
            return "You are already a team member";
          case "NOT_UNIQUE":
            return "Clan name is already taken";
          case "EMPTY_INPUT_CLAN":
            return "Clan name cannot be empty";
          case "NOT_ENOUGH_COINS":
            return "Not enough coins";
          case "REQUIRED":
            return "Team Id and/or team type are required";
          case "NOT_MEMBER":
            return "The player is not a member from the team";
          case "NOT_OWNER":
            return "The player is not the owner of the team";
          case "CLAN_REQUEST":
            return "Your request has been sent already \n Pending for approval...";
          default:
            return "Oops!... An error occurred, try again.";
        }
    }

    /// <summary>
    /// Writes the message before activating the panel, so the popup never appears with stale text.
    /// </summary>
    public void GetErrorPopUp(string error)
    {
        if(errorTxt != null)
        {
          errorTxt.text = GetErrorMessage(error);
          errorPopUp.SetActive(true);
        }
    } 

    public void ClosePopUp()
    {
        if(errorPopUp != null)
        {
            errorPopUp.SetActive(false);
        }
    }

}
