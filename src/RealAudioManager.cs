/*
 * Plays music and sound effects through MasterAudio and acts as the shared audio manager. Awake
 * registers it in ServiceLocator and creates the sound queue, and Start picks a playlist from the
 * active scene's name. Playlist types resolve to controller names held in static fields, and
 * currentPlaylist tracks the one playing so that switching can stop or pause the previous one.
 * Simulation code can enqueue sounds, which FixedUpdate plays in order. isAudioOn silences most
 * calls, but the volume setters, PlaySongFromPlaylist, MutePlaylist, PauseAll and ResumeAll run
 * regardless.
 */
using System.Collections.Generic;
using UnityEngine;
using DarkTonic.MasterAudio;
using UnityEngine.SceneManagement;


public class RealAudioManager : MonoBehaviour, AudioManager
{
    /// <summary>
    /// These names are set from outside; any left unset resolves to null in
    /// GetPlaylistControllerName.
    /// </summary>
    public static string mainMenuPlaylistControllerName;
    public static string chestOpeningPlaylistControllerName;
    public static string gameplayPlaylistControllerName;
    public static string winPlaylistControllerName;
    public static string losePlaylistControllerName;
    public static string tieMenuPlaylistControllerName;
    private string currentPlaylist;

    /// <summary>
    /// Filled by EnqueueSound and emptied each FixedUpdate.
    /// </summary>
    private List<AudioOnList> queueAudios;

    private bool isAudioOn = true;

    /// <summary>
    /// Turning audio off mutes the playlist; turning it back on unmutes it.
    /// </summary>
    public void SetAudioOnOrOff(bool _isOn)
    {
        isAudioOn = _isOn;
        if (_isOn)
        {
            MasterAudio.UnmutePlaylist();
        }
        else
        {
            MutePlaylist();
        }
    }

    void Awake ()
    {
        // Registered in Awake, ahead of Start, so the Start methods of objects loaded along with
        // it can already use it.
        ServiceLocator.audioManager = this;

        queueAudios = new List<AudioOnList>();
    }

    void Start()
    {
        PlayCurrentScenePlaylist();
    }

    public void PlayPlayerShoot(int _currentChar, Transform _pos)
    {
        if (!isAudioOn) return;

        // Only character indexes 0, 1 and 2 have a shot sound; any other value plays nothing.
        if (_currentChar == 0)
        {
            MasterAudio.PlaySound3DAtTransformAndForget("Character1Shoot", _pos, 1.0f);
        }
        if (_currentChar == 1)
        {
            MasterAudio.PlaySound3DAtTransformAndForget("Character2Shoot", _pos, 1.0f);
        }
        if (_currentChar == 2)
        {
            MasterAudio.PlaySound3DAtTransformAndForget("Character3Shoot", _pos, 1.0f);
        }
    }

    public void PlayCurrentScenePlaylist()
    {
        // Scene names map to playlist types: TutorialWin shares the Win list, and any unlisted
        // scene gets the main menu list.
        switch (SceneManager.GetActiveScene().name)
        {
            // Play Gameplay music
            case "Game":
                RandomSongFromPlaylist(PlaylistType.Gameplay);
                break;

            case "Win":
            case "TutorialWin":
                RandomSongFromPlaylist(PlaylistType.Win);
                break;

            case "Tie":
                RandomSongFromPlaylist(PlaylistType.Tie);
                break;

            case "Lose":
                RandomSongFromPlaylist(PlaylistType.Lose);
                break;
            default:
                RandomSongFromPlaylist(PlaylistType.MainMenu);
                break;
        }
    }

    public void PlayPlayerReload(int _currentChar, float _player1pitch, float _player2pitch, float _player3pitch, Transform _pos)
    {
        if (!isAudioOn) return;

        if (_currentChar == 0)
        {
            // The pitch is set on the shared CharacterReload bus and stays there for later sounds
            // on that bus.
            MasterAudio.ChangeBusPitch("CharacterReload", _player1pitch);
            MasterAudio.PlaySound3DAtTransform("Character1Reload", _pos, 1.0f);
        }
        if (_currentChar == 1)
        {
            MasterAudio.ChangeBusPitch("CharacterReload", _player2pitch);
            MasterAudio.PlaySound3DAtTransform("Character2Reload", _pos, 1.0f);
        }
        if (_currentChar == 2)
        {
            MasterAudio.ChangeBusPitch("CharacterReload", _player3pitch);
            MasterAudio.PlaySound3DAtTransform("Character3Reload", _pos, 1.0f);
        }
    }

    public void PlaSoundWithDifferentPitch(string _busName, Transform _position, float _pitchMultiplier)
    {
        if (!isAudioOn) return;

        // The same string names both the bus and the sound group played.
        MasterAudio.ChangeBusPitch(_busName, _pitchMultiplier);
        MasterAudio.PlaySound3DAtTransform(_busName, _position, 1.0f);
    }

    public void PlaySound(string _name, Transform _position)
    {
        if (!isAudioOn) return;

        MasterAudio.PlaySound3DAtTransform(_name, _position, 1);
    }

    public void PlaySound(string _groupName, string _clipName, Transform _position)
    {
        if (!isAudioOn) return;

        // Plays the named clip of the group at volume 1 without a position.
        MasterAudio.PlaySound(_groupName, 1, null, 0f, _clipName, false, false);
    }

