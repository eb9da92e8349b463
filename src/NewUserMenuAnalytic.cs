/*
 * Sends the "MainMenuScreen" event only once per install, using a PlayerPrefs key as the sent
 * marker.
 */
using UnityEngine;

public class NewUserMenuAnalytic : MonoBehaviour
{
    void Awake()
    {
        if (!PlayerPrefs.HasKey("firstLoadMenuAnalytic"))
        {
            Debug.Log("menu analytic");
            ServiceLocator.AnalyticsDispatcher.DispatchAnalytics("MainMenuScreen");

            PlayerPrefs.SetInt("firstLoadMenuAnalytic", 0);
        }
    }
}
