/// <summary>
/// Outcome of comparing the local and remote checksums of one step.
/// </summary>
public enum ChecksumResult
{
    Indeterminate = 0,
    Match,
    Mismatch
}
