/*
 * Opens the URL configured for the current platform when pressed, doing nothing if that platform
 * has none.
 */
using UnityEngine;

public class OpenUrlButton : MonoBehaviour
{
    public PlatformKey perPlatformUrls;

    public void OnOpenUrlPressed()
    {
        string url = perPlatformUrls.GetCurrentPlatformKey();
        if (!string.IsNullOrEmpty(url))
            Application.OpenURL(url);
    }
}
