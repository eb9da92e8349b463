/*
 * Registers itself in ServiceLocator and reacts to every pause and resume after the first
 * OnApplicationPause call. On pause it forces the connection manager to disconnect and sends an
 * analytics event naming the current menu page. On resume it cancels matchmaking when both a
 * matchmaking panel and a client game exist, and otherwise spawns a new connection manager. The
 * connection steps are skipped while the tutorial manager disallows networking.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class ExecuteOnApplicationPause : MonoBehaviour
{
    public GameObject connectionManagerPrefab;

    private bool isFirstTime = true;

    // Start is called before the first frame update
    void Start()
    {
        ServiceLocator.onApplicationPauseManager = this;
    }

    void OnApplicationFocus(bool hasFocus)
    {

    }

    void OnApplicationPause(bool pauseStatus)
    {
        // Unity calls OnApplicationPause once at startup. That first call is skipped here so it is
        // not handled as a resume.
        if (isFirstTime)
        {
            isFirstTime = false;
            return;
        }

        CheckConnectionManagerLive(pauseStatus);

        if (pauseStatus)
        {
            GameObject pageSnappingObject = GameObject.Find("Horizontal Scroll Snap");
            if (pageSnappingObject != null)
            {
                HorizontalScrollSnap pageSnapping = pageSnappingObject.GetComponent<HorizontalScrollSnap>();

                if (pageSnapping != null)
                {
                    string[] list = { "Inventory", "Character", "Main", "Social", "Rewards", "Settings" };

                    // The page index selects a name from list. An index of 6 or more sends
                    // nothing.
                    if (pageSnapping._currentPage < list.Length)
                        ServiceLocator.AnalyticsDispatcher.DispatchAnalytics<string>("OnApplicationPause called", "Screen", list[pageSnapping._currentPage]);
                }
            }
        }
    }

    private void CheckConnectionManagerLive(bool _pause)
    {
        if (!ServiceLocator.tutorialManager.AllowNetworking())
        {
            return;
        }

        if (_pause)
        {
            if (ServiceLocator.connectionManager != null)
            {
                ServiceLocator.connectionManager.ForceDisconnection();
            }
        }
        else
        {
            if (ServiceLocator.lookingForMatchPanel != null && ServiceLocator.clientGame != null)
            {
                ServiceLocator.lookingForMatchPanel.CancelMatchMakingByAppPause();
            }
            else
            {
                Instantiate(connectionManagerPrefab);
            }
        }
    }
}
