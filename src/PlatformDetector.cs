using UnityEngine;

/// <summary>
/// This thing is used to get the current platform to know which build we will use (version/ ALL_VERSION)
/// </summary>
public class PlatformDetector
{
    public PlatformDetector()
    {
    }

    public Platform GetCurrentPlatform()
    {       
        // Always reports Android, whatever device it runs on.
        return Platform.Android; 
    }
}
