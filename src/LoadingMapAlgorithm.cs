/// <summary>
/// How WorldBuilder builds a loaded map: one chunk per frame, one chunk column per frame, or all
/// at once.
/// </summary>
public enum LoadingMapAlgorithm
{
    Original_Coroutine,
    Coroutine,
    OneStep
}
