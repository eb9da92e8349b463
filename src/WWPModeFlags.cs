/// <summary>
/// Options of WalkerWithPhysics commands. LookAtEyeLevel raises the gaze target by the eye height, so
/// the walker aims at eye level rather than at the target's base.
/// </summary>
[System.Flags]
public enum WWPModeFlags
{
    None = 0,
    LookAtEyeLevel = 1
}
