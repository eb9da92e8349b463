/// <summary>
/// A cloud timer as validated by SessionManager: its id and the seconds left (0 or less = finished).
/// </summary>
public class Timer
{
    public string id;
    public int secondsRemaining;
}
