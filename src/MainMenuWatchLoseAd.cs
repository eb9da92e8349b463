/*
 * Acts once when the main menu starts, on two static flags. It may show a rewarded ad after a
 * short delay and may spawn a review prompt. Each flag is cleared as soon as it is read, so one
 * setting leads to at most one attempt.
 */
using System.Collections;
using UnityEngine;

public class MainMenuWatchLoseAd : MonoBehaviour, AdStatusCallback
{

    public static bool mustShowAd = false;
    public static bool mustShowRateUsPopUp;

    public GameObject rateUsPrefab;

    public int fixedUpdatesToWaitBeforeRunningAd = 20;

    void Start()
    {
        if ( ServiceLocator.HasAdManager() && mustShowAd)
        {
            mustShowAd = false;
            // If no video is ready the request is dropped, and the flag has already been cleared.
            if (ServiceLocator.adManager.isVideoReady())
            {
                StartCoroutine("ShowAdRoutine");
            }
        }

        if(mustShowRateUsPopUp)
        {
            mustShowRateUsPopUp = false;
            if(ReviewPopUp.ShouldITurnOnPopUp())
            {
                GameObject.Instantiate(rateUsPrefab);
            }
        }
    }

    void OnDisable()
    {
        StopAllCoroutines();
    }

    IEnumerator ShowAdRoutine()
    {
        // Waits fixedUpdatesToWaitBeforeRunningAd physics steps, 20 by default, before showing the
        // ad.
        for (int i = 0; i < fixedUpdatesToWaitBeforeRunningAd; ++i)
        {
            yield return new WaitForFixedUpdate();
        }

        ServiceLocator.adManager.ShowRewardedAd(this);
    }

    public void onVideoAdWatched(VideoResult result)
    {
        Debug.LogFormat("VideoAdWatched by loser player with result:{0}. Refresh tomers here!", result);
        // Timers are refreshed for any result, finished or not.
        ServiceLocator.sessionManager.RefreshExistingTimers();
    }
}
