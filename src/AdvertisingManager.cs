using UnityEngine;

/// <summary>
/// Rewarded videos. Spawned by EnsureSceneHasService ("AdManager") and registered as ServiceLocator.adManager. No ad
/// network is available here: a video is always ready and every video reports it was watched to the end.
/// </summary>
public class AdvertisingManager : MonoBehaviour
{
    void Awake()
    {
        ServiceLocator.adManager = this;
    }

    public bool isVideoReady()
    {
        return true;
    }

    public void ShowRewardedAd(AdStatusCallback callback)
    {
        callback.onVideoAdWatched(VideoResult.ADFINISHED);
    }
}
