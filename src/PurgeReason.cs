/// <summary>
/// Why a bullet left play (None while it is still flying).
/// </summary>
public enum PurgeReason
{
    None = 0,
    TimedOut,
    HitCharacter,
    HitTerrain
}
