// Stand-in for GameSparks.Platforms.DefaultPlatform: the component that connects the SDK; the local backend needs no connection.
using UnityEngine;

namespace GameSparks.Platforms
{
    public class DefaultPlatform : MonoBehaviour
    {
    }
}
