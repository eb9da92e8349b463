/*
 * Drives a rewarded-ad button. OnEnable loads the reward count through CheckToRestoreAds, which
 * also sets hasLoaded so that Update starts matching the button's interactable state to ad
 * readiness. ClickButton requests an ad while under maxRewardCount. Each finished ad raises the
 * count and invokes callbackEvent.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.UI.Extensions;
using UnityEngine.Analytics;

public class ShowAdButton : MonoBehaviour, AdStatusCallback
{

    private bool isFirstEnable = true;

    private Button button;

    public UnityEvent callbackEvent;

    [Tooltip("After a user has been rewarded X many times, the button is disabled.")]
    public int maxRewardCount = 1;
    [HideInInspector]
    public int rewardCount;
    public bool prevInteractible;
    const string hasDayPassedKey = "DayPassed";
    const string adsLeft = "AdsLeft";

    public ScrollSnapBase scrollBase;
    public int numberOfScreen;

    public bool hasLoaded;
    private Text mytext;

    private void OnEnable()
    {
        // The first enable returns early, so the button is not fetched and hasLoaded stays false
        // unless CheckToRestoreAds is called.
        if(isFirstEnable)
        {
            isFirstEnable = false;
            return;
        }
        button = GetComponent<Button>();
        prevInteractible = button.interactable = false;
        CheckToRestoreAds();
    }

    public void CheckToRestoreAds()
    {
        hasLoaded = true;
        // A missing key counts as 1, so a first run starts with zero rewards.
        int dayPassed = PlayerPrefs.GetInt(hasDayPassedKey, 1);
        if (dayPassed > 0)
        {
            rewardCount = 0;
            PlayerPrefs.SetInt(adsLeft, rewardCount);
        }
        else
        {
            rewardCount = PlayerPrefs.GetInt(adsLeft, 0);
        }
        // The flag is cleared after reading, so later calls load the stored count instead of
        // resetting it.
        PlayerPrefs.SetInt(hasDayPassedKey, 0);
    }

    public bool hasReachedAdLimit()
    {
        return rewardCount >= maxRewardCount;
    }

    void Update()
    {
        if (!hasLoaded) return;
        
        bool adReady = ServiceLocator.HasAdManager() && ServiceLocator.adManager.isVideoReady();
        // interactable is written only when readiness changes.
        if (adReady != prevInteractible)
        {
            prevInteractible = adReady;
            button.interactable = adReady;
        }
    }

    public void ClickButton()
    {
        
        // Both the limit and the button state must allow it; with maxRewardCount 1, a click after
        // one reward does nothing.
        if (rewardCount < maxRewardCount && button.interactable)
        {
            ServiceLocator.adManager.ShowRewardedAd(this);
        }
    }


    public void onVideoAdWatched(VideoResult result)
    {
        if (result == VideoResult.ADFINISHED)
        {
            ServiceLocator.AnalyticsDispatcher.DispatchAnalytics("watchedRewardedAd");

            Analytics.CustomEvent("watchedRewardedAd");
            // Only finished ads raise the count.
            rewardCount++;
            if (callbackEvent != null)
            {
                callbackEvent.Invoke();
            }
        }
    }

}
