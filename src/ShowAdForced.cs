/*
 * Shows a rewarded ad on the first physics step when an ad manager exists and a video is ready,
 * then never again; the result is ignored.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Analytics;

public class ShowAdForced : MonoBehaviour, AdStatusCallback
{
    bool hasPlayAd = false;

    void FixedUpdate()
    {
        if (!hasPlayAd && ServiceLocator.HasAdManager() && ServiceLocator.adManager.isVideoReady())
        {
            Debug.Log("Going to play Ad");
            // Set before the request, so later steps never ask again.
            hasPlayAd = true;
            ServiceLocator.adManager.ShowRewardedAd(this);
        }
    }
    public void onVideoAdWatched(VideoResult result)
    {
        if (result == VideoResult.ADFINISHED)
        {

        }
    }
}
