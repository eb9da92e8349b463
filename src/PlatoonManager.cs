using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The platoon (clan) screen: creates a platoon (name from ObjectsForGamesparks.inputText, type and required trophies as
/// PlatoonInfoManager shows them), lists platoons in the PlatoonCellLogic cells, joins an open one or asks to enter a
/// closed one (its waiting area), and lets the owner accept requests from the waiting area. A platoon's id is its name.
/// </summary>
public class PlatoonManager : MonoBehaviour
{
    public PlatoonInfoManager platoonInfo;
    public PlatoonCellLogic[] platoonCells;
    public MemberTableLogic waitingTable;

    void OnEnable()
    {
        Refresh();
    }

    public void CreatePlatoon()
    {
        string platoonName = Objects.inputText.GetComponent<InputField>().text;
        if (platoonName == string.Empty)
        {
            ShowError("EMPTY_INPUT_CLAN");
            return;
        }
        new LogEventRequest_REGISTER_PLATOON().Set_platoonID(platoonName).Set_platoonName(platoonName)
            .Set_platoonType(platoonInfo.platoonTypeTxt.text).Set_platoonDescription(string.Empty)
            .Set_platoonRequiredTrophies(int.Parse(platoonInfo.trophiesAmountTxt.text)).Send(OnResponse);
    }

    public void JoinClan(string platoonName)
    {
        new LogEventRequest_ACCEPT_PLATOON_REQUEST().Set_platoonID(platoonName).Set_memberID(GameSparksPlayerData.playerID).Send(OnResponse);
    }

    public void SendPlatoonRequest(string platoonName)
    {
        new LogEventRequest_PLATOON_WAITING_AREA().Set_platoonID(platoonName).Set_memberName(ServiceLocator.SaveSystem.GetPlayerName())
            .Set_memberID(GameSparksPlayerData.playerID).Set_memberTrophies(ServiceLocator.SaveSystem.GetPlayerLevel()).Send(OnResponse);
    }

    /// <summary>
    /// The owner takes a player from the waiting area (a row of waitingTable) into the platoon.
    /// </summary>
    public void AcceptPlatoonRequest(MemberCellLogic request)
    {
        new LogEventRequest_ACCEPT_PLATOON_REQUEST().Set_platoonID(Objects.platoonMembersManager.teamId).Set_memberID(request.MemberID).Send(OnResponse);
    }

    /// <summary>
    /// Reloads the platoon list, the player's own platoon (members, chat) and, for its owner, the waiting area.
    /// </summary>
    public void Refresh()
    {
        if (GameSparksPlayerData.playerID == null)
            return;
        new LogEventRequest_GET_PLATOON_LIST().Set_platoonsToRetrieve(platoonCells.Length).Send(OnPlatoonList);
        Objects.platoonMembersManager.RefreshMembers();
    }

    /// <summary>
    /// Fills waitingTable with the requests to enter the owner's platoon; no platoon (null) empties it.
    /// </summary>
    public void RefreshWaitingArea(string platoonID)
    {
        if (platoonID == null)
        {
            ShowWaitingArea(new List<object>());
            return;
        }
        new LogEventRequest_GET_PLATOON_WAITING_AREA().Set_platoonID(platoonID).Set_memberName(ServiceLocator.SaveSystem.GetPlayerName()).Send(response =>
        {
            if (!Failed(response))
                ShowWaitingArea(ScriptList(response, "waitingArea"));
        });
    }

    private void ShowWaitingArea(List<object> waiting)
    {
        for (int i = 0; i < waitingTable.cells.Length; i++)
        {
            IDictionary<string, object> entry = i < waiting.Count ? (IDictionary<string, object>)waiting[i] : null;
            waitingTable.cells[i].TeamMember = entry == null ? string.Empty : (string)entry["memberName"];
            waitingTable.cells[i].MemberID = entry == null ? null : (string)entry["memberID"];
        }
        waitingTable.UpdateTable();
    }

    private void OnPlatoonList(LogEventResponse response)
    {
        if (Failed(response))
            return;
        List<object> platoons = ScriptList(response, "platoons");
        for (int i = 0; i < platoonCells.Length; i++)
        {
            PlatoonCellLogic cell = platoonCells[i];
            cell.gameObject.SetActive(i < platoons.Count);
            if (i >= platoons.Count)
                continue;
            GSData platoon = new GSData((IDictionary<string, object>)platoons[i]);
            cell.TeamID = platoon.GetString("platoonID");
            cell.TeamName = platoon.GetString("platoonName");
            cell.IsClosed = platoon.GetString("platoonType") == "closed";
            cell.RequiredTrophies = platoon.GetInt("platoonRequiredTrophies").Value;
            cell.TeamMembers = platoon.GetInt("membersCount").ToString();
            cell.UpdateJoinButton(platoon.GetInt("membersCount").Value);
            cell.SetTeamTypeIndicator();
        }
    }

    private void OnResponse(LogEventResponse response)
    {
        if (!Failed(response))
            Refresh();
    }

    private static ObjectsForGamesparks Objects
    {
        get { return GameObject.Find("ObjectsForGamesparks").GetComponent<ObjectsForGamesparks>(); }
    }

    public static List<object> ScriptList(GSTypedResponse response, string name)
    {
        IDictionary<string, object> data = GSJson.From(response.ScriptData.JSON) as IDictionary<string, object>;
        return data[name] as List<object>;
    }

    /// <summary>
    /// A response with errors shows GameSparksErrorManager's pop-up for the server's code.
    /// </summary>
    public static bool Failed(GSTypedResponse response)
    {
        if (response.HasErrors)
        {
            Debug.Log("Platoon request failed: " + response.Errors.JSON);
            ShowError(response.Errors.GetString("eventKey") ?? response.Errors.GetString("@class"));
        }
        return response.HasErrors;
    }

    private static void ShowError(string code)
    {
        GameObject.Find("GameSparksService").GetComponent<GameSparksErrorManager>().GetErrorPopUp(code);
    }
}
