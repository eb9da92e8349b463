/*
 * Serializable record of one chest's contents; cardRewardsIndexes[i] pairs with
 * cardRewardsAmounts[i].
 */
using UnityEngine;

[System.Serializable]
public class Chest
{
    public ChestRarity rarity;
    public ChestOrigin type;
    public int totalGold;
    public int totalMedals;
    public int[] cardRewardsIndexes;
    public int[] cardRewardsAmounts;

    public Chest()
    {
        // empty contructor for serialization purposes
    }

    public Chest(ChestRarity _rarity, ChestOrigin _type, int gold, int medals, int[] cardsIndexes, int[] cardsAmounts)
    {
        rarity = _rarity;
        type = _type;
        totalGold = gold;
        totalMedals = medals;
        cardRewardsIndexes = cardsIndexes;
        cardRewardsAmounts = cardsAmounts;
    }

    /// <summary>
    /// Tier_1 Match chest with 1 gold, 1 medal and a single card entry at index 0 with amount 1.
    /// </summary>
    public static Chest TestChest()
    {
        return new Chest(ChestRarity.Tier_1, ChestOrigin.Match, 1, 1, new int[1], new int[] { 1 });
    }    
}
