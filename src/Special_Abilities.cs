/// <summary>
/// A unit card's special ability (AiStats.specialAbility); only its value enters the checksum.
/// </summary>
public enum Special_Abilities
{
    None = 0
}
