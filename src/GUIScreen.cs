using UnityEngine;

/// <summary>
/// One screen of an IMGUI menu. Screens share a GameObject; only the enabled one draws.
/// </summary>
public class GUIScreen : MonoBehaviour
{
    /// <summary>
    /// Disables this screen and enables the screen T, adding it the first time.
    /// </summary>
    protected void SetScreen<T>() where T : GUIScreen
    {
        T screen = GetComponent<T>();
        if (screen == null)
        {
            screen = gameObject.AddComponent<T>();
        }
        enabled = false;
        screen.enabled = true;
    }
}
