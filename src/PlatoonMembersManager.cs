using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using UnityEngine;

/// <summary>
/// Members of the player's platoon; the owner can kick one out.
/// </summary>
public class PlatoonMembersManager : MonoBehaviour
{
    public void KickMemberOutPlatoon(string memberName, string memberId)
    {
        new LogEventRequest_REMOVE_MEMBER().Set_playerToRemoveId(memberId).Send(OnResponse);
    }

    private void OnResponse(LogEventResponse response)
    {
        if (response.HasErrors)
            Debug.Log("Could not remove member: " + response.Errors);
    }
}
