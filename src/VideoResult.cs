/// <summary>
/// Outcome of a rewarded video, handed to AdStatusCallback.onVideoAdWatched.
/// </summary>
public enum VideoResult
{
    ADFINISHED
}
