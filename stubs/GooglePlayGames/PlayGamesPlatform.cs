// Stand-in for Google Play Games' PlayGamesPlatform (sign-in is never available here).
namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static bool DebugLogEnabled { get; set; }
    }
}
