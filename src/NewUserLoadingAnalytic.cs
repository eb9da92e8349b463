/*
 * Sends the "LoadingScreen" event only once per install. The PlayerPrefs key marks that it has
 * already been sent.
 */
using UnityEngine;

public class NewUserLoadingAnalytic : MonoBehaviour
{
    void Awake()
    {
        if (!PlayerPrefs.HasKey("firstLoadLoadingAnalytic"))
        {
            Debug.Log("loading analytic");
            ServiceLocator.AnalyticsDispatcher.DispatchAnalytics("LoadingScreen");

            PlayerPrefs.SetInt("firstLoadLoadingAnalytic", 0);
        }
    }
}
