using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Contents of one chest tier for one band of levels: a gold and medal range and cardRarityFactor.cardsPerChest cards,
/// each drawn from the next card type of the band's cycle, with rarity weights from cardRarityFactor. The caller sets
/// the chest's rarity and origin.
/// </summary>
[Serializable]
public class ChestRewardsData
{
    public int minGold;
    public int maxGold;
    public int minMedals;
    public int maxMedals;
    public CardRarityFactor cardRarityFactor = new CardRarityFactor();

    public void OnValidate()
    {
        minGold = Mathf.Max(0, minGold);
        maxGold = Mathf.Max(minGold, maxGold);
        minMedals = Mathf.Max(0, minMedals);
        maxMedals = Mathf.Max(minMedals, maxMedals);
        cardRarityFactor.cardsPerChest = Mathf.Max(0, cardRarityFactor.cardsPerChest);
    }

    /// <summary>
    /// Only cards unlocked at playerLevel (unlockLevel ≤ level) are drawn. A cycle type with no such card is skipped;
    /// cardTypeIndex advances once per type used.
    /// </summary>
    public Chest GetChest(int playerLevel, CardData[] deck, ref int cardTypeIndex, RewardedCardType[] cardTypesCycle)
    {
        int gold = UnityEngine.Random.Range(minGold, maxGold + 1);
        int medals = UnityEngine.Random.Range(minMedals, maxMedals + 1);
        List<int> ids = new List<int>();
        List<int> amounts = new List<int>();
        for (int i = 0; i < cardRarityFactor.cardsPerChest && cardTypesCycle != null && cardTypesCycle.Length > 0; ++i)
        {
            CardData card = null;
            for (int tries = 0; tries < cardTypesCycle.Length && card == null; ++tries)
            {
                if (cardTypeIndex < 0 || cardTypeIndex >= cardTypesCycle.Length)
                    cardTypeIndex = 0;
                RewardedCardType type = cardTypesCycle[cardTypeIndex];
                cardTypeIndex = (cardTypeIndex + 1) % cardTypesCycle.Length;
                card = DrawCard(playerLevel, deck, type);
            }
            if (card == null)
                break;
            int index = ids.IndexOf(card.id);
            if (index < 0)
            {
                ids.Add(card.id);
                amounts.Add(1);
            }
            else
                amounts[index]++;
        }
        return new Chest(ChestRarity.Free, ChestOrigin.Match, gold, medals, ids.ToArray(), amounts.ToArray());
    }

    private CardData DrawCard(int playerLevel, CardData[] deck, RewardedCardType type)
    {
        List<CardData>[] byRarity = new List<CardData>[4];
        for (int r = 0; r < 4; ++r)
            byRarity[r] = new List<CardData>();
        for (int i = 0; i < deck.Length; ++i)
        {
            if (deck[i].unlockLevel <= playerLevel && CardRewardsManager.GetRewardedCardType(deck[i]) == type)
                byRarity[(int)deck[i].rarity].Add(deck[i]);
        }
        int total = 0;
        for (int r = 0; r < 4; ++r)
            if (byRarity[r].Count > 0)
                total += cardRarityFactor.GetDistribution((CardRarity)r);
        if (total <= 0)
        {
            for (int r = 0; r < 4; ++r)
                if (byRarity[r].Count > 0)
                    return byRarity[r][UnityEngine.Random.Range(0, byRarity[r].Count)];
            return null;
        }
        int value = UnityEngine.Random.Range(0, total);
        for (int r = 0; r < 4; ++r)
        {
            if (byRarity[r].Count == 0)
                continue;
            value -= cardRarityFactor.GetDistribution((CardRarity)r);
            if (value < 0)
                return byRarity[r][UnityEngine.Random.Range(0, byRarity[r].Count)];
        }
        return null;
    }
}
