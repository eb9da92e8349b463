/*
 * Sound and music contract: one-shot clips by name or by group and clip, queued or looping sounds,
 * shots per character, playlists, master on/off and volumes.
 */
using UnityEngine;

public interface AudioManager
{
    void PlaySound(string _name, Transform _position);
    void PlaySound(string _groupName, string _clipName, Transform _position);
    void PlayPlayerShoot(int _currentChar, Transform _pos);
    void EnqueueSound(string _name, Transform _position, bool _isLoop);
    void RandomSongFromPlaylist(PlaylistType _playlistType = PlaylistType.MainMenu);
    void ResetPlaylist();
    void SetAudioOnOrOff(bool _isOn);
    void SetMasterAudioSFXVolume(float _volume);
    void SetMasterAudioMusicVolume(float _volume);
}
