using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using UnityEngine;

/// <summary>
/// Platoon (clan) membership: joins an open platoon or asks to enter a closed one (its waiting area).
/// </summary>
public class PlatoonManager : MonoBehaviour
{
    public void JoinClan(string platoonName)
    {
        new LogEventRequest_ACCEPT_PLATOON_REQUEST().Set_platoonID(platoonName).Set_memberID(GameSparksPlayerData.playerID).Send(OnResponse);
    }

    public void SendPlatoonRequest(string platoonName)
    {
        new LogEventRequest_PLATOON_WAITING_AREA().Set_platoonID(platoonName).Set_memberName(ServiceLocator.SaveSystem.GetPlayerName())
            .Set_memberID(GameSparksPlayerData.playerID).Set_memberTrophies(ServiceLocator.SaveSystem.GetPlayerLevel()).Send(OnResponse);
    }

    private void OnResponse(LogEventResponse response)
    {
        if (response.HasErrors)
            Debug.Log("Platoon request failed: " + response.Errors);
    }
}
