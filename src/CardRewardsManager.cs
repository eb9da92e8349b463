/*
 * Chooses the ArenaRewards entry for a player's level and runs its card draw, keeping each arena's
 * reward-cycle position in the save system. The asset is loaded once in the constructor. Cycle
 * indexes are reloaded before every draw and saved right after, so each draw starts from the
 * stored position.
 */
using UnityEngine;

public class CardRewardsManager
{
    const string cardRewardsDataResourceName = "CardRewardsData";

    public ArenaRewards[] rewardsPerArena;
    public int[] rewardsPerArenaCycleIndexes;

    public CardRewardsManager()
    {
        CardRewardsData data = Resources.Load<CardRewardsData>(cardRewardsDataResourceName);
        rewardsPerArena = data.rewardsPerArena;
    }

    public void GetEarnedCardsIdsAndQuantities(int playerLevel, CardData[] deck, out int[] earnedIds, out int[] quantities)
    {
        Load();
        // Levels outside every range fall to the last arena; only an empty array yields -1, which
        // leaves both outputs null. The saved index array needs an entry for each arena.
        int arenaIndex = GetArenaIndex(playerLevel);
        if (arenaIndex >= 0)
        {
            rewardsPerArenaCycleIndexes[arenaIndex] = rewardsPerArena[arenaIndex].GetEarnedCardsTypeAndQuantity(playerLevel, rewardsPerArenaCycleIndexes[arenaIndex], deck, out earnedIds, out quantities);
            Save();
            return;
        }
        earnedIds = null;
        quantities = null;
    }

    private int GetArenaIndex(int playerLevel)
    {
        for (int i = 0; i < rewardsPerArena.Length; ++i)
        {
            if (rewardsPerArena[i].IsPlayerInRange(playerLevel)) return i;
        }
        return rewardsPerArena.Length - 1;
    }

    private void Load()
    {
        rewardsPerArenaCycleIndexes = ServiceLocator.SaveSystem.GetRewardCycleIndexes();
    }

    private void Save()
    {
        ServiceLocator.SaveSystem.SaveRewardsCycleIndexes(rewardsPerArenaCycleIndexes);
    }

    /// <summary>
    /// Spell cards map to Spell. AI cards map through their unit stats type only when they are
    /// UnitCardData; anything else, including other enemy types, yields None.
    /// </summary>
    public static RewardedCardType GetRewardedCardType(CardData _card)
    {
        switch (_card.type)
        {
            default:
                return RewardedCardType.None;
            case CardType.Spell:
                return RewardedCardType.Spell;
            case CardType.AI:
                if (_card is UnitCardData)
                {
                    UnitCardData unit = (UnitCardData)_card;
                    switch (unit.stats.type)
                    {
                        case EnemyType.RangeAi:
                            return RewardedCardType.Range;
                        case EnemyType.MeleeAi:
                            return RewardedCardType.Melee;
                        case EnemyType.TankAi:
                            return RewardedCardType.Tank;
                    }
                }
                break;
        }

        return RewardedCardType.None;
    }
}
