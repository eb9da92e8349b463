/// <summary>
/// Card rarities; used as an index 0..3 into per-rarity arrays (colours, backgrounds, leveling).
/// </summary>
public enum CardRarity
{
    Normal,
    Uncommon,
    Rare,
    Legendary
}
