/// <summary>
/// How a WalkerWithPhysics moves: not at all, forward towards its move target, or in any direction
/// (strafing and backwards) while it looks elsewhere.
/// </summary>
public enum MoveMode
{
    Stop = 0,
    Run = 1,
    OmniRun = 2
}
