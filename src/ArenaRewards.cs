/*
 * Draws the random card rewards for one player-level range. GetEarnedCardsTypeAndQuantity runs
 * GetEarnedCards, which takes the next card type from rewardCycle, keeps deck cards of that type
 * at or below the player level, splits them by rarity and scores each card through
 * cardRarityProbabilities. Cards scoring 100 or more are granted first and also fill the rest of
 * the draw. Otherwise a rarity roulette and then a card roulette draw part of the count, and the
 * method recurses on the next cycle type for the remainder. The cycle index travels by ref through
 * every pass and is returned so the caller can persist it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "ArenaRewards", menuName = "Rewards/Arena Rewards", order = 1)]
public class ArenaRewards : ScriptableObject
{
    /// <summary>
    /// These are inclusive bounds read by IsPlayerInRange; CardRewardsManager uses the first arena
    /// whose range contains the level.
    /// </summary>
    public int minPlayerLevel;
    public int maxPlayerLevel = 5;

    public RarityProbabilityController cardRarityProbabilities;

    public int cardsToEarn = 10;

    /// <summary>
    /// Card types are visited in order, one per pass of GetEarnedCards, wrapping to the start. The
    /// array must be non-empty and the incoming index must be a valid position in it.
    /// </summary>
    public RewardedCardType[] rewardCycle;

    /// <summary>
    /// These are the weights for the rarity roulette. They need not sum to 100 because
    /// CreateRouletteFromProbabilities divides by their total, and a rarity with no candidates gets
    /// weight 0. For example, with only common and rare present the weights 50, 0, 15, 0 become
    /// about 0.77, 0, 0.23, 0.
    /// </summary>
    [Range(0, 100)]
    public int commonDistribution = 50;
    [Range(0, 100)]
    public int uncommonDistribution = 30;
    [Range(0, 100)]
    public int rareDistribution = 15;
    [Range(0, 100)]
    public int legendaryDistribution = 5;
    public bool IsPlayerInRange(int playerLevel)
    {
        return playerLevel >= minPlayerLevel && playerLevel <= maxPlayerLevel;
    }

    /// <summary>
    /// earnedIds[i] and quantities[i] are filled in the same loop, so they describe the same card;
    /// a card drawn several times appears once with its summed count.
    /// </summary>
    public int GetEarnedCardsTypeAndQuantity(int playerLevel, int cycleStartingIndex, CardData[] deck, out int[] earnedIds, out int[] quantities)
    {
        List<int> ids = new List<int>();
        List<int> q = new List<int>();
        Dictionary<int, int> dict = new Dictionary<int, int>();

        // The bool result is not read here, so a pass whose card type has no candidates ends the
        // draw with fewer than cardsToEarn cards.
        GetEarnedCards(playerLevel, cardsToEarn, deck, ref cycleStartingIndex, dict);
        foreach (var item in dict)
        {
            ids.Add(item.Key);
            q.Add(item.Value);
        }
        earnedIds = ids.ToArray();
        quantities = q.ToArray();

        return cycleStartingIndex;
    }
    
    /// <summary>
    /// Adds up to cardsNeeded cards of one type to rewards, keyed by card id with a running count.
    /// </summary>
    private bool GetEarnedCards(int playerLevel, int cardsNeeded, CardData[] deck, ref int cycleIndex, Dictionary<int, int> rewards)
    {
        RewardedCardType rewardType = rewardCycle[cycleIndex];
        // The index advances before any filtering, so a type with no eligible cards still uses up
        // its cycle slot.
        cycleIndex++;
        if (cycleIndex >= rewardCycle.Length)
            cycleIndex = 0;

        // Filter by card type
        List<CardData> allCardsOfType = GetCardsOfType(playerLevel, rewardType, deck, true);
        
        List<CardData> allCardsOfTypeNormal = GetCardsOfRarity(CardRarity.Normal, allCardsOfType);
        List<CardData> allCardsOfTypeUncommon = GetCardsOfRarity(CardRarity.Uncommon, allCardsOfType);
        List<CardData> allCardsOfTypeRare = GetCardsOfRarity(CardRarity.Rare, allCardsOfType);
        List<CardData> allCardsOfTypeLegendary = GetCardsOfRarity(CardRarity.Legendary, allCardsOfType);
        int[] nProbs = FillProbabilities(allCardsOfTypeNormal);
        int[] uProbs = FillProbabilities(allCardsOfTypeUncommon);
        int[] rProbs = FillProbabilities(allCardsOfTypeRare);
        int[] lProbs = FillProbabilities(allCardsOfTypeLegendary);
        
        // A score of 100 or more marks a card as mandatory. The stored indexes point into the
        // matching rarity list.
        List<int> mandatoryNormal = GetMandatoryIndexes(nProbs);
        List<int> mandatoryUncommon = GetMandatoryIndexes(uProbs);
        List<int> mandatoryRare = GetMandatoryIndexes(rProbs);
        List<int> mandatoryLegendary = GetMandatoryIndexes(lProbs);

        // When any mandatory card exists, this pass completes the whole remaining count itself and
        // does not recurse.
        if (mandatoryNormal.Count > 0 || mandatoryUncommon.Count > 0 || mandatoryRare.Count > 0 || mandatoryLegendary.Count > 0)
        {
            int fillCount = 0;
            // Add the mandatory cards
            fillCount += FillMandatoryCardIds(rewards, mandatoryNormal, allCardsOfTypeNormal, cardsNeeded);
            // Rarities are served in the fixed order common, uncommon, rare, legendary, so when
            // the limit is reached the later rarities' mandatory cards are the ones left out.
            if (fillCount < cardsNeeded)
                fillCount += FillMandatoryCardIds(rewards, mandatoryUncommon, allCardsOfTypeUncommon, cardsNeeded);
            if (fillCount < cardsNeeded)
                fillCount += FillMandatoryCardIds(rewards, mandatoryRare, allCardsOfTypeRare, cardsNeeded);
            if (fillCount < cardsNeeded)
                fillCount += FillMandatoryCardIds(rewards, mandatoryLegendary, allCardsOfTypeLegendary, cardsNeeded);
            
            if (fillCount < cardsNeeded)
            {
                // The remainder is drawn only among mandatory cards. For example, with cardsNeeded
                // 10 and 3 mandatory cards added, 7 random draws follow among those same 3 cards.
                int notFilledCount = cardsNeeded - fillCount;

                List<int> rouletteIndexes = new List<int>();
                // Only rarities that have a mandatory card get a nonzero weight.
                rouletteIndexes.Add(mandatoryNormal.Count > 0 ? commonDistribution : 0);
                rouletteIndexes.Add(mandatoryUncommon.Count > 0 ? uncommonDistribution : 0);
                rouletteIndexes.Add(mandatoryRare.Count > 0 ? rareDistribution : 0);
                rouletteIndexes.Add(mandatoryLegendary.Count > 0 ? legendaryDistribution : 0);
                float[] globalRoulette = CreateRouletteFromProbabilities(rouletteIndexes.ToArray());

                // The masked overload scores only the mandatory cards, so roulette slot i belongs
                // to mandatoryX[i]; that is why the picks below index through the mandatory lists.
                int[] nProbs_clean = FillProbabilities(allCardsOfTypeNormal, mandatoryNormal);
                int[] uProbs_clean = FillProbabilities(allCardsOfTypeUncommon, mandatoryUncommon);
                int[] rProbs_clean = FillProbabilities(allCardsOfTypeRare, mandatoryRare);
                int[] lProbs_clean = FillProbabilities(allCardsOfTypeLegendary, mandatoryLegendary);
                float[] normalRoulette = CreateRouletteFromProbabilities(nProbs_clean);
                float[] uncommonRoulette = CreateRouletteFromProbabilities(uProbs_clean);
                float[] rareRoulette = CreateRouletteFromProbabilities(rProbs_clean);
                float[] legendaryRoulette = CreateRouletteFromProbabilities(lProbs_clean);

                int rouletteIndex = 0;
                int randomIndex = 0;
                int cardId = 0;
                for (int i = 0; i < notFilledCount; ++i)
                {
                    // Select random rarity
                    rouletteIndex = GetRandomIndexFromRoulette(globalRoulette);

                    // Select random card of given rarity from roulette
                    switch (rouletteIndex)
                    {
                        case 0: // common
                            randomIndex = GetRandomIndexFromRoulette(normalRoulette);
                            cardId = allCardsOfTypeNormal[mandatoryNormal[randomIndex]].id;
                            break;
                        case 1: // uncommon
                            randomIndex = GetRandomIndexFromRoulette(uncommonRoulette);
                            cardId = allCardsOfTypeUncommon[mandatoryUncommon[randomIndex]].id;
                            break;
                        case 2: // rare
                            randomIndex = GetRandomIndexFromRoulette(rareRoulette);
                            cardId = allCardsOfTypeRare[mandatoryRare[randomIndex]].id;
                            break;
                        case 3: // legendary
                            randomIndex = GetRandomIndexFromRoulette(legendaryRoulette);
                            cardId = allCardsOfTypeLegendary[mandatoryLegendary[randomIndex]].id;
                            break;
                    }

                    // Add card to the list and repeat
                    if (!rewards.ContainsKey(cardId)) rewards.Add(cardId, 1);
                    else rewards[cardId]++;
                }
            }

            return true;
        }
        else
        {
            // No card of this type is eligible, so the pass draws nothing and returns false
            // without recursing, even though cycleIndex has already moved on.
            if (allCardsOfType.Count == 0)
                return false;

            List<int> rouletteIndexes = new List<int>();
            // Weights are zeroed for empty rarity lists so the rarity spin skips lists it cannot
            // index.
            rouletteIndexes.Add(allCardsOfTypeNormal.Count > 0 ? commonDistribution : 0);
            rouletteIndexes.Add(allCardsOfTypeUncommon.Count > 0 ? uncommonDistribution : 0);
            rouletteIndexes.Add(allCardsOfTypeRare.Count > 0 ? rareDistribution : 0);
            rouletteIndexes.Add(allCardsOfTypeLegendary.Count > 0 ? legendaryDistribution : 0);
            float[] globalRoulette = CreateRouletteFromProbabilities(rouletteIndexes.ToArray());

            // Unity's integer Random.Range excludes its maximum, so a pass draws from half of
            // cardsNeeded (at least 1) up to cardsNeeded minus one. For example, 10 gives 5 to 9,
            // while 1 gives 1 because min equals max.
            int randomCardQuantity = UnityEngine.Random.Range(Mathf.Max(1, cardsNeeded / 2), cardsNeeded);

            float[] normalRoulette = CreateRouletteFromProbabilities(nProbs);
            float[] uncommonRoulette = CreateRouletteFromProbabilities(uProbs);
            float[] rareRoulette = CreateRouletteFromProbabilities(rProbs);
            float[] legendaryRoulette = CreateRouletteFromProbabilities(lProbs);

            int rouletteIndex = 0;
            int randomIndex = 0;
            int cardId = 0;
            for (int i = 0; i < randomCardQuantity; ++i)
            {
                // Select random rarity
                rouletteIndex = GetRandomIndexFromRoulette(globalRoulette);

                // Select random card of given rarity from roulette
                switch (rouletteIndex)
                {
                    case 0: // common
                        randomIndex = GetRandomIndexFromRoulette(normalRoulette);
                        cardId = allCardsOfTypeNormal[randomIndex].id;
                        break;
                    case 1: // uncommon
                        randomIndex = GetRandomIndexFromRoulette(uncommonRoulette);
                        cardId = allCardsOfTypeUncommon[randomIndex].id;
                        break;
                    case 2: // rare
                        randomIndex = GetRandomIndexFromRoulette(rareRoulette);
                        cardId = allCardsOfTypeRare[randomIndex].id;
                        break;
                    case 3: // legendary
                        randomIndex = GetRandomIndexFromRoulette(legendaryRoulette);
                        cardId = allCardsOfTypeLegendary[randomIndex].id;
                        break;
                }

                // Add card to the list and repeat
                if (!rewards.ContainsKey(cardId)) rewards.Add(cardId, 1);
                else rewards[cardId]++;
            }

            // With cardsNeeded of 2 or more this is always true, so the remainder recurses on the
            // next card type. Trace: 10 draws 7, then 3 draws 1 or 2, then 2 draws 1, and a final
            // pass of 1 draws 1 and stops.
            if (randomCardQuantity < cardsNeeded)
            {
                return GetEarnedCards(playerLevel, cardsNeeded - randomCardQuantity, deck, ref cycleIndex, rewards);
            }
        }

        return true;
    }

    /// <summary>
    /// Keeps cards whose unlockLevel is at or below playerLevel and whose mapped reward type
    /// matches, in deck order. With includeUnownedCards true, the unlock check is bypassed.
    /// </summary>
    private List<CardData> GetCardsOfType(int playerLevel, RewardedCardType rewardType, CardData[] deck, bool includeUnownedCards)
    {
        List<CardData> cards = new List<CardData>();
        for (int i = 0; i < deck.Length; ++i)
        {
            if (deck[i].IsCardUnlocked() || includeUnownedCards)
            {
                if (deck[i].unlockLevel <= playerLevel)
                {
                    RewardedCardType type = CardRewardsManager.GetRewardedCardType(deck[i]);
                    if (type == rewardType) cards.Add(deck[i]);
                }
            }
        }
        return cards;
    }

    private List<CardData> GetCardsOfRarity(CardRarity rarity, List<CardData> deck)
    {
        List<CardData> result = new List<CardData>();
        for (int i = 0; i < deck.Count; ++i)
        {
            if (rarity == deck[i].rarity) result.Add(deck[i]);
        }
        return result;
    }

    /// <summary>
    /// The score depends on whether the card is unlocked with at least one collectable, and on
    /// whether its collectables fall below the integer average over the unlocked cards in the list.
    /// For example, unlocked counts 3, 4 and 8 average 5, so 3 gives isRepeated true and 8 gives
    /// false. With no unlocked cards, isRepeated stays true. The average is recomputed on every
    /// call.
    /// </summary>
    private int GetCardProbability(CardRarity rarity, List<CardData> allCardsOfTypeAndRarity, int cardToCheckIndex)
    {
        bool isAvailableForCollection = allCardsOfTypeAndRarity[cardToCheckIndex].IsCardUnlocked() && allCardsOfTypeAndRarity[cardToCheckIndex].collectables > 0;
        bool isRepeated = true;
        int collectablesSum = 0;
        int unlockedCardsCount = 0;
        for (int i = 0; i < allCardsOfTypeAndRarity.Count; ++i)
        {
            if (allCardsOfTypeAndRarity[i].IsCardUnlocked())
            {
                unlockedCardsCount++;
                collectablesSum += allCardsOfTypeAndRarity[i].collectables;
            }
        }

        if (unlockedCardsCount > 0)
        {
            int average = collectablesSum / unlockedCardsCount;
            isRepeated = allCardsOfTypeAndRarity[cardToCheckIndex].collectables < average;
        }
        
        return cardRarityProbabilities.GetProbability(rarity, isAvailableForCollection, isRepeated);
    }

    private int[] FillProbabilities(List<CardData> cards)
    {
        int[] result = new int[cards.Count];
        for (int i = 0; i < cards.Count; ++i)
        {
            result[i] = GetCardProbability(cards[i].rarity, cards, i);
        }
        return result;
    }

    /// <summary>
    /// Only cards at mask positions are scored, while the average still covers the whole list;
    /// result[i] belongs to cards[mask[i]].
    /// </summary>
    private int[] FillProbabilities(List<CardData> cards, List<int> mask)
    {
        int[] result = new int[mask.Count];
        for (int i = 0; i < mask.Count; ++i)
        {
            result[i] = GetCardProbability(cards[mask[i]].rarity, cards, mask[i]);
        }
        return result;
    }
    
    private List<int> GetMandatoryIndexes(int[] probs)
    {
        List<int> indexes = new List<int>();
        for (int i = 0; i < probs.Length; ++i)
            if (probs[i] >= 100) indexes.Add(i);
        return indexes;
    }

    /// <summary>
    /// Adds each listed card once, stopping as soon as rewards holds listLimit distinct ids; that
    /// count includes ids added by earlier passes. The return value is how many cards this call
    /// added.
    /// </summary>
    private int FillMandatoryCardIds(Dictionary<int, int> rewards, List<int> mandatoryIndexes, List<CardData> deck, int listLimit)
    {
        int rejected = 0;
        for (int i = 0; i < mandatoryIndexes.Count; ++i)
        {
            if (rewards.Count < listLimit)
            {
                int cardId = deck[mandatoryIndexes[i]].id;
                if (!rewards.ContainsKey(cardId))
                    rewards.Add(cardId, 1);
                else rewards[cardId]++;

                rejected++;
            }
            else break;
        }
        return rejected;
    }

    /// <summary>
    /// Draws a value in [0.01, 1] and returns the first slot whose running sum reaches it. With the
    /// example weights below, 0.3 passes 0.1 and 0.24 and stops at index 2. A zero-weight slot is
    /// never the first to reach the value. The result is 0 when no sum reaches it, as with an empty
    /// roulette or rounding that leaves the total just under 1.
    /// </summary>
    public int GetRandomIndexFromRoulette(float[] roulette)
    {
        float value = UnityEngine.Random.Range(0.01f, 1);
        float rouletteValue = 0;
        for (int j = 0; j < roulette.Length; ++j)
        {
            rouletteValue += roulette[j];
            if (value <= rouletteValue)
                return j;
        }

        return 0;
    }

    /// <summary>
    /// Each weight is divided by the total so the slots sum to 1. If every weight is zero, each
    /// slot becomes NaN, no comparison succeeds and GetRandomIndexFromRoulette returns 0.
    /// </summary>
    public float[] CreateRouletteFromProbabilities(int[] weights)
    {
        float[] roulette = new float[weights.Length];
        float addAll = 0;
        for (int j = 0; j < weights.Length; ++j)
        {
            addAll += weights[j];
        }

        for (int j = 0; j < weights.Length; ++j)
        {
            roulette[j] = weights[j] / addAll;
        }

        return roulette;

        // For a total sum of 100:
        // Given weights: A=10, B=14, C=20, D=24, E=32 ( 100 ) (0.1; 0.14; 0.2; 0.24; 0.32)
        // Roulette: [0A 10%) [10% A+B:24%) [24% A+B+C:44%) [44% A+B+C+D:68%) [68% A+B+C+D+E:100%) 
    }
}
