// Stand-in for DarkTonic's MasterAudio EventSounds component (headless): holds disableSounds; no sound is played.
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    public class EventSounds : MonoBehaviour
    {
        public bool disableSounds;
    }
}
