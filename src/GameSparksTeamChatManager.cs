using UnityEngine;

/// <summary>
/// Team chat of the platoon screen (referenced by ObjectsForGamesparks).
/// </summary>
public class GameSparksTeamChatManager : MonoBehaviour
{
}
