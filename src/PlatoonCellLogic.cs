/*
 * One row in the platoon browser: team name, member count, closed icon and join button. JoinATeam
 * chooses the action by IsClosed. An open team is joined directly through PlatoonManager.JoinClan,
 * and a closed team gets a join request through SendPlatoonRequest, in both cases by team name.
 */
using UnityEngine;
using UnityEngine.UI;


public class PlatoonCellLogic : MonoBehaviour
{
    public Text teamName;
    public int totalTeamMembers;
    public Text teamMembers; 
    public GameObject closedIcon;
    public Button joinButton;
    public Text joinText;
    public PlatoonManager platoonManager;

    private bool isClosed;
    private string teamID;
    private int requiredTrophies;

    /// <summary>
    /// The setter appends the capacity, so setting "3" with totalTeamMembers 5 displays "3/5", and
    /// the getter returns "3/5", not "3".
    /// </summary>
    public string TeamMembers
    {
      get{ return teamMembers.text; }
      set{
        if(teamMembers != null)
          {
            teamMembers.text = value + "/" + totalTeamMembers; 
          }
      }
    }

    /// <summary>
    /// The button is enabled only while there is room. With currentMembers 5 and totalTeamMembers 5
    /// the button is disabled and its label reads "Full".
    /// </summary>
    public void UpdateJoinButton(int currentMembers)
    {
      joinButton.interactable = currentMembers < totalTeamMembers;
      joinText.text = (joinButton.interactable) ? "Join" : "Full";
    }

    public string TeamName
    {
      get{ return teamName.text; }
      set{ 
          if(teamName != null)
          {
            teamName.text = value;
          }
        }
    }

    public string TeamID
    {
        get{ return teamID; }
        set{ teamID = value; }
    }

     public bool IsClosed
    {
        get{ return isClosed; }
        set{ isClosed = value; }
    }

    public int RequiredTrophies
    {
        get{ return requiredTrophies; }
        set{ requiredTrophies = value; }
    }

    public void JoinATeam()
    {
        if(!IsClosed)
        {
            platoonManager.JoinClan(teamName.text);
        }
        else
        {
            PlatoonRequest();
        }
        
    }

    /// <summary>
    /// This only switches the closed icon on. It never hides it, so a reused row keeps the icon
    /// shown.
    /// </summary>
    public void SetTeamTypeIndicator()
    {
        if(IsClosed && closedIcon != null)
        {
            closedIcon.SetActive(true);
        }
    }

    private void PlatoonRequest()
    {
        platoonManager.SendPlatoonRequest(teamName.text);
    }
}
