using System;
using UnityEngine;

/// <summary>
/// How many cards a chest holds and the weight of each rarity when one is drawn.
/// </summary>
[Serializable]
public class CardRarityFactor
{
    public int cardsPerChest = 3;
    [Range(0, 100)]
    public int commonDistribution = 50;
    [Range(0, 100)]
    public int uncommonDistribution = 30;
    [Range(0, 100)]
    public int rareDistribution = 15;
    [Range(0, 100)]
    public int legendaryDistribution = 5;

    public int GetDistribution(CardRarity rarity)
    {
        switch (rarity)
        {
            case CardRarity.Uncommon:
                return uncommonDistribution;
            case CardRarity.Rare:
                return rareDistribution;
            case CardRarity.Legendary:
                return legendaryDistribution;
            default:
                return commonDistribution;
        }
    }
}
