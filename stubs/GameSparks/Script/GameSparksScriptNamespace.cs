// Stand-in for the GameSparks.Script.GameSparks namespace, which TriggerAudioInUIEvent imports without using any of its members.
namespace GameSparks.Script.GameSparks
{
    internal static class GameSparksScriptNamespace
    {
    }
}
