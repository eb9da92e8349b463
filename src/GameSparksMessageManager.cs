using UnityEngine;

/// <summary>
/// GameSparks messages of the team (platoon) screens. On "GameSparksService"; GameSparksInitialConfig binds it to the
/// scene's "ObjectsForGamesparks".
/// </summary>
public class GameSparksMessageManager : MonoBehaviour
{
    public ObjectsForGamesparks objects;

    public void GameSparksInitialConfig()
    {
        objects = GameObject.Find("ObjectsForGamesparks").GetComponent<ObjectsForGamesparks>();
    }
}
