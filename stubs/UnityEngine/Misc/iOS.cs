// Stand-in for the UnityEngine.iOS namespace (the game only imports it).
namespace UnityEngine.iOS
{
    internal static class Namespace
    {
    }
}
