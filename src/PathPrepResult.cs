/// <summary>
/// The outcome of preparing a path request, before the search itself runs.
/// </summary>
public enum PathPrepResult
{
    ReadyForSearch,
    NoConnectionFromStart,
    NoConnectionToGoal,
    LowLevelPathFound,
    NotApplicable,
    Complete
}
