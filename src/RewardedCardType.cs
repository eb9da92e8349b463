/// <summary>
/// Card categories used by the reward cycles (unit classes and spells).
/// </summary>
public enum RewardedCardType
{
    None,
    Range,
    Melee,
    Tank,
    Spell
}
