/*
 * Keeps a single GameSparksManager alive across scene loads. Any later copy destroys its own
 * GameObject in Awake.
 */
using UnityEngine;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;

public class GameSparksManager : MonoBehaviour
{
    private static GameSparksManager instance = null;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(this.gameObject);
        } else
        {
            Destroy(this.gameObject);
        }
    }
}
