/// <summary>
/// A card summons a unit (AI) or casts a spell.
/// </summary>
public enum CardType
{
    AI,
    Spell
}
