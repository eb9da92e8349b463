/*
 * Serializable set of editable multiline strings, one per platform, with a lookup that returns the
 * field matching the detected platform.
 */
using UnityEngine;

/// <summary>
/// Platform key thing
/// </summary>
[System.Serializable]
public class PlatformKey
{
    [Multiline]
    public string androidKey = "http://aeriacanada.com/";
    [Multiline]
    public string iOSKey = "http://aeriacanada.com/";
    [Multiline]
    public string winRTKey = "http://aeriacanada.com/";
    [Multiline]
    public string amazonKey = "http://aeriacanada.com/";
    [Multiline]
    public string standAloneKey = "http://aeriacanada.com/";
    [Multiline]
    public string editorKey = "http://aeriacanada.com/";

    /// <summary>
    /// Return the key the of current platform.
    /// </summary>
    public string GetCurrentPlatformKey()
    {
        PlatformDetector detector = new PlatformDetector();

        // PlatformDetector as shown always reports Android, so this switch returns androidKey. The
        // Windows and Mac standalone cases share standAloneKey.
        switch (detector.GetCurrentPlatform())
        {
            case Platform.Editor:
                return editorKey;
            case Platform.Windows_Standalone:
            case Platform.MacOS_Standalone:
                return standAloneKey;
            case Platform.iOS:
                return iOSKey;
            case Platform.WinRT:
                return winRTKey;
            case Platform.Android:
                return androidKey;
            case Platform.Amazon:
                return amazonKey;
            // Any other Platform value falls back to the same literal the fields start with.
            default:
                return "http://aeriacanada.com/";
        }
    }
}
