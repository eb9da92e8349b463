using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The player's own platoon: fills the member table (kick buttons for its owner), lets the owner kick a member and a
/// member (or the owner) leave. A player who finds himself out of the platoon he was in, without leaving, sees the
/// kicked panel.
/// </summary>
public class PlatoonMembersManager : MonoBehaviour
{
    public MemberTableLogic memberTable;
    public Text platoonNameTxt;

    public string teamId;
    public string ownerId;
    private bool leaving;

    public void RefreshMembers()
    {
        new LogEventRequest_TEAM_LIST().Send(OnTeamList);
    }

    private void OnTeamList(LogEventResponse response)
    {
        if (PlatoonManager.Failed(response))
            return;
        GSData team = response.ScriptData == null ? null : response.ScriptData.GetGSData("team");
        if (team == null && teamId != null && !leaving)
            Objects.platoonKickedPanel.enableGameObjects();
        leaving = false;
        teamId = team == null ? null : team.GetString("platoonID");
        ownerId = team == null ? null : team.GetString("owner");
        platoonNameTxt.text = team == null ? string.Empty : team.GetString("platoonName");
        List<object> members = team == null ? new List<object>() : (List<object>)team.BaseData["members"];
        for (int i = 0; i < memberTable.cells.Length; i++)
        {
            IDictionary<string, object> member = i < members.Count ? (IDictionary<string, object>)members[i] : null;
            memberTable.cells[i].TeamMember = member == null ? string.Empty : (string)member["displayName"];
            memberTable.cells[i].MemberID = member == null ? null : (string)member["id"];
        }
        memberTable.UpdateTable();
        if (ownerId == GameSparksPlayerData.playerID)
            memberTable.EnableKickButtons();
        else
            memberTable.DisableKickButtons();
        Objects.platoonManager.RefreshWaitingArea(ownerId == GameSparksPlayerData.playerID ? teamId : null);
        Objects.teamChatManager.RefreshChat();
    }

    public void KickMemberOutPlatoon(string memberName, string memberId)
    {
        new LogEventRequest_REMOVE_MEMBER().Set_teamId(teamId).Set_playerToRemoveId(memberId).Send(OnResponse);
    }

    /// <summary>
    /// A member removes himself; the owner leaves through TEAM_OWNER_LEAVES, which hands the platoon to the next member.
    /// </summary>
    public void LeavePlatoon()
    {
        leaving = true;
        if (ownerId == GameSparksPlayerData.playerID)
            new LogEventRequest_TEAM_OWNER_LEAVES().Set_platoonID(teamId).Set_memberID(GameSparksPlayerData.playerID).Send(OnResponse);
        else
            new LogEventRequest_REMOVE_MEMBER().Set_teamId(teamId).Set_playerToRemoveId(GameSparksPlayerData.playerID).Send(OnResponse);
    }

    private void OnResponse(LogEventResponse response)
    {
        if (!PlatoonManager.Failed(response))
            Objects.platoonManager.Refresh();
    }

    private static ObjectsForGamesparks Objects
    {
        get { return GameObject.Find("ObjectsForGamesparks").GetComponent<ObjectsForGamesparks>(); }
    }
}
