using GameSparks.Api.Messages;
using UnityEngine;

/// <summary>
/// GameSparks messages of the team (platoon) screens. On "GameSparksService"; GameSparksInitialConfig binds it to the
/// scene's "ObjectsForGamesparks": a join-team message refreshes the platoon screen, a team chat message goes to the chat.
/// </summary>
public class GameSparksMessageManager : MonoBehaviour
{
    public ObjectsForGamesparks objects;

    public void GameSparksInitialConfig()
    {
        objects = GameObject.Find("ObjectsForGamesparks").GetComponent<ObjectsForGamesparks>();
        ScriptMessage_JoinTeamMessage.Listener = message => objects.platoonManager.Refresh();
        TeamChatMessage.Listener = objects.teamChatManager.OnTeamChatMessage;
    }
}
