/*
 * One row in a platoon member list, holding the member's display name, their id and a kick button.
 * Kicking passes the shown name and the stored id to PlatoonMembersManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class MemberCellLogic : MonoBehaviour
{
    public Text teamMember;
    public GameObject kickBtn;
    public PlatoonMembersManager platoonMembersManager;

    /// <summary>
    /// Set by whoever fills the row; it is not shown in the UI.
    /// </summary>
    private string memberID;

    public string TeamMember
    {
      get{ return teamMember.text; }
      set{ teamMember.text = value; }
    }

    public string MemberID
    {
        get{ return memberID; }
        set{ memberID = value; }
    }

    public void EnableKickButton()
    {
        kickBtn.SetActive(true);     
    }

    public void DisableKickButton()
    {
         kickBtn.SetActive(false);
    }

    public void KickPlayerOut()
    {
        platoonMembersManager.KickMemberOutPlatoon(TeamMember, MemberID);
    }
}
