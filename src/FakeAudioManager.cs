/*
 * Stands in for an AudioManager whose playback, playlist, volume and pause methods all have empty
 * bodies, so calls to it play no sound and change no state.
 */
using UnityEngine;
public class FakeAudioManager : AudioManager
{
    public FakeAudioManager()
    {

    }
    /// <summary>
    /// The character index and transform are accepted and ignored, so no shot sound plays.
    /// </summary>
    public void PlayPlayerShoot(int _currentChar, Transform _pos)
    {

    }
    public void PlaSoundWithDifferentPitch(string _busName, Transform _position, float _pitchMultiplier)
    {

    }

    public void PlaySound(string _name, Transform _position)
    {

    }

    public void PlaySound(string _groupName, string _clipName, Transform _position)
    {

    }

    public void PlayLoopSound(string _name, Transform _position)
    {

    }

    public void StopBus(string _name)
    {

    }
    public void ResetPlaylist()
    {

    }
    public void NextPlaylistSong()
    {

    }
    public void MutePlaylist()
    {
    }
    /// <summary>
    /// Callers that omit the playlist type pass MainMenu, which is then ignored like every other
    /// argument.
    /// </summary>
    public void RandomSongFromPlaylist(PlaylistType _playlistType = PlaylistType.MainMenu)
    {

    }
    public void EnqueueSound(string _name, Transform _position, bool _isLoop)
    {

    }
    /// <summary>
    /// The three per-player pitch values are discarded along with the character index.
    /// </summary>
    public void PlayPlayerReload(int _currentChar, float _player1pitch, float _player2pitch, float _player3pitch, Transform _pos)
    {

    }
    public void SetAudioOnOrOff(bool _isOn)
    {

    }

    public void SetMasterAudioSFXVolume(float _volume)
    {

    }

    public void SetMasterAudioMusicVolume(float _volume)
    {

    }
    public void SetPlaylistVolume(float _volume)
    {

    }
    public void PlaySongFromPlaylist(string _name, PlaylistType _playlistType)
    {

    }
    public void PauseAll()
    {

    }
    public void ResumeAll()
    {

    }
}
