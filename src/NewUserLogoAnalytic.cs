/*
 * Sends the "LogoScreen" event only once per install, using a PlayerPrefs key as the sent marker.
 */
using UnityEngine;

public class NewUserLogoAnalytic : MonoBehaviour
{
    void Awake()
    {
        if (!PlayerPrefs.HasKey("firstLoadLogoAnalytic"))
        {
            Debug.Log("LOGO analytic");
            ServiceLocator.AnalyticsDispatcher.DispatchAnalytics("LogoScreen");

            PlayerPrefs.SetInt("firstLoadLogoAnalytic", 0);
        }
    }
}
