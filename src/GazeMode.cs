/// <summary>
/// Where a WalkerWithPhysics looks: anywhere, or at its gaze target.
/// </summary>
public enum GazeMode
{
    DontCare = 0,
    LookAtTarget = 1
}
