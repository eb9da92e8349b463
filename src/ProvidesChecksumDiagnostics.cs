/// <summary>
/// Explains a checksum as text, indented by indentationLevel, to find where two peers desynced.
/// </summary>
public interface ProvidesChecksumDiagnostics
{
    string ProvideChecksumDiagnostics(int indentationLevel);
}
