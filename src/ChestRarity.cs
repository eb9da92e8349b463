/// <summary>
/// Chest tiers. Stored as int (-1 = empty slot) and listed by Enum.GetNames, so the values run 0..5 in this order.
/// </summary>
public enum ChestRarity
{
    Free,
    Quest,
    Tier_1,
    Tier_2,
    Tier_3,
    Tier_4
}
