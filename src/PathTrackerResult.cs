/// <summary>
/// What a unit following a path should do next.
/// </summary>
public enum PathTrackerResult
{
    Impossible,
    Arrived,
    NewCoordinate,
    Searching,
    ExistingCoordinate,
    Stopped
}
