using System;

/// <summary>
/// Draw weights of a card per rarity (index = (int)CardRarity), depending on whether the player can already
/// collect it and whether it is behind the average of its group. A weight of 100 or more makes the card mandatory.
/// </summary>
[Serializable]
public class RarityProbabilityController
{
    public int[] notAvailableProbability = { 10, 10, 10, 10 };
    public int[] availableProbability = { 10, 10, 10, 10 };
    public int[] repeatedProbability = { 10, 10, 10, 10 };

    public int GetProbability(CardRarity rarity, bool isAvailableForCollection, bool isRepeated)
    {
        if (!isAvailableForCollection)
            return notAvailableProbability[(int)rarity];
        if (isRepeated)
            return repeatedProbability[(int)rarity];
        return availableProbability[(int)rarity];
    }
}