    public void PlayLoopSound(string _name, Transform _position)
    {
        if (!isAudioOn) return;

        // The sound follows the transform as it moves.
        MasterAudio.PlaySound3DFollowTransformAndForget(_name, _position, 1);
    }

    public void StopBus(string _name)
    {
        if (!isAudioOn) return;

        MasterAudio.StopBus(_name);
    }

    public void ResetPlaylist()
    {
        if (!isAudioOn) return;

        RandomSongFromPlaylist(PlaylistType.MainMenu);
    }

    public void NextPlaylistSong()
    {
        if (!isAudioOn) return;

        MasterAudio.TriggerNextPlaylistClip();
    }

    public void MutePlaylist()
    {
        MasterAudio.MutePlaylist();
    }

    public void RandomSongFromPlaylist(PlaylistType _playlistType = PlaylistType.MainMenu)
    {
        if (!isAudioOn) return;

        // Changing playlist stops the old one; asking for the same playlist just triggers another
        // random clip on it.
        if (currentPlaylist != GetPlaylistControllerName(_playlistType))
        {
            Debug.LogFormat("Playing random from:{0} current:{1}", _playlistType, currentPlaylist);
            if (!string.IsNullOrEmpty(currentPlaylist))
            {
                Debug.LogFormat("Stoping from:{0} ", currentPlaylist);
                MasterAudio.StopPlaylist(currentPlaylist);
            }
            currentPlaylist = GetPlaylistControllerName(_playlistType);
            Debug.LogFormat("Will play random song from:{0} ", currentPlaylist);
        }

        MasterAudio.TriggerRandomPlaylistClip(currentPlaylist);
    }

    public void SetMasterAudioSFXVolume(float _volume)
    {
        MasterAudio.MasterVolumeLevel = _volume;
    }

    public void SetMasterAudioMusicVolume(float _volume)
    {
        MasterAudio.PlaylistMasterVolume = _volume;
    }

    public void SetPlaylistVolume(float _volume)
    {
        MasterAudio.PlaylistMasterVolume = _volume;
    }

    public void PlaySongFromPlaylist(string _name, PlaylistType _playlistType = PlaylistType.MainMenu)
    {
        // Unlike RandomSongFromPlaylist, this pauses the previous playlist rather than stopping
        // it.
        if (currentPlaylist != GetPlaylistControllerName(_playlistType))
        {
            if (!string.IsNullOrEmpty(currentPlaylist))
            {
                MasterAudio.PausePlaylist(currentPlaylist);
            }

            currentPlaylist = GetPlaylistControllerName(_playlistType);
        }
        Debug.Log("playing playlist " + currentPlaylist);
        MasterAudio.TriggerPlaylistClip(currentPlaylist, _name);
    }

    private string GetPlaylistControllerName(PlaylistType _playlistType)
    {
        switch (_playlistType)
        {
            case PlaylistType.MainMenu:
                return mainMenuPlaylistControllerName;
            case PlaylistType.ChestOpening:
                return chestOpeningPlaylistControllerName;
            case PlaylistType.Gameplay:
                return gameplayPlaylistControllerName;
            case PlaylistType.Win:
                return winPlaylistControllerName;
            case PlaylistType.Lose:
                return losePlaylistControllerName;
            case PlaylistType.Tie:
                return tieMenuPlaylistControllerName;
            default:
                return mainMenuPlaylistControllerName;
        }
    }

    public void PauseAll()
    {
        // Acts only on currentPlaylist.
        MasterAudio.PausePlaylist(currentPlaylist);
    }

    public void ResumeAll()
    {
        MasterAudio.UnpausePlaylist(currentPlaylist);
    }

    public void EnqueueSound(string _name, Transform _position, bool _isLoop)
    {
        // Sounds are queued only in play mode, and dropped while the simulation is rewinding or
        // after the game has ended.
        if (Application.isPlaying)
        {
            if (!isAudioOn) return;

            if (ServiceLocator.simulation.isRewinding() || ServiceLocator.simulation.hasGameEnded) return;

            queueAudios.Add(new AudioOnList(_name, _position, _isLoop));
        }
    }

    void FixedUpdate()
    {
        if (!isAudioOn) return;

        // Once the game has ended the queue is kept but not played.
        if (ServiceLocator.simulation != null)
        {
            if(ServiceLocator.simulation.hasGameEnded)
                return;
        }

        // Plays queued sounds oldest first at volume 0.5; looping ones follow their transform.
        while (queueAudios.Count > 0)
        {
            if (!queueAudios[0].isLoop)
            {
                MasterAudio.PlaySound3DAtTransform(queueAudios[0].audio, queueAudios[0].position, 0.5f);
            }
            else
            {
                MasterAudio.PlaySound3DFollowTransformAndForget(queueAudios[0].audio, queueAudios[0].position, 0.5f);
            }
            queueAudios.RemoveAt(0);
        }
    }

    /// <summary>
    /// One queued sound: its group name, the transform to play at, and whether it follows that
    /// transform.
    /// </summary>
    class AudioOnList
    {
        public string audio;
        public Transform position;
        public bool isLoop;

        public AudioOnList(string _audio, Transform _position, bool _isLoop)
        {
            audio = _audio;
            position = _position;
            isLoop = _isLoop;
        }

    }
}
