/// <summary>
/// Which ways a border crossing can be walked.
/// </summary>
public enum Directionality
{
    None,
    Origin2Destination,
    Destination2Origin,
    Bidirectional
}
