using System.Collections.Generic;
using GameSparks.Api.Messages;
using GameSparks.Api.Requests;
using GameSparks.Core;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Team chat of the platoon screen (referenced by ObjectsForGamesparks): sends the typed line to the player's platoon,
/// fills ChatTableLogic with the last lines (newest at the bottom) and adds each new line as it arrives.
/// </summary>
public class GameSparksTeamChatManager : MonoBehaviour
{
    public ChatTableLogic chatTable;
    public InputField messageInput;

    private string TeamId
    {
        get { return GameObject.Find("ObjectsForGamesparks").GetComponent<ObjectsForGamesparks>().platoonMembersManager.teamId; }
    }

    public void SendChatMessage()
    {
        if (messageInput.text == string.Empty || TeamId == null)
            return;
        new SendTeamChatMessageRequest().SetTeamId(TeamId).SetMessage(messageInput.text).Send(response =>
        {
            if (!PlatoonManager.Failed(response))
                messageInput.text = string.Empty;
        });
    }

    public void RefreshChat()
    {
        if (TeamId == null)
        {
            chatTable.clearChatMessages();
            return;
        }
        new ListTeamChatRequest().SetTeamId(TeamId).SetEntryCount(chatTable.cells.Length).Send(response =>
        {
            if (PlatoonManager.Failed(response))
                return;
            List<ChatTableLogic.PlayerMessageData> lines = new List<ChatTableLogic.PlayerMessageData>();
            foreach (GSData line in response.ChatMessages)
                lines.Add(new ChatTableLogic.PlayerMessageData { player = line.GetString("who"), messages = line.GetString("message"), playerID = line.GetString("fromId") });
            chatTable.setChatMessage(lines.ToArray());
        });
    }

    public void OnTeamChatMessage(TeamChatMessage message)
    {
        if (message.TeamId == TeamId)
            chatTable.updateChatMessage(message.Who, message.Message, message.FromId);
    }
}
