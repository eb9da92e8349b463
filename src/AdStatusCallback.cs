/// <summary>
/// Receives the outcome of a rewarded video shown by AdvertisingManager.
/// </summary>
public interface AdStatusCallback
{
    void onVideoAdWatched(VideoResult result);
}
