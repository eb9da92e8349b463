/*
 * Records this GameObject's name in the RealAudioManager static field for the selected playlist
 * type, so that the playlist controller can later be referred to by name.
 */
using UnityEngine;

public class PlayListControllerRegister : MonoBehaviour
{
    public PlaylistType PlaylistType;
    private void Awake()
    {
        // If several registers share a type, the one whose Awake runs last overwrites the others.
        switch (PlaylistType)
        {
            case PlaylistType.MainMenu:
                RealAudioManager.mainMenuPlaylistControllerName = gameObject.name;
                break;
            case PlaylistType.ChestOpening:
                RealAudioManager.chestOpeningPlaylistControllerName = gameObject.name;
                break;
            case PlaylistType.Gameplay:
                RealAudioManager.gameplayPlaylistControllerName = gameObject.name;
                break;
            case PlaylistType.Win:
                RealAudioManager.winPlaylistControllerName = gameObject.name;
                break;
            case PlaylistType.Lose:
                RealAudioManager.losePlaylistControllerName = gameObject.name;
                break;
            case PlaylistType.Tie:
                RealAudioManager.tieMenuPlaylistControllerName = gameObject.name;
                break;
            // Any value without its own case is stored as the main menu controller name.
            default:
                RealAudioManager.mainMenuPlaylistControllerName = gameObject.name;
                break;
        }
    }
}
