// Stand-in for DarkTonic's MasterAudio (headless): holds the volumes, bus pitches and each playlist controller's state; no sound is played.
using System.Collections.Generic;
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    public static class MasterAudio
    {
        private enum PlaylistState
        {
            Stopped,
            Playing,
            Paused
        }

        private static readonly Dictionary<string, PlaylistState> playlistStates = new Dictionary<string, PlaylistState>();
        private static readonly Dictionary<string, string> playlistClips = new Dictionary<string, string>();
        private static readonly Dictionary<string, float> busPitches = new Dictionary<string, float>();
        private static string lastPlaylistController;

        public static float MasterVolumeLevel { get; set; } = 1f;
        public static float PlaylistMasterVolume { get; set; } = 1f;
        private static bool playlistMuted;

        private static PlaylistState GetPlaylistState(string playlistControllerName)
        {
            PlaylistState state;
            return playlistControllerName != null && playlistStates.TryGetValue(playlistControllerName, out state) ? state : PlaylistState.Stopped;
        }

        public static void PlaySound(string sType, float volumePercentage = 1f, float? pitch = null, float delaySoundTime = 0f,
            string variationName = null, bool isChaining = false, bool isSingleSubscribedPlay = false)
        {
        }

        public static void PlaySound3DAtTransform(string sType, Transform sourceTrans, float volumePercentage = 1f)
        {
        }

        public static void PlaySound3DAtTransformAndForget(string sType, Transform sourceTrans, float volumePercentage = 1f)
        {
        }

        public static void PlaySound3DFollowTransformAndForget(string sType, Transform sourceTrans, float volumePercentage = 1f)
        {
        }

        public static void ChangeBusPitch(string busName, float pitch)
        {
            busPitches[busName] = pitch;
        }

        public static void StopBus(string busName)
        {
        }

        public static void TriggerPlaylistClip(string playlistControllerName, string clipName)
        {
            SetPlaylist(playlistControllerName, PlaylistState.Playing);
            playlistClips[playlistControllerName] = clipName;
        }

        public static void TriggerRandomPlaylistClip(string playlistControllerName)
        {
            SetPlaylist(playlistControllerName, PlaylistState.Playing);
        }

        public static void TriggerNextPlaylistClip()
        {
            if (lastPlaylistController != null)
            {
                SetPlaylist(lastPlaylistController, PlaylistState.Playing);
            }
        }

        public static void StopPlaylist(string playlistControllerName)
        {
            SetPlaylist(playlistControllerName, PlaylistState.Stopped);
        }

        public static void PausePlaylist(string playlistControllerName)
        {
            if (GetPlaylistState(playlistControllerName) == PlaylistState.Playing)
            {
                SetPlaylist(playlistControllerName, PlaylistState.Paused);
            }
        }

        public static void UnpausePlaylist(string playlistControllerName)
        {
            if (GetPlaylistState(playlistControllerName) == PlaylistState.Paused)
            {
                SetPlaylist(playlistControllerName, PlaylistState.Playing);
            }
        }

        public static void MutePlaylist()
        {
            playlistMuted = true;
        }

        public static void UnmutePlaylist()
        {
            playlistMuted = false;
        }

        private static void SetPlaylist(string playlistControllerName, PlaylistState state)
        {
            if (playlistControllerName == null)
            {
                return;
            }
            playlistStates[playlistControllerName] = state;
            lastPlaylistController = playlistControllerName;
        }
    }
}
